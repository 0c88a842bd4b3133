/*
 * Displays one loaded 3D entity on a Pivot transform that ManipulateObjectController rotates,
 * moves and scales. OnModelLoaded parents the entity under the pivot, applies its offsets and
 * scale, and resets the pivot to the default position plus the entity's default pose. At the end
 * of each LateUpdate the controller calls OnObjectUpdated, which steps a state machine between
 * idle and being rotated. That method refreshes hotspots when idle is entered and while rotating,
 * and can auto-rotate the pivot after the pointer has been still. The static SetupEntity wraps a
 * model prefab in a Scale and PivotOffset hierarchy with an EntityObject3D.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class FormViewer3D : FormBase
{
    public enum eState
    {
        IdleEnter,
        Idle,
        BeingRotatedEnter,
        BeingRotated
    }

    /// <summary>
    /// Auto-rotation starts after 0.1 seconds without movement. Its speed then grows by 10 per
    /// second, up to 10 degrees per second.
    /// </summary>
    private const Single _autoRotateDelay = 0.1f;
    private const Single _autoRotateSpeedup = 10.0f;
    private const Single _autoRotateMaxSpeed = 10.0f;

    public static FormViewer3D Instance;

    public Transform Pivot;
    public ManipulateObjectController ObjectController;

    private EntityObject3D _shownEntity;
    private Vector3 _defaultPivotPosition;
    private Vector3 _defaultPivotRotation = Vector3.zero;
    private eState _state;
    private Boolean _isRotatingAllowed = true;
    private Boolean _isAutoRotateAllowed;
    private Single _currentAutoRotateSpeed;
    private Single _currentAutoRotateDelay;

    public EntityObject3D ShownEntity { get { return _shownEntity; } }

    protected override void Awake()
    {
        Instance = this;
        // The pivot's starting world position becomes the default. SetPivotPoint later changes
        // only its x and y.
        _defaultPivotPosition = Pivot.position;

        ObjectController.Pivot = Pivot;
        ObjectController.AddUpdatedCallback(OnObjectUpdated);

        base.Awake();
    }

    public void SetPivotPoint(Vector2 positionScreen)
    {
        // The stored z is passed as the depth from the 3D camera, so the screen point maps onto
        // the plane the model sits on.
        Vector3 newPosition = ScreenHelper.Instance.Camera3D.ScreenToWorldPoint(new Vector3(positionScreen.x, positionScreen.y, _defaultPivotPosition.z));
        _defaultPivotPosition.x = newPosition.x;
        _defaultPivotPosition.y = newPosition.y;
        MoveModelToPivot();
    }

    public void SetAutoRotate(Boolean autoRotate)
    {
        _isAutoRotateAllowed = autoRotate;
    }

    public void MoveModelToPivot()
    {
        if (_shownEntity == null)
        {
            return;
        }
        // Scale is reset to one, which undoes any zoom. The state becomes IdleEnter so the next
        // update refreshes hotspots once.
        Pivot.localScale = Vector3.one;
        Pivot.localEulerAngles = _defaultPivotRotation + _shownEntity.DefaultRotation;
        Pivot.position = _defaultPivotPosition + _shownEntity.DefaultPosition;
        _state = eState.IdleEnter;
        ResetAnimation();
    }

    public void ResetAnimation()
    {
        if (ShownEntity != null)
        {
            ShownEntity.ResetAnimation();
        }
    }

    public void ResetModel()
    {
        MoveModelToPivot();
    }

    public void PlayAnimation(Int32 animationNumber)
    {
        ShownEntity.PlayAnimation(animationNumber);
    }

    public void ShowMediaLibrary(Int32 index)
    {
        // The index selects one of the shown product's pages.
        FormMediaLibrary.Instance.Show(ShownEntity.Product.Pages[index], FormMainGUI.Instance);
    }

    public static EntityObject3D SetupEntity(string url, GameObject prefab)
    {
        GameObject entityRoot;

        // A null prefab means the download failed. The error is logged and a cube primitive is
        // created, so the caller still receives an entity.
        if (prefab == null)
        {
            Debug.LogError("Failed to download model at url '" + url + "'");
            entityRoot = GameObject.CreatePrimitive(PrimitiveType.Cube);
        }
        else
        {
            entityRoot = Instantiate(prefab);
        }

        Transform entityTransform = entityRoot.transform;
        entityTransform.position = Vector3.zero;
        entityTransform.rotation = Quaternion.identity;

        // The hierarchy becomes Scale, then PivotOffset, then the model. A scale set on the outer
        // object also scales the pivot offset.
        GameObject pivotOffsetParent = new GameObject("PivotOffset");
        entityTransform.SetParent(pivotOffsetParent.transform, false);

        GameObject scaleOffsetParent = new GameObject("Scale");
        pivotOffsetParent.transform.SetParent(scaleOffsetParent.transform, false);

        // The whole hierarchy is put on the "Gui3d" layer.
        Helper.SetLayerRecursively(scaleOffsetParent, LayerMask.NameToLayer("Gui3d"), true);

        ShaderManager.ReassignShaders(entityRoot);

        EntityObject3D entityObject = scaleOffsetParent.AddComponent<EntityObject3D>();
        entityObject.ScaleOffsetParent = scaleOffsetParent.transform;
        entityObject.PivotOffsetParent = pivotOffsetParent.transform;

        return entityObject;
    }

    private void OnObjectUpdated()
    {
        Boolean didMove = ObjectController.DidMoveThisFrame;
        switch (_state)
        {
            // IdleEnter lasts one update: it refreshes hotspots once and moves to Idle.
            case eState.IdleEnter:
                _state = eState.Idle;
                FormHotspot.Instance.UpdateHotspots();
                break;
            case eState.Idle:
                if (didMove)
                {
                    _state = eState.BeingRotatedEnter;
                }
                break;
            case eState.BeingRotatedEnter:
                // Entering rotation waits until rotating is allowed.
                if (_isRotatingAllowed)
                {
                    _state = eState.BeingRotated;
                }
                break;
            case eState.BeingRotated:
                // Rotation ends on the first update without movement. Momentum frames in the
                // controller count as movement, so the state stays BeingRotated until the spin
                // dies out. Hotspots refresh on every rotating update, including the last one.
                if (!didMove)
                {
                    _state = eState.IdleEnter;
                }
                FormHotspot.Instance.UpdateHotspots();
                break;
        }

        if (_isAutoRotateAllowed)
        {
            HandleAutoRotate();
        }
    }


    /// <summary>
    /// InitShownEntity already resets the pivot through UpdateDefaultPositioning. The call after
    /// signalling resets it again and is a no-op when the entity is null.
    /// </summary>
    public override void OnModelLoaded(EntityObject3D entity)
    {
        InitShownEntity(entity);
        EventManager.Instance.SignalNewModelShown(entity);
        MoveModelToPivot();
        MemoryManager.Instance.FreeUpMemory();
    }

    private void HandleAutoRotate()
    {
        // With a 60 fps frame time of about 0.0167 s, speed rises about 0.167 per frame and
        // reaches the cap of 10 after about one second. At the cap the pivot turns about 0.167
        // degrees per frame around the world y axis, because the rotation multiplies from the
        // left.
        if (_currentAutoRotateDelay >= _autoRotateDelay)
        {
            _currentAutoRotateSpeed = Mathf.Min(_currentAutoRotateSpeed + Time.deltaTime * _autoRotateSpeedup, _autoRotateMaxSpeed);
            Pivot.rotation = Quaternion.Euler(0, _currentAutoRotateSpeed * Time.deltaTime,
                0) * Pivot.rotation;
            FormHotspot.Instance.UpdateHotspots();
        }

        // The delay keeps growing while still. Any movement resets both the delay and the speed,
        // so auto-rotation restarts slowly after each drag.
        if (!ObjectController.DidMoveThisFrame)
        {
            _currentAutoRotateDelay += Time.deltaTime;
        }
        else
        {
            _currentAutoRotateDelay = 0;
            _currentAutoRotateSpeed = 0;
        }
    }

    private void InitShownEntity(EntityObject3D entityObject)
    {
        _shownEntity = entityObject;
        // A null entity is still stored, so MoveModelToPivot and ResetAnimation return early
        // afterwards.
        if (_shownEntity == null)
        {
            Debug.LogError("One of the models on the ModelManager is null fix it!");
            return;
        }
        _shownEntity.Transform.SetParent(Pivot, false);
        _shownEntity.Show();
        UpdateDefaultPositioning();
    }

    private void UpdateDefaultPositioning()
    {
        // The entity's pivot offset and default scale are applied to its wrapper objects before
        // the pivot itself is reset.
        _shownEntity.PivotOffsetParent.localPosition = _shownEntity.PivotOffset;
        _shownEntity.PivotOffsetParent.localEulerAngles = Vector3.zero;
        _shownEntity.ScaleOffsetParent.localScale = _shownEntity.DefaultScale;
        ResetModel();
    }

    protected override void DoShow()
    {
        base.DoShow();
        // Showing the form sets IdleEnter so hotspots refresh on the next controller update.
        _state = eState.IdleEnter;
    }
}
