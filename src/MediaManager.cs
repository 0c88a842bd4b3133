/*
 * Checks page components for a missing catalog or media and supplies fallback icons.
 * IsPageComponentInvalid shows an error pop-up through PopUpManager and returns true when the
 * linked item is null; any other component type counts as valid. GetDefaultIcon gives the
 * inspector-set catalog sprite for catalogs, asks MediaItemUI for media using the MediaUIItems
 * list, and returns null for other types.
 */
using System.Collections.Generic;
using UnityEngine;

public class MediaManager : MonoBase
{
    private static MediaManager _instance;
    //--------------------------------------------------
    // FIELDS
    //--------------------------------------------------
    
    public Sprite CatalogDefaultSprite;

    /// <summary>
    /// Handed to MediaItemUI.GetIconForMedia as the set of icons to choose from.
    /// </summary>
    public List<MediaItemUI> MediaUIItems = new List<MediaItemUI>();

    public static MediaManager Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    public bool IsPageComponentInvalid(PageComponent component)
    {
        switch (component.Type)
        {
            case PageComponent.eType.Catalog:
                // The cast trusts Type to match the runtime class; a mismatch throws
                // InvalidCastException.
                CatalogComponent catalogComponentType = (CatalogComponent) component;
                if (catalogComponentType.Catalog == null)
                {
                    BaseFormPopUpText.Settings settings = new BaseFormPopUpText.Settings(
                        "Error",
                        "No catalog is hooked up for this thumbnail. Please add one in the MELVARIO dashboard.");
                    settings.InitConfirmation(null);
                    PopUpManager.Instance.ShowTextPopUp(settings);
                    // Returns right after showing the pop-up, so a caller can stop opening the
                    // component.
                    return true;
                }
                break;
            case PageComponent.eType.Media:
                MediaComponent mediaComponentType = (MediaComponent) component;
                if (mediaComponentType.Media == null)
                {
                    BaseFormPopUpText.Settings settings = new BaseFormPopUpText.Settings(
                        "Error",
                        "No media is hooked up for this thumbnail. Please add one in the MELVARIO dashboard.");
                    settings.InitConfirmation(null);
                    PopUpManager.Instance.ShowTextPopUp(settings);
                    return true;
                }
                break;
            default:
                break;
        }
        return false;
    }

    public Sprite GetDefaultIcon(PageComponent component)
    {
        switch (component.Type)
        {
            case PageComponent.eType.Catalog:
                // Catalog icons do not depend on the component, so no cast is needed.
                return GetDefaultCatalogIcon();
            case PageComponent.eType.Media:
                MediaComponent mediaComponentType = (MediaComponent) component;
                // Media is passed as found, even when null; the icon lookup decides what that
                // yields.
                return GetDefaultMediaIcon(mediaComponentType.Media);
            default:
                return null;
        }
    }

    public Sprite GetDefaultMediaIcon(MediaData media)
    {
        return MediaItemUI.GetIconForMedia(media, MediaUIItems);
    }

    public Sprite GetDefaultCatalogIcon()
    {
        return CatalogDefaultSprite;
    }
}
