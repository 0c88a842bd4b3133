/*
 * Horizontal row of tiles on a grid of GridSizeX columns; each tile takes one or two columns and
 * is sized from the row width and padding. Added tiles are tracked so DisableNotCachedTiles can
 * reach them. Initialize must run before AddTile so the row width, tile height, padding and
 * spacing are set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TileRowView : ButtonGroupView
{
    public int GridSizeX = 4;
    public float PaddingX = 30;

    List<TileButtonView> _tiles = new List<TileButtonView>();
    protected int _gridSpaceLeftX;
    protected HorizontalLayoutGroup _layoutGroup;
    protected float _rowWidthX;
    protected float _tileHeight;

    protected override void Awake()
    {
        base.Awake();
        // The free column count starts at GridSizeX. AddTile reduces it, and Reset does not
        // restore it.
        _gridSpaceLeftX = GridSizeX;
        _layoutGroup = GroupParent.GetComponent<HorizontalLayoutGroup>();
    }

    public void Initialize(float rowWidthX, float paddingX)
    {
        _rowWidthX = rowWidthX;
        PaddingX = paddingX;
        
        _tileHeight = GroupParent.rect.height - PaddingX;

        _layoutGroup.padding.left = (int) PaddingX;        
        _layoutGroup.padding.right = (int) PaddingX;

        _layoutGroup.spacing = (int) PaddingX;
    }
    
    public void DisableNotCachedTiles()
    {
        foreach(TileButtonView tile in _tiles)
        {
            tile.DisableIfNoCachedData();            
        }
    }

    public void AddTile(GameObject tile, TileButtonView.eSize size)
    {
        int gridSizeX = GetGridSizeX(size);

        // AddTile does not check for room; callers such as VerticalTileGroupView ask CanFitTile
        // first.
        _gridSpaceLeftX -= gridSizeX;

        float tileSizeRatio = gridSizeX / (float)GridSizeX;
        // Example: row width 1000, padding 30, 4 columns and a 1x1 tile give ratio 0.25 and width
        // 250 - 30 * 1.25 = 212.5.
        float tileWidth = _rowWidthX * tileSizeRatio - (PaddingX * (1 + tileSizeRatio));

        TileButtonView tileView = tile.GetComponent<TileButtonView>();
        tileView.SetSize(tileWidth, _tileHeight);
        
        AddItemToGroup(tile);
        
        _tiles.Add(tileView);
    }

    public bool CanFitTile(TileButtonView.eSize size)
    {
        return (_gridSpaceLeftX - GetGridSizeX(size)) >= 0;
    }

    public int GetGridSizeX(TileButtonView.eSize size)
    {
        switch (size)
        {
            case TileButtonView.eSize.Size1x1:
                return 1;
            
            case TileButtonView.eSize.Size2x1:
                return 2;
            
            default:
                return 1;
        }
    }

    public override void Reset()
    {
        _tiles = new List<TileButtonView>();
    }
	}
