/*
 * Toggle that opens and closes a pop-up: the toggle's value handler shows or hides PopUp, and
 * HideMenu turns the toggle off.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class ToggleMenuView : MonoBase 
{
    public Toggle Toggle;
    
    public GameObject PopUp;

    protected virtual void Awake()
    {
        if(Toggle == null)
            Toggle = GetComponent<Toggle>();
    }

    public void HideMenu()
    {
        // Setting isOn to its current value raises no change event, so an already-off toggle hides
        // the pop-up directly.
        if(!Toggle.isOn)
            SetPopUpIsShown(false);

        Toggle.isOn = false;
    }

    [UsedImplicitly]
    protected virtual void GuiOnValueChangedToggle(bool isOn)
    {
        SetPopUpIsShown(isOn);
    }

    protected virtual void SetPopUpIsShown(bool isOn)
    {
        PopUp.SetActive(isOn);
    }
}
