/*
 * Replaces a Selectable's built-in transition with its own color effects. Awake copies the
 * ColorTint colors when that transition is set, gives tinted graphics their own material
 * instances, and then sets the transition to None. UIButton and UIToggle call the Apply*State
 * methods, which pick a color for the state, apply it to each assigned graphic, and show
 * OnPressedObject only while pressed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class UISelectableEffects : MonoBase {

	protected Selectable _selectable; // the Selectable this component is attached to

	private Color _normalColor = Color.white;
	private Color _highlightedColor = Color.white;
	/// <summary>
	/// Given on the 0 to 255 scale and brought into Color's 0 to 1 range; they are used only when
	/// the transition is not ColorTint.
	/// </summary>
	private Color _pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
	private Color _disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);

	public bool SwapMatColorWhenAble = false;
	public GameObject OnPressedObject;
	public Image IconColorSwap;
	public Text TextColorSwap;
	private Graphic _graphicColorSwap;
	private readonly List<Material> _instancedMaterials = new List<Material>(); // destroyed with this component

	protected enum SelectionState {
		Normal,
		Highlighted,
		Pressed,
		Disabled
	}

	/// <summary>
	/// The transition is read before it is reset to None at the end, because both the color copy
	/// and the material instancing depend on it.
	/// </summary>
	protected void Awake() {
		_selectable = GetComponent<Selectable>();

		// With any other transition, the default white and grey colors stay in place.
		if (_selectable.transition == Selectable.Transition.ColorTint) {
			_normalColor = _selectable.colors.normalColor;
			_highlightedColor = _selectable.colors.highlightedColor;
			_pressedColor = _selectable.colors.pressedColor;
			_disabledColor = _selectable.colors.disabledColor;
		}

		// instance those materials, which either transition may tint when SwapMatColorWhenAble is set
		if (_selectable.transition == Selectable.Transition.ColorTint || SwapMatColorWhenAble) {
			if (IconColorSwap != null && IconColorSwap.material != null) {
				IconColorSwap.material = InstanceMaterial(IconColorSwap.material);
			}
			if (TextColorSwap != null && TextColorSwap.material != null) {
				TextColorSwap.material = InstanceMaterial(TextColorSwap.material);
			}
		}

		// The target graphic is recolored only under ColorTint. Otherwise _graphicColorSwap stays
		// null and ApplyColor skips it.
		if (_selectable.transition == Selectable.Transition.ColorTint) {
			_graphicColorSwap = _selectable.targetGraphic;
			if (_graphicColorSwap != null && _graphicColorSwap.material != null) {
				_graphicColorSwap.material = InstanceMaterial(_graphicColorSwap.material);
			}
		}

		// set transition mode
		_selectable.transition = Selectable.Transition.None;
	}

	private Material InstanceMaterial(Material mat) {
		// The copy keeps only the shader and color of the original material.
		var instanceMat = new Material(mat.shader) { color = mat.color };
		_instancedMaterials.Add(instanceMat);
		return instanceMat ;
	}

	/// <summary>
	/// Destroys only the instances this component created, not the original materials.
	/// </summary>
	protected void OnDestroy() {
		foreach (Material mat in _instancedMaterials) {
			Destroy(mat);
		}
	}

	public void ApplyNormalState() {
		// _selectable is set in Awake, so a call made before Awake returns here without changing
		// anything.
		if (_selectable == null) {
			return;
		}
		ApplyStateChange(SelectionState.Normal);
	}

	public void ApplyHighlightedState() {
		ApplyStateChange(SelectionState.Highlighted);
	}

	public void ApplyPressedState() {
		ApplyStateChange(SelectionState.Pressed);
	}

	public void ApplyDisabledState() {
		ApplyStateChange(SelectionState.Disabled);
	}

	[System.Serializable]
    [UsedImplicitly]   
	public class UISpriteSwap {
        [UsedImplicitly]
        public bool InversePressedColor;
        [UsedImplicitly]
        public Image image;
        [UsedImplicitly]
        public Sprite normal;
        [UsedImplicitly]
        public Sprite highlighted;
        [UsedImplicitly]
        public Sprite pressed;
        [UsedImplicitly]
        public Sprite disabled;
	}

	/// <summary>
	/// Every state maps to one color. Pressed turns OnPressedObject on, and every other state turns
	/// it off.
	/// </summary>
	protected void ApplyStateChange(SelectionState state) {
		Color color = Color.white;
		bool isPressed = false;
		switch (state) {
			case SelectionState.Normal:
				color = _normalColor;
				break;
			case SelectionState.Highlighted:
				color = _highlightedColor;
				break;
			case SelectionState.Pressed:
				color = _pressedColor;
				isPressed = true;
				break;
			case SelectionState.Disabled:
				color = _disabledColor;
				break;
		}

		ApplyColor(color);
		UpdatePressedObjectActive(isPressed);
	}

	private void ApplyColor(Color color) {
		if (IconColorSwap != null) {
			SwapColor(IconColorSwap, color);
		}

		if (_graphicColorSwap != null) {
			SwapColor(_graphicColorSwap, color);
		}

		if (TextColorSwap != null) {
			SwapColor(TextColorSwap, color);
		}
	}

	private void SwapColor(Graphic obj, Color col) {
		// With SwapMatColorWhenAble, the color goes on the material, which Awake already
		// instanced. Other graphics that share the original material therefore keep their color.
		if (SwapMatColorWhenAble && obj.material != null) {
			obj.material.color = col;
		} else {
			obj.color = col;
		}
	}

	private void UpdatePressedObjectActive(bool isActive) {
		if (OnPressedObject != null) {
			OnPressedObject.SetActive(isActive);
		}
	}
}
