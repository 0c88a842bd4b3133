/*
 * A Toggle that drives UISelectableEffects from its on/off value rather than from hover: on shows
 * the pressed look and off the normal look. Only Pressed and Disabled transitions pass through. A
 * new interactable property stores isOn when disabled and, when enabled again, restores or clears
 * it. UIToggleMenuItem turns a spawned toggle on when its flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIToggle : Toggle {

	public UISelectableEffects SelectableEffects;
	public bool ResetPreviousStateWhenInteractable = true;

	/// <summary>
	/// This property hides Selectable.interactable with new, so the change hook runs only when it
	/// is set through a UIToggle-typed reference.
	/// </summary>
	public new bool interactable {
		get { return base.interactable; }
		set {
			bool old = base.interactable;
			base.interactable = value;
			if (value != old) {
				OnInteractableChanged(value);
			}
		}
	}

	private bool _beforeDisableIsOn;

	protected override void Awake() {
		base.Awake();

		if (SelectableEffects == null) {
			SelectableEffects = GetComponent<UISelectableEffects>();
		}

		onValueChanged.AddListener(OnValueChanged);
	}

	protected override void Start() {
		base.Start();
		// Applies the look for the starting isOn value, since no value change has been reported
		// yet.
		OnValueChanged(isOn);
	}

	protected override void DoStateTransition(SelectionState state, bool instant) {
		base.DoStateTransition(state, instant);

		if (SelectableEffects == null) {
			return;
		}

		// override ui toggle highlighted and normal state to maintain a consistent state
		switch (state) {
			case SelectionState.Normal:
			case SelectionState.Highlighted:
				break;
			case SelectionState.Pressed:
				SelectableEffects.ApplyPressedState();
				break;
			case SelectionState.Disabled:
				SelectableEffects.ApplyDisabledState();
				break;
		}
	}

	public override void OnPointerExit(PointerEventData eventData) {
		base.OnPointerExit(eventData);

		// always normal state on pointer exit
		if (interactable && !isOn && SelectableEffects != null) {
			SelectableEffects.ApplyNormalState();
		}
	}

	private void OnValueChanged(bool newIsOn) {
		// Nothing is applied while the toggle is not interactable, so the disabled look stays.
		if (!interactable || SelectableEffects == null) {
			return;
		}
		if (newIsOn) {
			SelectableEffects.ApplyPressedState();
		} else {
			SelectableEffects.ApplyNormalState();
		}
	}

	private void OnInteractableChanged(bool value) {
		if (value) {
			if (ResetPreviousStateWhenInteractable) {
				// Setting isOn raises onValueChanged only when the value changes, so the explicit
				// call below applies the look even when it stays the same.
				isOn = _beforeDisableIsOn;
			} else {
				isOn = false;	
			}

			OnValueChanged(isOn);
		} else {
			// Stores the value at the moment of disabling so it can be restored later.
			_beforeDisableIsOn = isOn;
		}
	}
}

public class UIToggleMenuItem : UIMenuItem {

	private bool _active;

	public UIToggleMenuItem(GameObject go, UnityEngine.Events.UnityAction action, bool active) : base(go, action) {
		_active = active;
	}

	/// <summary>
	/// Only turns the toggle on. A false flag leaves the spawned object's own value.
	/// </summary>
	public override void InitObject (GameObject spawnedObj) {
		if (_active) {
			spawnedObj.GetComponent<UIToggle> ().isOn = true;
		}
	}
}
