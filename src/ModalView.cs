/*
 * Pop-up panel that shows up to two subheader and message pairs at a given screen position and
 * hides itself on Awake. When closed through GuiOnHide it also switches off the Toggle stored in
 * its data. Show and Hide only toggle Root, not the view's own game object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModalView : BaseView
{
    [Serializable]
    public class Data
    {
        public Toggle Toggle;
        public Vector2 Position;
        public string Subheader1;
        public string Message1;
        public string Subheader2;
        public string Message2;
    }

    public RectTransform Root;
    public Text Subheader1;
    public Text Message1;
    public Text Subheader2;
    public Text Message2;

    private Data _data;
    
    protected override void Awake()
    {
        base.Awake();
        Hide();
    }
    
    public void Initialize(Data data)
    {
        _data = data;

        Vector3 worldPoint;
        // With a null camera the screen point is converted as for a Screen Space Overlay canvas,
        // and the result becomes the panel's position.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(RectTransform, _data.Position, null, out worldPoint);

        RectTransform.position = worldPoint;

        SetText(Subheader1, data.Subheader1);
        SetText(Message1,   data.Message1);
        SetText(Subheader2, data.Subheader2);
        SetText(Message2,   data.Message2);

    }

    public override void Show()
    {
        Root.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        Root.gameObject.SetActive(false);
    }

    public void GuiOnHide()
    {
        if (_data.Toggle != null)
        {
            _data.Toggle.isOn = false;
        }
            
        Hide();
    }

    private void SetText(Text textElement, string text)
    {
        // Empty strings hide their element, so data with only one pair shows a single subheader
        // and message.
        if(string.IsNullOrEmpty(text))
            textElement.gameObject.SetActive(false);
        else
        {
            textElement.gameObject.SetActive(true);
            textElement.text = text;
        }
    }
}
