/*
 * Hides this object's direct children and disables its collider whenever its world position passes
 * any enabled X or Y limit. Once the position is back inside all enabled limits, they are
 * restored. The check runs on OnEnable, Start and every Update, and _isEnabled chooses which test
 * applies. Each child remembers whether it was active when hidden, so children that were already
 * inactive stay inactive on restore.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
public class DisableOutOfBounds : MonoBase
{
    public class LocalDisable
    {
        public GameObject GameObject;
        public Transform Transform;
        private bool _wasEnabled;

        public LocalDisable(Transform transform)
        {
            Transform = transform;
            GameObject = Transform.gameObject;
        }

        public void Enable()
        {
            if (_wasEnabled)
            {
                SetActive(true);
            }
        }

        public void Disable()
        {
            // A destroyed GameObject compares equal to null in Unity, so a destroyed child is
            // skipped.
            if (GameObject == null)
            {
                return;
            }
            // Recorded at each Disable, so Enable reactivates only children that were active at
            // that moment.
            _wasEnabled = GameObject.activeSelf;
            if (_wasEnabled)
            {
                SetActive(false);
            }
        }

        private void SetActive(bool isActive)
        {
            if (GameObject != null)
            {
                GameObject.SetActive(isActive);
            }
        }
    }

    public bool DisablePastMaxY;
    public float MaxY;
    public bool DisablePastMinY;
    public float MinY;
    public bool DisablePastMaxX;
    public float MaxX;
    public bool DisablePastMinX;
    public float MinX;

    private Transform _transform;
    private Collider _collider;
    /// <summary>
    /// Starts true, so the first check is the out-of-bounds test.
    /// </summary>
    private bool _isEnabled = true;

    private List<LocalDisable> _children = new List<LocalDisable>();

    private void Awake()
    {
        _transform = transform;
        _collider = GetComponent<Collider>();
        // Children are captured once, here; children added later are not hidden or restored.
        _children = new List<LocalDisable>();
        //Note that children end here - do not iterate over their nested children (good design)
        foreach (Transform child in _transform)
        {
                _children.Add(new LocalDisable(child));
        }
    }

    private void OnEnable()
    {
        HandleBoundsCheck();
    }

    private void Start()
    {
        HandleBoundsCheck();
    }

    private void Update()
    {
        HandleBoundsCheck();
    }

    private void HandleBoundsCheck()
    {
        if (_isEnabled)
        {
            CheckForOutOfBounds();
        }
        else
        {
            CheckForBackInBounds();
        }
    }

    private void CheckForBackInBounds()
    {
        Vector3 position = _transform.position;
        // Both tests use strict comparisons, so a position exactly on a limit keeps the current
        // state. With MaxY 10, a y of 10 neither hides a shown object nor restores a hidden one.
        bool withinMinXBounds = !DisablePastMinX || position.x > MinX;
        bool withinMaxXBounds = !DisablePastMaxX || position.x < MaxX;
        bool withinMinYBounds = !DisablePastMinY || position.y > MinY;
        bool withinMaxYBounds = !DisablePastMaxY || position.y < MaxY;
        if (withinMinXBounds && withinMaxXBounds && withinMinYBounds && withinMaxYBounds)
        {
            Enable();
        }
    }

    private void CheckForOutOfBounds()
    {
        Vector3 position = _transform.position;
        // Any single limit that is passed is enough to disable, so the first hit returns.
        if (DisablePastMaxY && position.y > MaxY)
        {
            Disable();
            return;
        }
        if (DisablePastMinY && position.y < MinY)
        {
            Disable();
            return;
        }
        if (DisablePastMaxX && position.x > MaxX)
        {
            Disable();
            return;
        }
        if (DisablePastMinX && position.x < MinX)
        {
            Disable();
        }
    }

    private void Disable()
    {
        if (_collider != null)
        {
            _collider.enabled = false;
        }

        foreach (LocalDisable child in _children)
        {
            child.Disable();
        }

        _isEnabled = false;
    }

    private void Enable()
    {
        if (_collider != null)
        {
            _collider.enabled = true;
        }

        foreach (LocalDisable child in _children)
        {
            child.Enable();
        }

        _isEnabled = true;
    }
}
