/*
 * Builds a catalog tile from its component. A click passes the component to the given action, and
 * the default catalog icon stands in when there is no thumbnail. IsCatalogCached is passed in as
 * the check for whether the catalog's data is already stored.
 */
using System;
using UnityEngine;

public class CatalogTileView : TileButtonView<CatalogComponent>
{
    public void Initialize(CatalogComponent data, Action<PageComponent> onComponentClicked, float width, float height)
    {
        var callback = new ActionRequest<PageComponent>(onComponentClicked, data);
        Sprite defaultSprite = MediaManager.Instance.GetDefaultCatalogIcon();

        Initialize(data, data.Thumbnail, defaultSprite, data.GetTitle(), data.Description,
            callback, width, height, IsCatalogCached);
    }

    public bool IsCatalogCached()
    {
        // A component with no catalog counts as cached.
        if (_data.Catalog == null)
        {
			return true;
        }

        return ModelManager.Instance.DoesCatalogDataExistInCache(_data.Catalog.Id);
    }
}
