/*
 * Turns pointer input on this UI element into rotation, panning and uniform scaling of the Pivot
 * transform. The pointer handlers record up to two pointers and flag movement, and LateUpdate acts
 * on that frame's input. Two touches that are both down pan and zoom, and otherwise the moving
 * pointer rotates. After a drag, recent rotation steps are averaged into a momentum spin that
 * decays with SmoothDamp. The scroll wheel zooms at once. Callbacks added with AddUpdatedCallback
 * run at the end of each LateUpdate, and the per-frame flags are then cleared. Scaling is held
 * between a minimum and a maximum bounds size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ManipulateObjectController : MonoBase, IDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IScrollHandler
{
    public delegate void OnUpdated();
    public delegate void OnClicked(PointerEventData eventData);

    /// <summary>
    /// This is how many recent rotation steps are kept for momentum. The same count is passed as
    /// the damping frame count when panning.
    /// </summary>
    private const Int32 _dampFrameCount = 5;
    /// <summary>
    /// A momentum component smaller than this snaps to zero.
    /// </summary>
    private const float _closeToZero = 0.01f;

    public Transform Pivot;

    /// <summary>
    /// These per-instance multipliers scale the static base speeds set in Start.
    /// </summary>
    public Single MoveSpeed = 1;
    public Single RotateSpeed = 1;
    public Single ZoomSpeed = 1;
    public Single MomentumDecay = 1;

    /// <summary>
    /// These statics are shared by all instances and stay zero until Start runs, except the
    /// scroll-wheel speed of 0.2.
    /// </summary>
    private static Single _baseRotateSpeed;
    private static Single _baseMoveSpeed;
    private static Single _baseZoomSpeedScrollWheel = 0.2f;
    private static Single _baseZoomSpeedTouch;
    private static Single _baseMomentumDecay;

    private PointerEventData _pointerEventData1;
    private PointerEventData _pointerEventData2;
    private List<Vector2> _rotateDeltaDamp = new List<Vector2>();
    private Vector2 _rotationFalloff = Vector2.zero;
    private Boolean _didMoveThisFrame;
    private Boolean _didPointer1MoveThisFrame;
    private Boolean _didPointer2MoveThisFrame;

    private Boolean _applyRotationFalloff;

    private GameObject _boundsObject;
    /// <summary>
    /// The maximum is a 20-unit cube. The minimum is a 0.2-unit cube, since 30 / 150 = 0.2.
    /// </summary>
    private Bounds _maxBounds = new Bounds(Vector3.zero, new Vector3(20, 20, 20));
    private Bounds _minBounds = new Bounds(Vector3.zero, new Vector3(30.0f / 150.0f, 30.0f / 150.0f, 30.0f / 150.0f));

    private OnUpdated _onUpdated;
    private OnClicked _onPointerClick;

    public Boolean DidMoveThisFrame { get { return _didMoveThisFrame; } }

    private void Start()
    {
        // A bounds object given through SetBoundsObject before Start is kept. Otherwise the pivot
        // itself is measured.
        if (_boundsObject == null)
        {
            _boundsObject = Pivot.gameObject;
        }
        
        // Every instance writes the same values here.
        _baseRotateSpeed = 0.18f;
        _baseZoomSpeedTouch = 0.0055f;
        _baseMoveSpeed = 0.0025f;
        _baseMomentumDecay = 0.1f;
    }

    private void LateUpdate()
    {
        if (_didMoveThisFrame)
        {
            // Two touches that are both down on this object pan and zoom; any other moving pointer
            // rotates.
            if (Input.touchCount > 1 && _pointerEventData1 != null && _pointerEventData2 != null)
            {
                HandleTwoFingerDrag();
            }
            else
            {
                HandleOneFingerDrag();
            }
        }
        else if (_rotateDeltaDamp.Count > 0)
        {
            _didMoveThisFrame = true;
            _applyRotationFalloff = true;
            _rotationFalloff = Vector2.zero;

            foreach (Vector2 rotationDelta in _rotateDeltaDamp)
            {
                _rotationFalloff += rotationDelta;
            }

            _rotationFalloff /= _rotateDeltaDamp.Count;

            RotateObject(_rotationFalloff);

            _rotateDeltaDamp = new List<Vector2>();
        }
        else if (_applyRotationFalloff)
        {
            _didMoveThisFrame = true;

            Vector2 dampSpeed = Vector2.zero;
            // The velocity starts at zero on every call, so each frame's shrink depends only on
            // the frame time and the smooth time of 0.1 × MomentumDecay.
            _rotationFalloff = Vector2.SmoothDamp(_rotationFalloff, Vector2.zero, ref dampSpeed, _baseMomentumDecay * MomentumDecay);

            if (Mathf.Abs(_rotationFalloff.x) < _closeToZero)
            {
                _rotationFalloff.x = 0;
            }

            if (Mathf.Abs(_rotationFalloff.y) < _closeToZero)
            {
                _rotationFalloff.y = 0;
            }

            if (Mathf.Abs(_rotationFalloff.x) > _closeToZero || Mathf.Abs(_rotationFalloff.y) > _closeToZero)
            {
                RotateObject(_rotationFalloff);
            }
            else
            {
                // Once both components have snapped to zero, momentum ends and the remaining
                // falloff is cleared.
                _applyRotationFalloff = false;
                _rotationFalloff = Vector2.zero;
            }
        }

        // Listeners run before the flags below are cleared, so DidMoveThisFrame is still valid
        // inside them.
        if (_onUpdated != null)
        {
            _onUpdated();
        }

        // These flags are cleared after each frame, so reads later in a frame without a drag
        // return false.
        _didMoveThisFrame = false;
        _didPointer1MoveThisFrame = false;
        _didPointer2MoveThisFrame = false;
    }

    public void SetPivot(Transform pivot)
    {
        Pivot = pivot;
        if (_boundsObject == null)
        {
            _boundsObject = Pivot.gameObject;
        }
    }

    public void SetBoundsObject(GameObject boundsObject)
    {
        _boundsObject = boundsObject;
    }

    public void StopMomentum()
    {
        _applyRotationFalloff = false;
        _rotationFalloff = Vector2.zero;
    }

    public void AddUpdatedCallback(OnUpdated onUpdated)
    {
        _onUpdated += onUpdated;
    }

    public void AddOnPointerClickCallback(OnClicked onPointerClick)
    {
        _onPointerClick += onPointerClick;
    }

    #region IDragHandler implementation

    /// <summary>
    /// Pointers that are neither the first nor the second are ignored.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (Helper.IsFirstPointer(eventData))
        {
            _didMoveThisFrame = true;
            _didPointer1MoveThisFrame = true;
            _pointerEventData1 = eventData;
        }
        else if (Helper.IsSecondPointer(eventData))
        {
            _didMoveThisFrame = true;
            _didPointer2MoveThisFrame = true;
            _pointerEventData2 = eventData;
        }
    }

    #endregion

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Helper.IsFirstPointer(eventData))
        {
            _pointerEventData1 = eventData;
        }
        else if (Helper.IsSecondPointer(eventData))
        {
            _pointerEventData2 = eventData;
        }

        // Any new press cancels momentum and drops the stored rotation steps.
        _rotateDeltaDamp = new List<Vector2>();
        _rotationFalloff = Vector2.zero;
        _applyRotationFalloff = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A lifted pointer takes no part in a later two-finger drag.
        if (Helper.IsFirstPointer(eventData))
        {
            _pointerEventData1 = null;
        }
        else if (Helper.IsSecondPointer(eventData))
        {
            _pointerEventData2 = null;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_onPointerClick != null) {
            _onPointerClick (eventData);
        }
    }

    public void OnScroll(PointerEventData eventData)
    {
        // One wheel notch with y = 1 adds 0.2 units to the bounds width, before ZoomSpeed and
        // clamping are applied.
        ApplyZoom(eventData.scrollDelta.y * _baseZoomSpeedScrollWheel);
    }

    private void HandleOneFingerDrag()
    {
        // Pointer 1 is used if it moved this frame. Otherwise pointer 2 is used.
        RotateObject(_didPointer1MoveThisFrame ? _pointerEventData1 : _pointerEventData2);
    }

    private void HandleTwoFingerDrag()
    {
        UpdateTwoFingerZoom();
        UpdateTwoFingerMovement();
    }

    private void UpdateTwoFingerZoom()
    {
        Vector2 pointer1Delta;
        Vector2 pointer2Delta;

        GetPointerDeltas(out pointer1Delta, out pointer2Delta);

        // The current distance is compared with the distance when only pointer 1 is moved back to
        // its previous position, and then when only pointer 2 is. A pointer that did not move has
        // a zero delta, so its distances are equal and it counts as not zooming in.
        float newScreenDistance = (_pointerEventData2.position - _pointerEventData1.position).magnitude;
        Vector2 oldPointer1ScreenPosition = _pointerEventData1.position - pointer1Delta;
        float earlierScreenDistance = (_pointerEventData2.position - oldPointer1ScreenPosition).magnitude;

        Boolean pointer1ZoomsIn = newScreenDistance > earlierScreenDistance;

        Vector2 oldPointer2ScreenPosition = _pointerEventData2.position - pointer2Delta;
        earlierScreenDistance = (_pointerEventData1.position - oldPointer2ScreenPosition).magnitude;

        Boolean pointer2ZoomsIn = newScreenDistance > earlierScreenDistance;

        // The zoom amount is the change from the distance with both previous positions. Example:
        // pointers at (0,0) and (100,0), pointer 2 moves +10 in x. The new distance is 110 against
        // 100, so it zooms in by 10 × 0.0055 = 0.055.
        Vector2 oldPointerOffset = oldPointer2ScreenPosition - oldPointer1ScreenPosition;
        earlierScreenDistance = (oldPointerOffset).magnitude;
        float amountZoomed = Mathf.Abs(newScreenDistance - earlierScreenDistance);

        Single scaleDelta = amountZoomed * _baseZoomSpeedTouch;
        if (!_didPointer1MoveThisFrame)
        {
            ZoomObject(pointer2ZoomsIn, scaleDelta);
        }
        else if (!_didPointer2MoveThisFrame)
        {
            ZoomObject(pointer1ZoomsIn, scaleDelta);
        }
        else if (pointer1ZoomsIn == pointer2ZoomsIn)
        {
            ZoomObject(pointer1ZoomsIn, scaleDelta);
        }
    }

    private void GetPointerDeltas(out Vector2 pointer1Delta, out Vector2 pointer2Delta)
    {
        pointer1Delta = Vector2.zero;
        // A delta counts only if its pointer moved this frame, so a stale delta from an earlier
        // drag is not reused.
        if (_pointerEventData1 != null && _didPointer1MoveThisFrame)
        {
            pointer1Delta = _pointerEventData1.delta;
        }

        pointer2Delta = Vector2.zero;
        if (_pointerEventData2 != null && _didPointer2MoveThisFrame)
        {
            pointer2Delta = _pointerEventData2.delta;
        }
    }

    private void UpdateTwoFingerMovement()
    {
        Vector2 pointer1Delta;
        Vector2 pointer2Delta;

        GetPointerDeltas(out pointer1Delta, out pointer2Delta);

        Vector2 summedDelta = pointer2Delta;
        summedDelta += pointer1Delta;

        // Both deltas are summed, and the z component is zero. For example, both fingers moving
        // (10,0) with MoveSpeed 1 give (20,0) × 0.0025 = 0.05 units along x.
        Vector3 movement3D = summedDelta * _baseMoveSpeed * MoveSpeed;

        MoveObject(movement3D);
    }

    private void MoveObject(Vector3 delta)
    {
        Helper.UpdatePositionKeepInCameraView(Pivot, delta, ScreenHelper.Instance.CameraInfo3D, _dampFrameCount, 3);
    }

    private void RotateObject(PointerEventData eventData)
    {
        // Vertical drag turns around x and horizontal drag turns around y with its sign flipped.
        // With RotateSpeed 1, a delta of (10,0) gives (0,-1.8).
        Vector2 deltaRotate = new Vector2(eventData.delta.y * _baseRotateSpeed * RotateSpeed, -eventData.delta.x * _baseRotateSpeed * RotateSpeed);
        _rotateDeltaDamp.Add(deltaRotate);
        // Only the latest five steps are kept, so momentum reflects the end of the drag.
        if (_rotateDeltaDamp.Count > _dampFrameCount)
        {
            _rotateDeltaDamp.RemoveAt(0);
        }

        RotateObject(deltaRotate);
    }

    private void RotateObject(Vector2 rotation)
    {
        // Multiplying from the left rotates around world axes, independent of the pivot's current
        // orientation.
        Pivot.rotation =  Quaternion.Euler(rotation.x, rotation.y, 0) * Pivot.rotation;
    }

    private void ZoomObject(Boolean isZoomIn, Single scaleDelta)
    {
        if (!isZoomIn)
        {
            scaleDelta = -scaleDelta;
        }
        ApplyZoom(scaleDelta);
    }

    private void ApplyZoom(Single scaleDelta)
    {
        Single scaleChange = scaleDelta * ZoomSpeed;

        Bounds currentBounds = Helper.GetRecursiveBounds(_boundsObject);

        Single boundsSizeX = currentBounds.size.x;
        Vector3 futureBoundsSize = currentBounds.size;
        // The change is applied to the width, and height and depth grow in proportion. A 2 × 1 × 1
        // size with a change of 0.2 becomes 2.2 × 1.1 × 1.1.
        futureBoundsSize.y += futureBoundsSize.y / futureBoundsSize.x * scaleChange;
        futureBoundsSize.z += futureBoundsSize.z / futureBoundsSize.x * scaleChange;
        futureBoundsSize.x += scaleChange;
        Bounds futureBounds = new Bounds(Vector3.zero, futureBoundsSize);
        Single minBoundsPercent = Helper.GetPercentOfTargetBounds(futureBounds, _minBounds);
        Single maxBoundsPercent = Helper.GetPercentOfTargetBounds(futureBounds, _maxBounds);

        if (minBoundsPercent < 1 || maxBoundsPercent > 1)
        {
            if (minBoundsPercent < 1)
            {
                Single minBoundsDistanceFromCurrentPercent = Helper.GetPercentOfTargetBounds(currentBounds, _minBounds);
                // The step is cut to the fraction that brings the percent from its current value
                // to exactly 1. For example, a current 1.5 and a future 0.5 give a factor of 0.5.
                // The maximum case below does the same from the other side.
                scaleChange *= (minBoundsDistanceFromCurrentPercent - 1) / (minBoundsDistanceFromCurrentPercent - minBoundsPercent);
            }
            else
            {
                Single maxBoundsDistanceFromCurrentPercent = Helper.GetPercentOfTargetBounds(currentBounds, _maxBounds);
                scaleChange *= (1 - maxBoundsDistanceFromCurrentPercent) / (maxBoundsPercent - maxBoundsDistanceFromCurrentPercent);
            }
        }

        // The scale factor is the relative width change. A width of 2 and a change of 0.2 give
        // 1.1, so a pivot scale of 1 becomes 1.1 on all three axes.
        Single percentChange = 1 + scaleChange / boundsSizeX;
        Single newScaleX = Pivot.localScale.x * percentChange;
        Vector3 newScaleVector3 = new Vector3(newScaleX, newScaleX, newScaleX);
        Pivot.localScale = newScaleVector3;
    }
}
