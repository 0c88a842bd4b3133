/*
 * Toggle that switches the app between online and airplane mode through InternetManager, updates
 * its label and images, then notifies listeners added with AddOnValueChangedListener. SetIsOnline,
 * UpdateState and ForceOfflineMode only set the toggle. The mode change itself happens in
 * GuiOnValueChangedOnlineButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineOfflineView : MonoBase
{
    public Toggle Toggle;
    public Text Label;
    public Image OnlineImage;
    public Image OfflineImage;
        
    public delegate void OnValueChanged(bool isOn);
    private OnValueChanged _onValueChanged;

    public void AddOnValueChangedListener(OnValueChanged callback)
    {
        _onValueChanged += callback;
    }
    
    public void ForceOfflineMode()
    {
        InternetManager.Instance.ForceInOfflineMode();
        Toggle.isOn = false;
        // The toggle is also made non-interactable, so the user cannot switch back online from
        // this view afterwards.
        Toggle.interactable = false;
    }

    public void SetIsOnline(bool isOnline)
    {
        Toggle.isOn = isOnline;
    }

    public void UpdateState()
    {
        Toggle.isOn = !InternetManager.Instance.IsInAirplaneMode;        
    }

    public void GuiOnValueChangedOnlineButton(bool isOn)
    {
        if(isOn)
        {
            InternetManager.Instance.DisableAirplaneMode();

            Label.text = "Online Mode";
        }
        else
        {
            InternetManager.Instance.SetInAirplaneMode();

            Label.text = "Offline Mode";
        }
       
        OnlineImage.gameObject.SetActive(isOn);
        OfflineImage.gameObject.SetActive(!isOn);
            
        if (_onValueChanged != null)
        {
            _onValueChanged(isOn);
        }
    }
}
