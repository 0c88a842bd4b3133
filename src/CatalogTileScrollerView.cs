/*
 * Sets up each scroller tile as a catalog tile. The tile subscribes to later sprite updates of the
 * component's thumbnail, then is initialized with aspect-ratio fitting at unit width and height.
 * The component must be a CatalogComponent for the cast to succeed.
 */
using System;
using UnityEngine;

public class CatalogTileScrollerView : TileScrollerView
{
	protected override void InitializeTile(PageComponent pageComponent, Action<PageComponent> onComponentClicked, GameObject tile)
	{
        CatalogTileView catalogTileView = tile.GetComponent<CatalogTileView>();

	    if (pageComponent.Thumbnail != null)
	    {
	        pageComponent.Thumbnail.SetOnSpriteUpdatedCallback(catalogTileView.OnSpriteUpdated);
	    }

        catalogTileView.UseAspectRatioFitter = true;
        catalogTileView.Initialize((CatalogComponent)pageComponent, onComponentClicked, 1f, 1f);
	}
}
