/*
 * Copies the size of the first ContentSizeFitter's RectTransform into this LayoutElement's
 * preferred size, and also into its minimum size when SetMinSize is on. SetWidth and SetHeight
 * choose which axes are copied. The size is updated at the end of the frame after each enable, and
 * whenever the event manager signals a canvas size change. SetIsOn(false) freezes the current
 * values.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the size values of the element to match to the first child with a content size fitter
/// </summary>
[RequireComponent(typeof(LayoutElement))]
public class LayoutElementMatchChildren : MonoBase
{
    public Boolean SetMinSize = true;
    public Boolean SetWidth = true;
    public Boolean SetHeight = true;

    private LayoutElement _element;
    private Boolean _isOn = true;
    private ContentSizeFitter _childSizeFitter;

    private RectTransform _childRect;

    private void Awake()
    {
        _element = GetComponent<LayoutElement>();
        // GetComponentInChildren checks this object first and then active children, so the first
        // fitter found there is the one matched.
        _childSizeFitter = GetComponentInChildren<ContentSizeFitter>();
        _childRect = _childSizeFitter.GetComponent<RectTransform>();

        // The registration is removed in OnDestroy.
        EventManager.Instance.RegisterForEvents(this);
        
    }

    public void SetIsOn(Boolean isOn)
    {
        _isOn = isOn;
    }

    private void OnEnable()
    {
        StartCoroutine(IEOnEnable());
    }

    private void OnDestroy()
    {
        // Removal is skipped when no EventManager instance exists.
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveFromEvents(this);
        }
    }

    private IEnumerator IEOnEnable()
    {
        // Waiting until the end of the frame lets layout size the child before it is read.
        yield return new WaitForEndOfFrame();
        UpdateSize();
    }

    public override void OnCanvasUpdateSize()
    {
        UpdateSize();
    }

    public void UpdateSize()
    {
        if (!_isOn)
        {
            return;
        }
        if (SetMinSize)
        {
            if (SetHeight)
            {
                _element.minHeight = _childRect.rect.height;
            }
            if (SetWidth)
            {
                _element.minWidth = _childRect.rect.width;
            }
        }
        if (SetHeight)
        {
            _element.preferredHeight = _childRect.rect.height;
        }
        if (SetWidth)
        {
            _element.preferredWidth = _childRect.rect.width;
        }
    }
}
