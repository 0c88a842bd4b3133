/*
 * Builds a vertical stack of TileRowView rows from a page's components, each turned into a media
 * tile. Tiles fill the current row until it cannot fit the next one. Then a new row is
 * instantiated, initialized and added to the group. Initialize adds every component as a 1x1 tile,
 * so the row prefab's GridSizeX sets how many sit in each row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VerticalTileGroupView : ButtonGroupView
{
    public GameObject TileRowPrefab;
    public GameObject TilePrefab;
    
    protected TileRowView _lastTileRow;
    protected float _rowWidthX;
    protected float _paddingX;
    protected List<TileRowView> _tileRows = new List<TileRowView>();

    protected override void Awake()
    {
        base.Awake();

        //Get different padding information
        LayoutGroup group = GetComponentInChildren<LayoutGroup>();
        // The bottom padding of the first child layout group is reused as each row's horizontal
        // padding.
        _paddingX = group.padding.bottom;
    }

    public void Initialize(Page page, System.Action<PageComponent> onComponentClicked)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        _rowWidthX = rectTransform.rect.size.x;

        foreach (PageComponent component in page.Components)
        {
            CreateTile(component, onComponentClicked, TileButtonView.eSize.Size1x1);
        }
    }
    
    public override void Reset()
    {
        foreach (TileRowView tileRow in _tileRows)
        {
            tileRow.Reset();
        }
        _tileRows = new List<TileRowView>();
        _lastTileRow = null;
    }

    protected void CreateTile(PageComponent component, System.Action<PageComponent> onComponentClicked, TileButtonView.eSize tileSize)
    {
        GameObject tile = Instantiate(TilePrefab);

        var tileButtonView = tile.GetComponent<MediaTileView>();
        tileButtonView.UseAspectRatioFitter = false;
        // The cast needs each page component to be a MediaComponent, or it throws.
        tileButtonView.Initialize((MediaComponent)component, onComponentClicked, 1, 1);

        AddTile(tile, tileSize);
    }
    
    protected void AddTile(GameObject tile, TileButtonView.eSize size)
    {
        if (_lastTileRow == null || !_lastTileRow.CanFitTile(size))
        {
            GameObject tileRow = Instantiate(TileRowPrefab);
            _lastTileRow = tileRow.GetComponent<TileRowView>();

            _lastTileRow.Initialize(_rowWidthX, _paddingX);

            AddItemToGroup(tileRow);
            _tileRows.Add(_lastTileRow);
        }
        
        _lastTileRow.AddTile(tile, size);
    }
}
