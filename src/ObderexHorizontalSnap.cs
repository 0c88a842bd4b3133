/*
 * Snaps a horizontal ScrollRect to whole pages. Initialize must run first: it counts the content's
 * children and records one content local position per page in _positions. OnBeginDrag records the
 * start position, the starting page and a frame counter. OnEndDrag picks a direction from the drag
 * distance and, for short fast swipes, adds further pages. NextScreen and PreviousScreen set the
 * target directly. In every case Update then starts a single iTween move named "scrollsnap" toward
 * _lerpTarget and passes the page to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[AddComponentMenu("UI/Extensions/Horizontal Scroll Snap")]
[RequireComponent(typeof(ScrollRect))]
public class ObderexHorizontalSnap : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IEndDragHandler {
    public int ItemsPerPage = 1;
    private int _scrollElementCount = 1;
    private int _pages = 1;
    private int _startingScreen = 1;
    /// <summary>
    /// Both factors are divided by the DPI in Awake to get pixel thresholds. For example, at 350
    /// DPI the minimum drag is 3500/350 = 10 pixels and the fast-swipe minimum is 5000/350, about
    /// 14.3 pixels.
    /// </summary>
    private const float _minDragDistanceFactor = 3500f;
    private const float _minFastSwipeDistanceFactor = 5000f;
    private IndexChanged _callback;

    public float LerpSpeed = 1000f;

    public bool UseFastSwipe = true;
    private RectTransform _screensContainer;

    /// <summary>
    /// The counter goes up once per Update while a drag is in progress. A swipe counts as fast only
    /// if it ended within _fastSwipeTarget (30) frames.
    /// </summary>
    private bool _fastSwipeTimer = false;
    private int _fastSwipeCounter = 0;
    private int _fastSwipeTarget = 30;

    /// <summary>
    /// Set to 1 - ItemsPerPage in Initialize. With 5 children and 3 per page, that gives 5 - 2 = 3
    /// pages.
    /// </summary>
    private int _pageOffset;
    private List<Vector3> _positions;
    private ScrollRect _scrollRect;
    private Vector3 _lerpTarget;
    private bool _isLerping;
    private bool _isBeingDragged;
    private float _startDragTime;
    private Vector3 _startPosition;
    private int _currentScreen;
    private int _controllingPointer;
    /// <summary>
    /// Set to +1 when the content moved toward negative x (next page), -1 when it moved the other
    /// way, and 0 when the drag was below the minimum distance.
    /// </summary>
    private int _dragDir = -1;

    private float _dpi;
    private float _minDragDistancePixels;
    private float _minFastSwipeDistancePixels;

    void Awake() {
        _scrollRect = gameObject.GetComponent<ScrollRect>();
        _dpi = Helper.GetReliableDPI();
        _minDragDistancePixels = _minDragDistanceFactor / _dpi;
        _minFastSwipeDistancePixels = _minFastSwipeDistanceFactor / _dpi;
    }

    void Update() {
        // _isLerping is a one-shot request and is cleared here, so each request starts only one
        // tween. The velocity is zeroed and any earlier snap tween is stopped so the ScrollRect's
        // inertia and the old tween don't keep moving the content.
        if (_isLerping) {
            _isLerping = false;
            _scrollRect.velocity = Vector2.zero;
            iTween.StopByName("scrollsnap");

            var distance = Mathf.Abs(_screensContainer.localPosition.x - _lerpTarget.x);
            // Speed is at least LerpSpeed and rises with distance. For example, with LerpSpeed
            // 1000 a 3000-unit jump moves at 1500 units/s and takes two seconds instead of three.
            var speed = Mathf.Max(LerpSpeed, distance / 2f);

            iTween.MoveTo(_screensContainer.gameObject,
                iTween.Hash("name", "scrollsnap", "position", _lerpTarget, "speed", speed, "islocal", true));

            // The callback gets _currentScreen, the page this lerp goes to.
            if (_callback != null) {
                _callback.Invoke(_currentScreen);
            }
        }
        if (_fastSwipeTimer) {
            this._fastSwipeCounter++;
        }
    }

    public void Initialize(int startingScreen, IndexChanged callback) {
        _callback = callback;
        Initialize(startingScreen);
    }

    public void Initialize(int startingScreen) {
        // we need to force canvases in case this is called before Unity updates canvas (Awake),
        // this ensures Vertical/HorizontalLayoutGroups are updated
        Canvas.ForceUpdateCanvases();

        // For example, 5 children with ItemsPerPage 3 give _pageOffset -2 and _pages 3, so the
        // last page shows the last three children.
        _pageOffset = 1 - ItemsPerPage;
        _startingScreen = startingScreen;
        _screensContainer = _scrollRect.content;
        _scrollElementCount = _screensContainer.childCount;
        _pages = _scrollElementCount + _pageOffset;
        _positions = new List<Vector3>();

        // With no children, or with ItemsPerPage below 1, _positions stays empty and the bound
        // check below leaves the content where it is.
        if (_scrollElementCount > 0) {
            if (ItemsPerPage == 1) {
                InitializeOnePerPage();
            } else if (ItemsPerPage > 1) {
                InitializeMultiPerPage();
            }
        }

        _isLerping = false;
        // A startingScreen at or past the page count also leaves the content where it is.
        if (_startingScreen < _positions.Count) {
             _screensContainer.localPosition = _positions[_startingScreen];
        }
    }

    private void InitializeMultiPerPage() {
        // reset positions to start
        for (int i = 0; i < (_scrollElementCount + _pageOffset); i++) {
            // Sets the ScrollRect to evenly spaced normalized positions and reads back the content
            // position each one produces. For example, 5 children with 3 per page give 0/2, 1/2
            // and 2/2.
            _scrollRect.horizontalNormalizedPosition = (float) i / (float) (_scrollElementCount - this.ItemsPerPage);
            this._positions.Add(this._screensContainer.localPosition);
        }
    }

    private void InitializeOnePerPage() {
        // The content must carry a HorizontalLayoutGroup, because its padding and spacing are read
        // below.
        HorizontalLayoutGroup layout = _screensContainer.GetComponent<HorizontalLayoutGroup>();

        Vector3 pos = _screensContainer.localPosition;
        float offset = 0;

        // start at the center of the viewport, minus the left padding
        offset += _scrollRect.GetComponent<RectTransform>().rect.width / 2;
        offset -= layout.padding.left;

        // Each stored position puts one child's center at the viewport center. For example, a
        // viewport 800 wide with left padding 20, children 600 wide and spacing 10 starts at 380,
        // stores 80, then moves 310 more and subtracts 300 to store -530.
        for (int i = 0; i < (_scrollElementCount + _pageOffset); i++) {
            RectTransform child = _screensContainer.GetChild(i).GetComponent<RectTransform>();

            // tally child and padding sizes
            offset -= child.rect.width / 2;
            _positions.Add(new Vector3(offset, pos.y, 0));
            offset -= (child.rect.width / 2 + layout.spacing);
        }
    }

    #region Public

    /// <summary>
    /// Advances to the next screen.
    /// </summary>
    public void NextScreen() {
        // The check uses the page nearest the current scroll position, not _currentScreen. The
        // move itself starts on the next Update.
        if (GetCurrentScreen() < _pages - 1) {
            this._isLerping = true;
            _currentScreen = GetCurrentScreen() + 1;
            this._lerpTarget = _positions[_currentScreen];
        }
    }

    /// <summary>
    /// Turns back to the previous screen
    /// </summary>
    public void PreviousScreen() {
        if (GetCurrentScreen() > 0) {
            this._isLerping = true;
            _currentScreen = GetCurrentScreen() - 1;
            this._lerpTarget = this._positions[_currentScreen];
        }
    }

    /// <summary>
    /// Moves relative to _currentScreen, clamped by UpdateCurrentScreen. The target is picked up by
    /// the next Update.
    /// </summary>
    private void MoveScreens(int screensToMove) {
        this._isLerping = true;
        UpdateCurrentScreen(screensToMove);
        this._lerpTarget = this._positions[this._currentScreen];
    }

    // used for recalculations of direciton OnEndDrag: one page in the drag direction from the page
    // OnBeginDrag stored in _currentScreen
    private Vector3 UpdateTargetScreenBasedOnMovement() {
        UpdateCurrentScreen(_dragDir);
        return this._positions[this._currentScreen];
    }

    /// <summary>
    /// The clamp keeps _currentScreen a valid _positions index. For example, moving +4 from page 3
    /// of 5 lands on page 4.
    /// </summary>
    private void UpdateCurrentScreen(int screensToMove) {
        _currentScreen = _currentScreen + screensToMove;
        _currentScreen = Mathf.Clamp(_currentScreen, 0, _pages - 1);
    }

    #endregion

    #region Private
    /// <summary>
    /// Maps the normalized position 0..1 onto page indices. For example, 0.6 with 5 pages gives
    /// round(2.4) = 2.
    /// </summary>
    public int GetCurrentScreen() {
        return Mathf.RoundToInt(_scrollRect.horizontalNormalizedPosition*(_pages - 1));
    }
    #endregion

    #region IDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData) {
        // Only the first pointer to start a drag is tracked. OnEndDrag ignores any other pointer.
        if (!this._isBeingDragged) {
            this._isBeingDragged = true;
            this._isLerping = false;
            this._controllingPointer = eventData.pointerId;
            _startPosition = _screensContainer.localPosition;
            _startDragTime = Time.time;
            _fastSwipeCounter = 0;
            _fastSwipeTimer = true;
            // Fixes the starting page so OnEndDrag steps relative to it rather than to where the
            // drag ended.
            _currentScreen = GetCurrentScreen();
            iTween.StopByName("scrollsnap");
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (eventData.pointerId != this._controllingPointer) {
            return;
        }

        _isBeingDragged = false;

        // Positive when the content moved toward negative x.
        float distance = _startPosition.x - _screensContainer.localPosition.x;
        float distanceAbs = Mathf.Abs(distance);

        // should we remain on this screen?
        if (distanceAbs < _minDragDistancePixels) {
            _dragDir = 0;
        } else if (distance > 0) {
            _dragDir = 1;
        } else {
            _dragDir = -1;
        }

        // set _lerpTarget based on our drag direction
        if (UseFastSwipe) {
            bool isFastSwipe = false;
            // if the swipe was faster than our threshold, do a fast swipe
            _fastSwipeTimer = false;
            // A swipe is fast only if it lasted at most 30 Update frames and covered more than the
            // fast-swipe pixel threshold.
            if (this._fastSwipeCounter <= this._fastSwipeTarget && distanceAbs > _minFastSwipeDistancePixels) {
                isFastSwipe = true;
            }

            if (isFastSwipe) {
                HandleEndDragFastSwipe(distance);
            } else {
                LerpToClosest();
            }
        } else {
            LerpToClosest();
        }
    }

    /// <summary>
    /// Steps one page in _dragDir from the page stored at drag start, or stays there when _dragDir
    /// is 0.
    /// </summary>
    private void LerpToClosest() {
        _isLerping = true;
        _lerpTarget = UpdateTargetScreenBasedOnMovement();
    }

    /// <summary>
    /// A fast swipe's distance always exceeds the minimum drag, so _dragDir is nonzero here.
    /// swipeSpeed divides distance by frames, DPI and seconds. For example, 1000 pixels over 20
    /// frames at 200 DPI in 0.25 s gives 1, so ceil(0.2) - 1 = 0 extra pages.
    /// </summary>
    private void HandleEndDragFastSwipe(float dragDistanceX) {
        // This sets _currentScreen one page in the drag direction, and MoveScreens then adds the
        // pages beyond that first one.
        this.LerpToClosest();

        // how many screens per second did we move?
        float swipeSpeed = Mathf.Abs(dragDistanceX) / _fastSwipeCounter / _dpi / (Time.time - _startDragTime);

        // ceil it to get the number of pages to move in our favor, in the drag direction
        var screensToMove = (Mathf.CeilToInt(swipeSpeed / 5f) - 1) * _dragDir;

        // complete movement
        MoveScreens(screensToMove);
    }

    #endregion


    /// <summary>
    /// Receives the target page index each time a snap starts.
    /// </summary>
    public delegate void IndexChanged (int num);

}
