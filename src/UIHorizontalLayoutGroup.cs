/*
 * Wraps a HorizontalLayoutGroup that forms one row of menu options. Create adds both components to
 * a GameObject and links them. WillViewFit estimates the row's used width from the minWidth of its
 * active children plus spacing, then checks whether another view's minWidth still fits inside the
 * row's width.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HorizontalLayoutGroup))]
public class UIHorizontalLayoutGroup : MonoBase {

	public HorizontalLayoutGroup LayoutGroup { get; private set; }
	public RectTransform RectTransform { get; private set; }

	public static UIHorizontalLayoutGroup Create(GameObject go) {
		HorizontalLayoutGroup layoutGroup = go.AddComponent<HorizontalLayoutGroup>();
		var uiLayoutGroup = go.AddComponent<UIHorizontalLayoutGroup>();
		uiLayoutGroup.Init(layoutGroup);

		return uiLayoutGroup;
	}

	public void Init(HorizontalLayoutGroup layoutGroup) {
		LayoutGroup = layoutGroup;
		RectTransform = LayoutGroup.GetComponent<RectTransform>();
	}

	public void AddView(MenuOptionView view) {
		view.RectTransform.SetParentAndResetScale(RectTransform);
	}

	public bool WillViewFit(MenuOptionView view) {
		// The view and every child need a LayoutElement. For example, two active children of
		// minWidth 100 with spacing 10 count as 220, so a view of minWidth 90 gives 310 and does
		// not fit a row 300 wide.
		float projectedWidth = GetLastViewPositionX() + view.GetComponent<LayoutElement>().minWidth;
		if (projectedWidth > RectTransform.rect.width) {
			return false;
		}
		return true;
	}

	private float GetLastViewPositionX() {
		float pos = 0f;
		foreach (Transform child in RectTransform) {
			if (child.gameObject.activeSelf) {
				pos += child.GetComponent<LayoutElement>().minWidth + LayoutGroup.spacing;
			}
		}

		return pos;
	}
}
