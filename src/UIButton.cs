/*
 * A Button that passes each selection state to a UISelectableEffects after the base transition
 * runs. When no UISelectableEffects is assigned, Awake takes the one on the same object.
 */
using UnityEngine.UI;

public class UIButton : Button {

	public UISelectableEffects SelectableEffects;

	protected override void Awake() {
		base.Awake();

		if (SelectableEffects == null) {
			SelectableEffects = GetComponent<UISelectableEffects>();
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant) {
		base.DoStateTransition(state, instant);

		if (SelectableEffects == null) {
			return;
		}

		// Any state value other than these four leaves the effects unchanged.
		switch (state) {
			case SelectionState.Normal:
				SelectableEffects.ApplyNormalState();
				break;
			case SelectionState.Highlighted:
				SelectableEffects.ApplyHighlightedState();
				break;
			case SelectionState.Pressed:
				SelectableEffects.ApplyPressedState();
				break;
			case SelectionState.Disabled:
				SelectableEffects.ApplyDisabledState();
				break;
		}
	}
}
