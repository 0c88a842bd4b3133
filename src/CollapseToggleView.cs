/*
 * Keeps an arrow in step with a collapsible toggle: zero rotation when on, 90 degrees about Z when
 * off. The arrow is set at Start and on every change. Each change also notifies parent objects
 * through OnChildSetActive and forces a canvas update.
 */
using UnityEngine;

public class CollapseToggleView : ToggleMenuView
{
	public RectTransform Arrow;

    private Vector3 ArrowFaceRightRotation = new Vector3(0, 0, 90);

    protected void Start()
    {
        UpdateArrowRotation();
    }

    protected override void GuiOnValueChangedToggle(bool isOn)
    {
        base.GuiOnValueChangedToggle(isOn);

        UpdateArrowRotation();
        SendMessageUpwards("OnChildSetActive", isOn);
        CanvasHelper.ForceUpdate();
    }

    private void UpdateArrowRotation()
    {
		Arrow.eulerAngles = Toggle.isOn ? Vector3.zero : ArrowFaceRightRotation;
    }
}
