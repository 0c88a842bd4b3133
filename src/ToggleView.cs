using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that keeps an on or off state, swaps its sprite and reports the state through a callback.
/// </summary>
public class ToggleView : ButtonView
{
    private Toggle _toggle;
    public Toggle Toggle
    {
        get { return _toggle; }
    }
    
    //The sprite used when the toggle is on
    public Sprite OnSprite;

    //The sprite used when the toggle is off
    public Sprite OffSprite;

    private ActionRequestDataBase<bool> _onToggleCallback;

    protected override void Awake()
    {
        base.Awake();

        _toggle = GetComponent<Toggle>();
    }

    protected void OnDisable()
    {
        //If I am disabled, I want to reset to off without calling the callback
        //because I will appliy my off state when I am enabled.
        if(_toggle.isOn)
            _toggle.isOn = false;
    }
    
    public void Initialize(ImageMedia icon, Color color, string label, ActionRequestDataBase<bool> onToggleCallback)
    {
        Sprite iconSprite = null;

        // An icon with no texture gives no sprite, and a plain colour is used instead.
        if (Image != null && icon != null && icon.Texture != null)
        {
            iconSprite = icon.GetSprite();
        }

        Initialize(iconSprite, label, null);
        _onToggleCallback = onToggleCallback;
        
        if (iconSprite == null)
        {
            SetImageColor(color);
        }

        // Always starts off; this fires the callback if the toggle was on.
        SetIsSelected(false);
    }
    
    public bool IsOn()
    {
        return _toggle.isOn;
    }
    
    /// <summary>
    /// Click is ignored because the value-change event already handles every press.
    /// </summary>
    public override void GuiOnClicked()
    {
        //Do nothing here because GuiOnValueChanged will be called as well as this.
    }

    [UsedImplicitly]
    public void GuiOnValueChanged()
    {
        bool isOn = IsOn();

        if (Image != null)
        {
            if (isOn && OnSprite != null)
            {
                Image.sprite = OnSprite;
            }
            else if (!isOn && OffSprite != null)
            {
                Image.sprite = OffSprite;
            }
        }
        
        if(_onToggleCallback != null)
        {
            // The state is stored on the request before running it, since the callback reads
            // ReturnData.
            _onToggleCallback.ReturnData = isOn;
            _onToggleCallback.RunAction();
        }
    }

    public void SetIsSelected(bool isSelected)
    {
        _toggle.isOn = isSelected;
    }
}
