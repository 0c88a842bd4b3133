/*
 * Runs the header bar: it finds the logo and title under Root/LeftContainer at Awake, and each
 * Initialize overload fills in some mix of label, logo and option buttons. SetOptions builds a
 * fresh set of buttons from UIMenuItem prefabs under OptionsContainer and keeps them in
 * _currentHeaderBttns so that Clear and the next SetOptions can destroy them. After building, it
 * forces a canvas layout pass and resizes LeftContainer so that it ends just before the first
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FormHeader : FormBase
{
    public static FormHeader Instance;

    public LayoutGroup OptionsContainer;

    private GameObject _logo;
    private Text _title;
    private List<GameObject> _currentHeaderBttns = new List<GameObject>();
    /// <summary>
    /// A value of -1 means the left container's width has not been captured yet; SetOptions records
    /// it once, on its first call.
    /// </summary>
    private float _originalWidth=-1;
    private RectTransform _leftContainer;


    #region MONO METHODS

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        Transform t_container = transform.FindChildByName("Root").FindChildByName("LeftContainer");
        if (t_container != null)
        {
            _logo = t_container.FindChildByName("Logo").gameObject;
            _title = t_container.FindChildByName("Title").GetComponent<Text>();
        }
        // If LeftContainer is not found, this stays null, and so do _logo and _title.
        _leftContainer = t_container as RectTransform;
    }

    public void Clear()
    {
        ResetOptions();
    }

    public void Initialize(string text)
    {
        SetLabel(text);
    }

    public void Initialize(Sprite logo)
    {
        SetLogo(logo);
    }
    public void Initialize(params UIMenuItem[] options)
    {
        SetOptions(new List<UIMenuItem>(options));
    }

    public void Initialize(string text, Sprite logo)
    {
        SetLabel(text);
        SetLogo(logo);
    }

    public void Initialize(string text, params UIMenuItem[] options)
    {
        SetLabel(text);
        SetOptions(new List<UIMenuItem>(options));
    }

    public void Initialize(string text, Sprite logo, params UIMenuItem[] options)
    {
        SetLabel(text);
        SetLogo(logo);
        SetOptions(new List<UIMenuItem>(options));
    }

    void SetLogo(Sprite sp)
    {
        // A null sprite leaves the current logo as it is, so Initialize(text, null) changes only
        // the label.
        if (sp == null) return;

        _logo.GetComponent<UILayoutImage>().SetImage(sp);
    }

    void SetLabel(string text)
    {
        // The two leading spaces give the title a small gap from whatever sits to its left.
        _title.text = "  " + text;
    }

    void SetOptions(List<UIMenuItem> options)
    {
        // The width is captured before any resize so that later calls measure against the
        // untouched layout width, not a width this method has already changed.
        bool isFirst = (_originalWidth == -1);
        if (isFirst) _originalWidth = _leftContainer.rect.width; 
        ResetOptions();
        foreach (UIMenuItem option in options)
        {
            GameObject go = Instantiate(option.prefab);

            Transform t = go.transform;
            Button bttn = go.GetComponent<Button>();

            Helper.SetParentAndResetScale(t,OptionsContainer.transform);

            // A prefab without a Button, or an item without an action, is still placed and
            // tracked, just without a click listener.
            if (bttn != null && option.action != null)
            {
                bttn.onClick.AddListener(option.action);
            }
            _currentHeaderBttns.Add(go);
            option.InitObject(go);
        }

        
        // Layout groups position children during the canvas update, so without this the new
        // button's anchoredPosition would still be stale.
        Canvas.ForceUpdateCanvases();
        float width = 0;
        if (_currentHeaderBttns.Count > 0) {
            float buttonXPosition = _currentHeaderBttns[0].transform.GetRectTransform().anchoredPosition3D.x;
            // For example, a first button at x = 500 with an original width of 200 gives 500 - 200
            // - 10 = 290. With no options, the width stays 0.
            width = buttonXPosition - _originalWidth - 10; //10 pixel padding
        }

        _leftContainer.sizeDelta = new Vector2(width, 0);
        
    }

    void ResetOptions()
    {
        foreach (GameObject go in _currentHeaderBttns)
        {
            // Destroy is deferred to the end of the frame, but the list is cleared right away, so
            // SetOptions can refill it in the same call.
            GameObject.Destroy(go);
        }
        _currentHeaderBttns.Clear();
    }

    #endregion MONO METHODS

}
