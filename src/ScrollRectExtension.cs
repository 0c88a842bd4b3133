/*
 * Extends a ScrollRect in two ways. When enabled, it waits two frames for layout and the
 * ContentSizeFitter to settle. ForceUpdate then turns scrolling and scrollbars off when the fitted
 * content is not larger than the view. With HideNotShownItems, it takes its children from
 * GroupView, and OnValueChanged reports a range of child indices around the visible part of a
 * vertical list to a listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectExtension : MonoBase {

    public bool DisableScrollingIfNotLargeEnough = true;
    public bool HideNotShownItems;
    public UIGroupView GroupView;

    private float _sizePerChild;

    private int _bottomIndex = -1;
    private int _topIndex = -1;
    private Action<int, int> _onShownChildrenChanged;

    private ScrollRect _scrollRect;
    private ContentSizeFitter _sizeFitter;
    private List<Transform> _scrollChildren = new List<Transform>();
    /// <summary>
    /// A fixed count of children assumed visible at once. It sets how far the reported top index
    /// reaches above the bottom index.
    /// </summary>
    private int _childrenOnScreen = 3;

    void Awake() {
        _scrollRect = GetComponent<ScrollRect>();
        _sizeFitter = GetComponentInChildren<ContentSizeFitter>();
        if (_sizeFitter == null) {
            Debug.LogError(typeof(ScrollRectExtension) + " requires a ContentSizeFitter on one of the children");
        }
    }

    void OnEnable() {
        RecalculateIsActive();
    }

    public void SetOnShownChildrenChangedListener(Action<int, int> onShownChildrenChanged) {
        _onShownChildrenChanged = onShownChildrenChanged;
    }

    /// <summary>
    /// Only vertical scrolling is handled. _sizePerChild must already have been set by ForceUpdate.
    /// </summary>
    public void OnValueChanged() {
        if (_scrollRect.vertical) {
            float normalized = Mathf.Clamp01(_scrollRect.verticalNormalizedPosition);
            // For example, with 10 children _sizePerChild is 0.1. At normalized 0.65 this gives
            // floor(0.35/0.1) = 3, a reported bottom of max(0, 3 - 4) = 0, and a top of 3 + 3 + 1
            // = 7.
            int bottomIndex = Mathf.FloorToInt((1f - normalized)/_sizePerChild);
            int adjustedBottom = Mathf.Max(0, bottomIndex - 4);

            int topIndex = bottomIndex + _childrenOnScreen + 1;
            topIndex = Mathf.Min(topIndex, _scrollChildren.Count - 1);
            topIndex = Mathf.Max(0, topIndex);

            // The listener is called only when the range changes. ForceUpdate resets both indices
            // to -1, so the next call always reports.
            if (_bottomIndex != adjustedBottom || _topIndex != topIndex) {
                _bottomIndex = adjustedBottom;
                _topIndex = topIndex;
                if (_onShownChildrenChanged != null) {
                    _onShownChildrenChanged(_bottomIndex, _topIndex);
                }
            }
        }
    }

    public void RecalculateIsActive() {
        // StartCoroutine needs an active object, so nothing runs while inactive. OnEnable calls
        // this again once the object is active.
        if (gameObject.activeInHierarchy) {
            StartCoroutine(IERecalculateIsActive());
        }
    }

    // required for some other scroll animations we're doing
    public void ForceUpdate() {
        if (DisableScrollingIfNotLargeEnough) {
            var scrollRectRect = GetComponent<RectTransform>().rect;
            var sizeFitterRect = _sizeFitter.GetComponent<RectTransform>().rect;
            bool isSizeFitterLarger = false;
            if (_scrollRect.vertical) {
                // The floor and the 2-unit margin keep small rounding differences from turning
                // scrolling on. For example, content 401.6 tall floors to 401, which is not above
                // a 400 view plus 2.
                if (Mathf.Floor(sizeFitterRect.size.y) > scrollRectRect.size.y + 2) {
                    isSizeFitterLarger = true;
                }
            }
            if (_scrollRect.horizontal) {
                if (Mathf.Floor(sizeFitterRect.size.x) > scrollRectRect.size.x + 2) {
                    isSizeFitterLarger = true;
                }
            }

            SetScrollBarIsActive(isSizeFitterLarger);
        }

        if (HideNotShownItems) {
            // GroupView must be assigned whenever HideNotShownItems is on.
            _scrollChildren = GroupView.GetChildren();
            if (_scrollChildren.Count > 0) {
                _sizePerChild = 1.0f / _scrollChildren.Count;
            } else {
                _sizePerChild = 1;
            }
            _bottomIndex = -1;
            _topIndex = -1;

            OnValueChanged();
        }
    }

    IEnumerator IERecalculateIsActive() {
        yield return null; // pause for a frame so that layout group can activate first
        yield return null; // pause for another frame, sizefitter needs 2 frames to kick in

        ForceUpdate();
    }

    private void SetScrollBarIsActive(bool isActive) {
        // Disabling the ScrollRect component stops drag scrolling as well as hiding the bars.
        _scrollRect.enabled = isActive;
        if (_scrollRect.verticalScrollbar != null) {
            _scrollRect.verticalScrollbar.gameObject.SetActive(isActive);
        }
        if (_scrollRect.horizontalScrollbar != null) {
            _scrollRect.horizontalScrollbar.gameObject.SetActive(isActive);
        }
    }
}
