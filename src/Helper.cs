using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// How far a child search goes: only the direct children, or the whole hierarchy below.
/// </summary>
public enum eSearchMode
{
    FirstLevel,
    AllChildren
}

/// <summary>
/// Hierarchy, bounds, pointer and animation helpers shared by the views; most can be called either
/// as Helper.X(target, ...) or as an extension on the target.
/// </summary>
public static class Helper
{
    /// <summary>
    /// Used when the device reports no DPI (Screen.dpi is 0); the density of a baseline phone
    /// screen.
    /// </summary>
    private const float _defaultDpi = 160f;

    #region Hierarchy

    /// <summary>
    /// Children in hierarchy order (depth first for AllChildren), inactive ones included; the parent
    /// itself comes first when includeSelf is true.
    /// </summary>
    public static List<Transform> GetAllChildren(Transform parent, eSearchMode searchMode = eSearchMode.AllChildren, bool includeSelf = false)
    {
        List<Transform> children = new List<Transform>();
        if (includeSelf)
        {
            children.Add(parent);
        }
        AddChildren(parent, searchMode, children);
        return children;
    }

    private static void AddChildren(Transform parent, eSearchMode searchMode, List<Transform> children)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            children.Add(child);
            if (searchMode == eSearchMode.AllChildren)
            {
                AddChildren(child, searchMode, children);
            }
        }
    }

    /// <summary>
    /// The first child named exactly childName, active or not, or null when there is none.
    /// </summary>
    public static Transform FindChildByName(this Transform parent, string childName, eSearchMode searchMode = eSearchMode.AllChildren, bool includeSelf = false)
    {
        foreach (Transform child in GetAllChildren(parent, searchMode, includeSelf))
        {
            if (child.name == childName)
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Every child named exactly childName, active or not; an empty list when there is none.
    /// </summary>
    public static List<Transform> FindChildrenByName(Transform parent, string childName, eSearchMode searchMode = eSearchMode.AllChildren, bool includeSelf = false)
    {
        List<Transform> found = new List<Transform>();
        foreach (Transform child in GetAllChildren(parent, searchMode, includeSelf))
        {
            if (child.name == childName)
            {
                found.Add(child);
            }
        }
        return found;
    }

    /// <summary>
    /// The first object below parent whose mesh asset is named meshName (the mesh name can differ
    /// from the object's name), or null.
    /// </summary>
    public static Transform FindMeshByName(Transform parent, string meshName)
    {
        foreach (MeshFilter meshFilter in parent.GetComponentsInChildren<MeshFilter>(true))
        {
            if (meshFilter.sharedMesh != null && meshFilter.sharedMesh.name == meshName)
            {
                return meshFilter.transform;
            }
        }
        return null;
    }

    /// <summary>
    /// Detaches every child at once, so childCount is 0 straight away, and destroys it at the end of
    /// the frame.
    /// </summary>
    public static void DestroyAllChildren(this Transform parent)
    {
        foreach (Transform child in GetAllChildren(parent, eSearchMode.FirstLevel, false))
        {
            // Deactivated first, so the detached child does not wake up as a scene root before it goes.
            child.gameObject.SetActive(false);
            child.SetParent(null, false);
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Shows the children named childName and hides every other one the search reaches.
    /// </summary>
    public static void HideAllChildrenExcept(Transform parent, string childName, eSearchMode searchMode = eSearchMode.FirstLevel, bool includeSelf = false)
    {
        foreach (Transform child in GetAllChildren(parent, searchMode, includeSelf))
        {
            child.gameObject.SetActive(child.name == childName);
        }
    }

    /// <summary>
    /// Flips the active state of the first child named meshName anywhere below parent.
    /// </summary>
    public static void ToggleMesh(GameObject parent, string meshName)
    {
        Transform mesh = FindChildByName(parent.transform, meshName);
        if (mesh == null)
        {
            Debug.LogError("Cannot find mesh to toggle with name '" + meshName + "'");
            return;
        }
        mesh.gameObject.SetActive(!mesh.gameObject.activeSelf);
    }

    public static void SetLayerRecursively(GameObject parent, int layer, bool includeSelf = true)
    {
        foreach (Transform child in GetAllChildren(parent.transform, eSearchMode.AllChildren, includeSelf))
        {
            child.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// Parents without keeping the world position (UI layout places the child) and sets the local
    /// scale back to one.
    /// </summary>
    public static void SetParentAndResetScale(this Transform child, Transform parent)
    {
        child.SetParent(parent, false);
        child.localScale = Vector3.one;
    }

    public static RectTransform GetRectTransform(this Transform transform)
    {
        return transform.GetComponent<RectTransform>();
    }

    #endregion // Hierarchy

    #region Materials

    /// <summary>
    /// Each shared material of every renderer below go (inactive ones too), once, in hierarchy
    /// order.
    /// </summary>
    public static List<Material> GetAllSharedMaterials(this GameObject go)
    {
        List<Material> materials = new List<Material>();
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material material in renderer.sharedMaterials)
            {
                if (material != null && !materials.Contains(material))
                {
                    materials.Add(material);
                }
            }
        }
        return materials;
    }

    /// <summary>
    /// The first shared material below parent named exactly materialName, or null.
    /// </summary>
    public static Material GetMaterialWithName(GameObject parent, string materialName)
    {
        foreach (Material material in GetAllSharedMaterials(parent))
        {
            if (material.name == materialName)
            {
                return material;
            }
        }
        return null;
    }

    #endregion // Materials

    #region Transform and bounds

    /// <summary>
    /// Sets the local scale so the world (lossy) scale becomes globalScale under the current
    /// parents.
    /// </summary>
    public static void SetGlobalScale(Transform transform, Vector3 globalScale)
    {
        transform.localScale = Vector3.one;
        Vector3 lossyScale = transform.lossyScale;
        transform.localScale = new Vector3(
            lossyScale.x == 0 ? globalScale.x : globalScale.x / lossyScale.x,
            lossyScale.y == 0 ? globalScale.y : globalScale.y / lossyScale.y,
            lossyScale.z == 0 ? globalScale.z : globalScale.z / lossyScale.z);
    }

    /// <summary>
    /// Places the transform at position moved by the pivot offset, in world units.
    /// </summary>
    public static void SetPositionWithPivot(Transform transform, Vector3 position, Vector3 pivotOffset)
    {
        transform.position = position + pivotOffset;
    }

    /// <summary>
    /// World bounds of every active renderer below go; with none, empty bounds at go's position.
    /// </summary>
    public static Bounds GetRecursiveBounds(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return new Bounds(go.transform.position, Vector3.zero);
        }

        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return bounds;
    }

    /// <summary>
    /// Size of bounds relative to target, by the length of their diagonals: below 1 is smaller than
    /// target, above 1 larger.
    /// </summary>
    public static float GetPercentOfTargetBounds(Bounds bounds, Bounds target)
    {
        return bounds.size.magnitude / target.size.magnitude;
    }

    /// <summary>
    /// Scales transToScale (the renderer's own transform when null) so the renderer is as large as
    /// fits inside bounds, keeping the texture's aspect ratio (the renderer's when there is no
    /// texture).
    /// </summary>
    public static void MaximizeSizeInsideBounds(Renderer renderer, Bounds bounds, Texture texture, Transform transToScale = null)
    {
        Transform target = transToScale != null ? transToScale : renderer.transform;
        Vector3 currentSize = renderer.bounds.size;
        if (currentSize.x == 0 || currentSize.y == 0)
        {
            return;
        }

        float aspect = texture != null && texture.height > 0 ? (float)texture.width / texture.height : currentSize.x / currentSize.y;
        float width = bounds.size.x;
        float height = width / aspect;
        if (height > bounds.size.y)
        {
            height = bounds.size.y;
            width = height * aspect;
        }

        Vector3 scale = target.localScale;
        target.localScale = new Vector3(scale.x * width / currentSize.x, scale.y * height / currentSize.y, scale.z);
    }

    /// <summary>
    /// Moves the transform by delta, except along an axis where that would take it out of the
    /// camera's view rectangle (widened or narrowed by the percentages, as in CameraInfo.IsInBounds)
    /// and further from its centre.
    /// </summary>
    public static void UpdatePositionKeepInCameraView(Transform transform, Vector3 delta, CameraInfo cameraInfo, float percentageWidth = 1, float percentageHeight = 1)
    {
        Vector3 position = transform.position;
        Vector3 moved = position + delta;

        if (cameraInfo != null && !cameraInfo.IsInBounds(moved, percentageWidth, percentageHeight))
        {
            Vector3 center = cameraInfo.Center;
            if (!cameraInfo.IsInBounds(new Vector3(moved.x, center.y, moved.z), percentageWidth, percentageHeight) &&
                Mathf.Abs(moved.x - center.x) > Mathf.Abs(position.x - center.x))
            {
                moved.x = position.x;
            }
            if (!cameraInfo.IsInBounds(new Vector3(center.x, moved.y, moved.z), percentageWidth, percentageHeight) &&
                Mathf.Abs(moved.y - center.y) > Mathf.Abs(position.y - center.y))
            {
                moved.y = position.y;
            }
        }

        transform.position = moved;
    }

    #endregion // Transform and bounds

    #region Input and device

    /// <summary>
    /// The first finger (id 0) or the mouse's left button (id -1).
    /// </summary>
    public static bool IsFirstPointer(PointerEventData eventData)
    {
        return eventData.pointerId == 0 || eventData.pointerId == -1;
    }

    public static bool IsSecondPointer(PointerEventData eventData)
    {
        return eventData.pointerId == 1;
    }

    /// <summary>
    /// Screen.dpi, or a baseline density when the device reports none.
    /// </summary>
    public static float GetReliableDPI()
    {
        float dpi = Screen.dpi;
        return dpi > 0 ? dpi : _defaultDpi;
    }

    /// <summary>
    /// True until the first frame has finished, so the pause callback the engine sends at start-up
    /// can be told from a real resume.
    /// </summary>
    public static bool IsInsideFirstAwake()
    {
        return Time.frameCount <= 1;
    }

    #endregion // Input and device

    #region Strings and animation

    public static bool EqualsIgnoreCase(this string text, string other)
    {
        return string.Equals(text, other, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Plays the clip forwards, from the start when it is at (or past) either end, otherwise from
    /// where it stands.
    /// </summary>
    public static void PlayAnimationForward(this Animation animation, string animationName)
    {
        AnimationState state = animation[animationName];
        state.speed = 1;
        if (state.time <= 0 || state.time >= state.length)
        {
            state.time = 0;
        }
        animation.Play(animationName);
    }

    /// <summary>
    /// Plays the clip backwards, from its end when it stands at the start, otherwise from where it
    /// stands (so a clip reversed mid-way returns from there).
    /// </summary>
    public static void PlayAnimationReversed(this Animation animation, string animationName)
    {
        AnimationState state = animation[animationName];
        state.speed = -1;
        if (state.time <= 0)
        {
            state.time = state.length;
        }
        animation.Play(animationName);
    }

    /// <summary>
    /// Snaps the model to the clip's first frame and stops the clip.
    /// </summary>
    public static void Reset(this Animation animation, string animationName)
    {
        AnimationState state = animation[animationName];
        state.enabled = true;
        state.weight = 1;
        state.speed = 1;
        state.time = 0;
        animation.Sample();
        animation.Stop(animationName);
    }

    #endregion // Strings and animation
}
