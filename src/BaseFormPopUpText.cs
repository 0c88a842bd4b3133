/*
 * Configures and shows a text popup from a Settings object. Title and message go to DoShow first;
 * then up to two buttons, the close button, the modal overlay, position, width and an optional
 * height cap are applied in that order. The caller fills Settings, using one Init call to choose
 * the buttons. Each button's callback is stored on its ButtonComponents so the GUI handlers can
 * run it and then hide the popup. Button slots whose Button object is unset are cleared in Awake
 * and skipped from then on.
 */
using System;
using UnityEngine;
using JetBrains.Annotations;
using UnityEngine.UI;

public class BaseFormPopUpText : FormPopUpMenu
{
    /// <summary>
    /// Scene references for one popup button plus its callback; Callback is written by SetupButton
    /// on each Show and read by the GuiButton handlers.
    /// </summary>
    [Serializable]
    public class ButtonComponents
    {
        [UsedImplicitly]
        public GameObject Button;
        [UsedImplicitly]
        public Text Text;
        public Action Callback;
    }

    /// <summary>
    /// Per-show options. Both button flags stay false until one of the Init methods runs, and each
    /// Init call overwrites all six button fields, so the last call wins.
    /// </summary>
    public class Settings
    {
        private const string Yes = "Yes";
        private const string No = "No";
        private const string Ok = "Ok";

        public string		Title;
        public string		Message;
        public bool			ShowCloseButton = true;
        public bool			ShowModal = true;

        public string		ButtonLabel1;
        public Action		ButtonCallback1;

        public string		ButtonLabel2;
        public Action		ButtonCallback2;

        public bool         AllowRichText;

        /// <summary>
        /// Applied as the popup's width in Show, while the current height is kept.
        /// </summary>
        public float        Width = 850.0f;

        private bool        _showButton1;
        public bool ShowButton1 { get { return _showButton1; } }

        private bool        _showButton2;
        public bool ShowButton2 { get { return _showButton2; } }

        private bool        _isSetPosition;
        private Vector2     _position = Vector2.zero;
        public Vector2 Position { get {return _position;}}

        /// <summary>
        /// Defaults to true and SetPosition turns it off; if it is set false without SetPosition,
        /// Show leaves the position as it was.
        /// </summary>
        private bool        _showInCenter = true;
        public bool ShowInCenter { get { return _showInCenter; } set {_showInCenter=value;} }

        public bool IsSetPosition { get { return _isSetPosition; } }

        private bool        _useMaxSizeY;
        public bool UseMaxSizeY { get { return _useMaxSizeY; } }

        /// <summary>
        /// Only read once SetMaxSizeY has set the flag, which also replaces this value.
        /// </summary>
        private float       _maxSizeY = 300;
        public float MaxSizeY { get { return _maxSizeY; } }

        #region Constructor

        public Settings(string title, string message)
        {
            Title = title;
            Message = message;
        }

        #endregion Constructor

        #region Buttons

        [UsedImplicitly]
        public void InitOneButton(string buttonLabel1, Action buttonCallback1)
        {
            Init(true, buttonLabel1, buttonCallback1, false, null, null);
        }

        [UsedImplicitly]
        public void InitTwoButtons(string buttonLabel1, Action buttonCallback1, 
                                   string buttonLabel2, Action buttonCallback2)
        {
            Init(true, buttonLabel1, buttonCallback1, true, buttonLabel2, buttonCallback2);
        }

        [UsedImplicitly]
        public void InitYesNo(Action buttonCallback1, Action buttonCallback2)
        {
            Init(true, Yes, buttonCallback1, true, No, buttonCallback2);
        }

        [UsedImplicitly]
        public void InitConfirmation(Action buttonCallback1)
        {
            Init(true, Ok, buttonCallback1, false, null, null);
        }

        [UsedImplicitly]
        public void SetPosition(float positionX, float positionY)
        {
            _position = new Vector2(positionX, positionY);
            _showInCenter = false;
            _isSetPosition = true;
        }

        [UsedImplicitly]
        public void SetMaxSizeY( float maxSizeY )
        {
            _maxSizeY = maxSizeY;
            _useMaxSizeY = true;
        }

        /// <summary>
        /// Shared by the public Init methods; a button that is not shown gets a null label and
        /// callback.
        /// </summary>
        private void Init(bool showButton1, string buttonLabel1, Action buttonCallback1,
                          bool showButton2, string buttonLabel2, Action buttonCallback2)
        {
            _showButton1 = showButton1;
            ButtonLabel1 = buttonLabel1;
            ButtonCallback1 = buttonCallback1;

            _showButton2 = showButton2;
            ButtonLabel2 = buttonLabel2;
            ButtonCallback2 = buttonCallback2;
        }

        #endregion // Buttons
    }

    #region Fields

	public RectTransform PositionRoot;

