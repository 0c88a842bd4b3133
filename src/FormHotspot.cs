using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Canvas layer that holds the shown model's hotspot icons: it shows or hides them together, fades
/// them out while the model animates, and dims the ones on the far side of the model.
/// </summary>
public class FormHotspot : FormBase
{
    /// <summary>
    /// Alpha of a hotspot whose point lies further from the 3D camera than the model's centre.
    /// </summary>
    private const float _behindModelAlpha = 0.3f;
    private const float _frontAlpha = 1.0f;

    public static FormHotspot Instance;

    /// <summary>
    /// Icon instantiated for each hotspot; it carries a HotspotController, a FollowOnCanvas and a
    /// Button wired to HotspotController.GuiOnPressed.
    /// </summary>
    public GameObject HotspotPrefab;

    private List<HotspotController> _hotspots = new List<HotspotController>();
    private bool _isHotspotsShown;
    private bool _isModelAnimating;

    public bool IsHotspotsShown { get { return _isHotspotsShown; } }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// Takes a new hotspot icon onto this layer, whose origin FollowOnCanvas positions it from.
    /// </summary>
    public void AddHotspot(Transform hotspot)
    {
        Helper.SetParentAndResetScale(hotspot, transform);
        _hotspots.Add(hotspot.GetComponent<HotspotController>());
    }

    public void SetHotspotsEnabled(bool isEnabled)
    {
        _isHotspotsShown = isEnabled;
        foreach (HotspotController hotspot in _hotspots)
        {
            hotspot.SetIsShown(isEnabled);
        }

        // The model may have turned while they were hidden, so their alpha is worked out again.
        if (isEnabled)
        {
            UpdateHotspots();
        }
    }

    /// <summary>
    /// Meshes move while the model animates, so the icons fade out and cannot be pressed until it
    /// stops. Fades run only while this layer is shown, since a fade is a coroutine on the icon;
    /// before the main screen first shows the layer the icons have not faded anyway.
    /// </summary>
    public void OnModelAnimating()
    {
        _isModelAnimating = true;
        if (IsVisible())
        {
            foreach (HotspotController hotspot in _hotspots)
            {
                hotspot.FadeOut();
            }
        }
    }

    public void OnModelStoppedAnimating()
    {
        _isModelAnimating = false;
        if (IsVisible())
        {
            foreach (HotspotController hotspot in _hotspots)
            {
                hotspot.FadeIn();
            }
        }
        UpdateHotspots();
    }

    /// <summary>
    /// Dims every hotspot on the far side of the shown model and shows the rest in full. Does
    /// nothing while the model animates, when the icons stay faded out.
    /// </summary>
    public void UpdateHotspots()
    {
        if (_isModelAnimating || _hotspots.Count == 0 || FormViewer3D.Instance.ShownEntity == null)
        {
            return;
        }

        Vector3 cameraPosition = ScreenHelper.Instance.Camera3D.transform.position;
        Vector3 modelCenter = Helper.GetRecursiveBounds(FormViewer3D.Instance.ShownEntity.GameObject).center;
        float modelDistance = Vector3.Distance(cameraPosition, modelCenter);

        foreach (HotspotController hotspot in _hotspots)
        {
            float hotspotDistance = Vector3.Distance(cameraPosition, hotspot.GetHotspotWorldPosition());
            hotspot.SetTransparency(hotspotDistance > modelDistance ? _behindModelAlpha : _frontAlpha);
        }
    }

    /// <summary>
    /// The icons belong to the model that was just destroyed.
    /// </summary>
    public override void OnModelDestroyed()
    {
        DestroyHotspots();
    }

    public override void OnExitCatalog()
    {
        DestroyHotspots();
        base.OnExitCatalog();
    }

    private void DestroyHotspots()
    {
        foreach (HotspotController hotspot in _hotspots)
        {
            if (hotspot != null)
            {
                Destroy(hotspot.gameObject);
            }
        }
        _hotspots = new List<HotspotController>();
        _isModelAnimating = false;
    }
}
