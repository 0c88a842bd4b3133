using UnityEngine;

public class MediaTileScrollerView : TileScrollerView
{
    /// <summary>
    /// The thumbnail sprite callback is registered before Initialize so a sprite that arrives later
    /// still reaches the tile.
    /// </summary>
    protected override void InitializeTile(PageComponent pageComponent, System.Action<PageComponent> onComponentClicked, GameObject tile)
    {
        var tileView = tile.GetComponent<MediaTileView>();
        
        if(pageComponent.Thumbnail != null)
            pageComponent.Thumbnail.SetOnSpriteUpdatedCallback(tileView.OnSpriteUpdated);

        //multi-catalog requested tile be a 1x1 square with the image filling it entirely
        //so make sure to disable the aspect ratio fitter
        tileView.UseAspectRatioFitter = false;

        // Width and height of 1 are handed on to SetSize as minimum layout sizes; the row sets the
        // real size afterwards in AddTile.
        tileView.Initialize((MediaComponent)pageComponent, onComponentClicked, 1, 1);

    }
}