    public GameObject CloseButton;
    public GameObject ModalOverlay;

    public GameObject ButtonsRoot;

    public ButtonComponents			Button1;
    public ButtonComponents			Button2;

    public LayoutElement ScrollRect;
    private LayoutElementMatchChildren _scrollRectMatchChildren;
	#endregion // Fields

	#region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();

        // If one isn't set, disable it
        if (Button1.Button == null)
        {
            // A null slot makes SetupButton and GuiButtonOne skip this button for the rest of this
            // object's life.
            Button1 = null;
        }

        if (Button2.Button == null)
        {
            Button2 = null;
        }

        // ScrollRect must carry LayoutElementMatchChildren, because Show switches it on and off.
        _scrollRectMatchChildren = ScrollRect.GetComponent<LayoutElementMatchChildren>();
    }
	#endregion // MonoBehaviour

	#region General

    public void Show(Settings settings)
    {
        DoShow(settings.Title, settings.Message);

        if (ButtonsRoot != null)
        {
            // With neither button flag set, the whole button row is hidden and SetupButton is not
            // called, so the components keep their previous callbacks.
            if (settings.ShowButton1 || settings.ShowButton2)
            {
                ButtonsRoot.SetActive(true);

                SetupButton(settings.ShowButton1, 
                            settings.ButtonCallback1, settings.ButtonLabel1,
                            Button1);

                SetupButton(settings.ShowButton2,
                            settings.ButtonCallback2, settings.ButtonLabel2,
                            Button2);
            }
            else
            {
                ButtonsRoot.SetActive(false);
            }
        }

        if( CloseButton != null )
        {
            CloseButton.SetActive( settings.ShowCloseButton );
        }

        if (ModalOverlay != null)
        {
            ModalOverlay.SetActive(settings.ShowModal);
        }

        // Centering keeps x and z and only zeroes y; an explicit position sets x and y and zero z,
        // since the two-argument Vector3 constructor fills z with 0.
        if (settings.ShowInCenter)
        {
            PositionRoot.localPosition = new Vector3(PositionRoot.localPosition.x, 0, PositionRoot.localPosition.z);
        }
        else if (settings.IsSetPosition)
        {
            PositionRoot.localPosition = new Vector3(settings.Position.x, settings.Position.y);
        }


        // Constrain the width
        PositionRoot.sizeDelta = new Vector2( settings.Width, PositionRoot.rect.height );
        // Make sure they match children so the sizing is correct
        _scrollRectMatchChildren.SetIsOn(true); 

        // The height cap needs the layout rebuilt first, while child matching is on. Example:
        // minHeight read as 520 with MaxSizeY 300 gives 300 for both min and preferred height; a
        // minHeight of 200 stays 200. Matching is then switched off so the fixed values are kept.
        if( settings.UseMaxSizeY )
        {
            // Make sure our children are setup to the layout system can work this out without us needing to delay a frame etc
            CanvasHelper.ForceUpdate();

            float minHeight = ScrollRect.minHeight;

            // The max size is the min of the set height
            float newMaxHeight = Mathf.Min(minHeight, settings.MaxSizeY);

            // If we take the max size from ContentFit, we seem to get into a frame or so loop
            ScrollRect.minHeight = newMaxHeight;
            // Setting both min and preferred height makes the element settle at exactly the capped
            // value.
            ScrollRect.preferredHeight = newMaxHeight;

            // Now we've reconstrained it to our size, we don't want to match the children
            _scrollRectMatchChildren.SetIsOn(false);
        }

        // Set on every show so a previous popup's rich-text choice does not carry over.
        Message.supportRichText = settings.AllowRichText;
    }

    #endregion // General

    #region Button Callbacks

    /// <summary>
    /// Shows or hides one button slot. A hidden button's callback is cleared so an older one cannot
    /// run, and a null slot is ignored.
    /// </summary>
    private void SetupButton( bool isShown, Action callback, string label, ButtonComponents buttonComponent )
    {
        if (buttonComponent != null)
        {
            buttonComponent.Button.SetActive(isShown);
            if (isShown)
            {
                buttonComponent.Callback = callback;
                buttonComponent.Text.text = label;
            }
            else
            {
                buttonComponent.Callback = null;
            }
        }
    }

    /// <summary>
    /// Runs the first button's callback, if any, before hiding; the popup hides even when there is
    /// no callback.
    /// </summary>
    [UsedImplicitly]
    public void GuiButtonOne()
    {
        if (Button1 != null && Button1.Callback != null)
        {
            Button1.Callback();
        }
        Hide();
    }


    /// <summary>
    /// Same as GuiButtonOne, for the second slot.
    /// </summary>
    [UsedImplicitly]
    public void GuiButtonTwo()
    {
        if (Button2 != null&& Button2.Callback != null)
        {
            Button2.Callback();
        }
        Hide();
    }
    #endregion // Button Callbacks
}
