/*
 * Scrolling row that makes one tile from TilePrefab per page component. It takes the row width
 * from its own RectTransform and sets up the TileRowView layout. The subclass initializes each
 * tile, which is then added at the given size. After that the scroll position is reset to the
 * start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class TileScrollerView : TileRowView
{
    public GameObject TilePrefab;
    
    private List<PageComponent> _components = new List<PageComponent>();

    public void Initialize(List<PageComponent> components, System.Action<PageComponent> onComponentClicked, TileButtonView.eSize tileSize)
    {
        _components = components;
        RectTransform rectTransform = GetComponent<RectTransform>();
        
        _rowWidthX = rectTransform.rect.size.x;

        Initialize(_rowWidthX, PaddingX);

        foreach (PageComponent component in _components)
        {
            CreateTile(component, onComponentClicked, tileSize);
        }

        var scroll = GetComponent<ScrollRect>();

        // A ScrollRect is optional; a normalized position of zero is the bottom-left end.
        if (scroll != null) scroll.normalizedPosition = Vector2.zero;
    }

    protected void CreateTile(PageComponent pageComponent, System.Action<PageComponent> onComponentClicked, TileButtonView.eSize tileSize)
    {
        //Create tile
        GameObject tile = Instantiate(TilePrefab);

        //Initialize tile
        InitializeTile(pageComponent, onComponentClicked, tile);

        //Add tile
        AddTile(tile, tileSize);
    }
    
    protected abstract void InitializeTile(PageComponent pageComponent, System.Action<PageComponent> onComponentClicked, GameObject tile);
}
