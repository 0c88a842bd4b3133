/*
 * Generic tile layer that keeps the tile's typed data and sets the tile up from an optional
 * thumbnail. The thumbnail's sprite, or null when there is no thumbnail, goes with the default
 * icon to the base class. Initialize also stores the cached-check delegate, shows or hides the
 * description, sets the size and clears the offline overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileButtonView<T> : TileButtonView
{
    protected T _data;

    protected void Initialize(T data, ImageMedia thumbnail, Sprite defaultIcon, 
        string title, string description, ActionRequestBase onClickCallback, 
        float width, float height, IsCached isCachedCheck)
    {
        Sprite thumnailSprite = null;

        if (thumbnail != null)
        {
            thumnailSprite = thumbnail.GetSprite();
        }

        Initialize(thumnailSprite, defaultIcon, title, onClickCallback);

        _data = data;
        _isCachedCheck = isCachedCheck;

        // Tiles without a Description text are allowed, and an empty description hides the
        // element.
        if (Description != null)
        {
            if (!string.IsNullOrEmpty(description))
            {
                Description.gameObject.SetActive(true);
                Description.text = description;
            }
            else
            {
                Description.gameObject.SetActive(false);
            }
        }

        SetSize(width, height);
        
        HideOfflineOverlay();
    }
    
    protected void SetThumbnail(ImageMedia thumbnail, Sprite defaultIcon)
    {
        Sprite thumnailSprite = null;

        if (thumbnail != null)
        {
            thumnailSprite = thumbnail.GetSprite();
        }

        SetThumbnail(thumnailSprite, defaultIcon);
    }
}
