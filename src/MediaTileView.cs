using UnityEngine;

public class MediaTileView : TileButtonView<MediaComponent>
{
    public GameObject ShareButton;
    private Sprite _defaultIcon;

    /// <summary>
    /// Tile for a single media item; ties its thumbnail and media to OnShown here and OnHidden in
    /// OnDestroy, so each tile must be initialized before it is destroyed.
    /// </summary>
    public void Initialize(MediaComponent data, System.Action<PageComponent> onComponentClicked, float width, float height)
    {
        _data = data;
        
        var onClickRequest = new ActionRequest<PageComponent>(onComponentClicked, _data);

        
        _defaultIcon = MediaManager.Instance.GetDefaultMediaIcon(_data.Media);
        
        var thumbnail = _data.GetThumbnail();

        Initialize(_data, thumbnail, _defaultIcon, _data.GetTitle(), _data.Description, onClickRequest, width, height, IsMediaCached);

        //If we have a thumbnail, and the thumbnail sprite is not set yet, then
        //set the thumbnail sprite using a callback
        if (thumbnail != null && thumbnail.GetSprite() == null)
        {
            // The listener only refreshes the tile once the thumbnail is reloaded, because no
            // sprite is available yet.
            thumbnail.AddListenerOnReloaded(OnMediaReloaded);
        }

        // Shown whether or not its sprite is loaded, as OnDestroy hides it.
        if (thumbnail != null)
        {
            thumbnail.OnShown();
        }

        if (_data.Media != null)
        {
            _data.Media.OnShown();
        }

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Mirrors the OnShown calls made in Initialize, so every shown thumbnail and media gets a
        // matching OnHidden.
        var thumbnail = _data.GetThumbnail();
        if (thumbnail != null)
            thumbnail.OnHidden();

        if (_data.Media != null)
        {
            _data.Media.OnHidden();
        }
    }

    private void OnMediaReloaded(MediaData media)
    {
        SetThumbnail(_data.GetThumbnail(), _defaultIcon);
    }

    private bool IsMediaCached()
    {
        // A component with no media has nothing to download, so it counts as cached and never gets
        // the offline overlay.
        if (_data.Media == null)
            return true;
        else
            return _data.Media.IsCached();
    }

    public void SetIsShareButtonShown(bool isActive)
    {
        ShareButton.SetActive(isActive);
    }

    public void GuiShare()
    {
        //Share the file via email
        _data.Media.GetLocalFilePath(DoShare);
    }

    private void DoShare(string localFilePath)
    {
        // GetLocalFilePath gives a null or empty path when no local file exists, and nothing is
        // e-mailed then.
        if (string.IsNullOrEmpty(localFilePath))
        {
            Debug.LogError("No local media file for " + _data.Media.Name);
            return;
        }

        const string message = "Check out this {0} about the {1}.";

        // The media type name is lower-cased, so a Video type yields "Check out this video about
        // the ...".
        // On the catalog select screen no product is shown, so the tile's own title is used.
        EntityObject3D shownEntity = FormViewer3D.Instance.ShownEntity;
        string subject = string.Format(message, _data.Media.Type.ToString().ToLower(), shownEntity != null ? shownEntity.Title : _data.GetTitle());
        var extension = System.IO.Path.GetExtension(localFilePath);
        // The attachment takes the media's display name plus the local file's extension, for
        // example "Brochure" and ".pdf" give "Brochure.pdf".
        var fileName = _data.Media.Name + extension;
        ShareHelper.EmailFile(subject, localFilePath, fileName);
    }
	}
