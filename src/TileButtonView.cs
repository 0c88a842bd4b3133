/*
 * Base for tile buttons: sizes the tile through its LayoutElement and shows an offline overlay
 * that also disables the child Button. Sprites are placed with an AspectRatioFitter or through the
 * plain ButtonView path. DisableIfNoCachedData calls the IsCached delegate a subclass stores and
 * covers the tile when the data is not cached.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class TileButtonView : ButtonView
{
    public enum eSize
    {
       Size1x1,
       Size2x1
    }

    public GameObject OfflineOverlay;
    public Text  Description;
    public bool UseAspectRatioFitter = true;

    protected Button _button;
    protected IsCached _isCachedCheck;

    protected delegate bool IsCached();
    
    protected override void Awake()
    {
        base.Awake();

        // _button is the first Button on this object or its children, and
        // SetOfflineOverlayIsActive needs it to be found.
        _button = GetComponentInChildren<Button>();
    }

    public void SetSize(float width, float height)
    {
        LayoutElement element = GetComponent<LayoutElement>();

        // Only minimum sizes are set, so the parent layout can still make the tile larger.
        element.minWidth  = width;
        element.minHeight = height;
    }

    public void ShowOfflineOverlay()
    {
        SetOfflineOverlayIsActive(true);
    }

    protected void HideOfflineOverlay()
    {
        SetOfflineOverlayIsActive(false);
    }

    public void DisableIfNoCachedData()
    {
        if(_isCachedCheck != null)
        {
            bool isCached = _isCachedCheck.Invoke();

            // A cached tile is left as it is; this check never removes an overlay that is already
            // shown.
            if(!isCached)
            {
                SetOfflineOverlayIsActive(true);
            }
        }
    }

    protected override void SetImageSprite(Sprite sprite)
    {
        if (UseAspectRatioFitter)
        {
            SetSpriteWithAspectFitter(Image, sprite);
            return;
        }

        //multi-catalog requested media tiles or thumbnails be a 1x1 square with the image filling it entirely
        base.SetImageSprite(sprite);
    }

    protected void SetSpriteWithAspectFitter(Image image, Sprite sprite)
    {
        var aspectRatioFitter = image.GetComponent<AspectRatioFitter>();
        if (sprite != null)
        {
            image.sprite = sprite;

            if (aspectRatioFitter == null)
                aspectRatioFitter = image.gameObject.AddComponent<AspectRatioFitter>();

            // EnvelopeParent with the sprite's ratio makes the image cover the parent in its own
            // proportions, cropping past the edges.
            aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
            // Example: a 400x200 sprite gives a ratio of 2, so in a square parent the image
            // matches the parent's height and is twice as wide, cropped at the sides.
            aspectRatioFitter.aspectRatio = sprite.rect.width / sprite.rect.height;
        }
        else
        {
            // With no sprite the fitter is removed, so a leftover ratio does not size the empty
            // image.
            if (aspectRatioFitter != null)
                Destroy(aspectRatioFitter);
				
            image.sprite = null;
        }
    }

    protected void SetOfflineOverlayIsActive(bool isActive)
    {
        OfflineOverlay.SetActive(isActive);
        _button.interactable = !isActive;
    }
}
