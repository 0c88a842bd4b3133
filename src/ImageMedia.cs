using UnityEngine;
using P31RestKit;
using System;
using JetBrains.Annotations;

/// <summary>
/// Image stored as an asset bundle whose main asset is a Texture2D, loaded through
/// AssetBundleCache.
/// </summary>
public class ImageMedia : MediaData
{
	public Texture2D Texture;

	private Sprite _sprite;

	private Action<Sprite> _onSpriteUpdated;

	private string _localFilePath;

	public ImageMedia() : base()
	{
	}

	/// <summary>
	/// An image serves as its own thumbnail.
	/// </summary>
	public override ImageMedia GetDefaultThumbnail()
	{
		return this;
	}

	public override bool IsCached()
	{
		return AssetBundleCache.Instance.IsCached(Url, _extension, Version);
	}

	/// <summary>
	/// Returns null while no texture is loaded, so callers must handle a missing sprite.
	/// </summary>
	public Sprite GetSprite()
	{
		if(Texture == null)
		{
			return null;
		}

		// If the sprite does not exist (meaning this is the first call to get the sprite)
		// or the sprite's texture is no longer valid, create a new one.
		if(_sprite == null || _sprite.texture != Texture)
		{
			CreateSprite();
		}

		return _sprite;
	}

    /// <summary>
    /// Does nothing when a path was already written, so the callback is never invoked a second
    /// time.
    /// </summary>
    public override void GetLocalFilePath(Action<string> onFinishedCallback)
    {
        if(string.IsNullOrEmpty(_localFilePath))
        {
            if(Texture == null)
            {
                // The texture is reloaded only long enough to write the PNG, then released with
                // OnHidden. A failed reload writes nothing and hands on no path.
                AsyncTask<AssetBundle, DownloadTaskArgs>.OnFinishedCallback onPictureReloaded = (bundle, args) =>
                    {
                        OnTextureReloadedNoUnload(bundle, args);
                        if (Texture != null)
                        {
                            WriteLocalFile();
                        }
                        onFinishedCallback.Invoke(_localFilePath);
                        OnHidden();
                    };
                ReloadTexture(onPictureReloaded);
            }
            else
            {
                WriteLocalFile();
                onFinishedCallback.Invoke(_localFilePath);
            }
        }
    }

    public void SetOnSpriteUpdatedCallback(Action<Sprite> onSpriteUpdated)
    {
        _onSpriteUpdated = onSpriteUpdated;
    }

	public override void OnShown()
	{
		base.OnShown();
		if(string.IsNullOrEmpty(Url))
		{
			return;
		}
		// Loading is asynchronous; the texture appears later through OnTextureReloaded.
		ReloadTexture((OnTextureReloaded));

	}
	/// <summary>
	/// Only media marked KeepUnloadedUnlessShown reload here; others stay loaded after the first
	/// cache request.
	/// </summary>
	private void ReloadTexture(AsyncTask<AssetBundle, DownloadTaskArgs>.OnFinishedCallback onFinishedCallback)
	{
		if(_keepUnloadedUnlessShown)
		{
			if(Texture == null)
			{
				// Async loading of the picture
				DownloadTaskArgs downloadArgs = new DownloadTaskArgs(Id, Url, _extension, CacheName){ Version = Version };
				DownloadAssetBundleTask task = new DownloadAssetBundleTask(onFinishedCallback, downloadArgs);
				AssetBundleCache.Instance.GetFromCacheOrDownload(task);
			}
			// The reference is added even when the texture is already present, so each show pairs
			// with a RemoveReference on hide.
			AssetBundleCache.Instance.AddReference(Url, this);
		}
	}

	/// <summary>
	/// Releases the bundle reference only for on-demand images that currently hold a texture.
	/// </summary>
	public override void OnHidden()
	{
		base.OnHidden();
		if(_keepUnloadedUnlessShown && Texture != null)
		{
			Unload();
		}
	}

	/// <summary>
	/// Pivot at the centre and 100 pixels per unit, for example a 200x100 texture becomes a 2x1
	/// unit sprite.
	/// </summary>
	private void CreateSprite()
	{
		_sprite = Sprite.Create(Texture, new Rect(0, 0, Texture.width, Texture.height),
			new Vector2(0.5f, 0.5f), 100);
	}



	/// <summary>
	/// The base class calls this one frame after deserialization, before the cache request.
	/// </summary>
	protected override void OnBaseDeserialized ()
	{
		_downloadManager = PictureManager.Instance;
	}

	/// <summary>
	/// Chooses between loading, caching without loading, or using an already loaded bundle, based
	/// on the manager's load type.
	/// </summary>
	protected override void HandleCacheRequest(DownloadBytesTask task)
	{
		// A texture already in memory needs no download; callbacks are refreshed instead.
		if(Texture != null)
		{
			SetTexture(Texture);
			return;
		}

		bool isCached;
		bool isLoaded;
        AssetBundleCache.Instance.IsCachedOrLoaded(Url, _extension, Version, out isCached, out isLoaded);

		DownloadTaskArgs downloadArgs = new DownloadTaskArgs(Id, Url, _extension, CacheName){ Version = Version };
		DownloadAssetBundleTask loadTask = new DownloadAssetBundleTask(OnTextureDownloaded, downloadArgs);

		switch(_downloadManager.LoadType)
		{
		case DownloadManager.eDownloadType.Normal:
			{
				// On-demand images download only when shown, or cache without loading when not yet
				// on disk.
				if(_keepUnloadedUnlessShown)
				{
					if(_isShown) // Hint from Document and Video managers about if this needs to be pre-loaded or not
                    {
                        SignalDownloadStarted();
                        AssetBundleCache.Instance.ForceCacheAndLoad(loadTask);
                    }
                    else if(!isCached)
                    {					
                        SignalDownloadStarted();
                        AssetBundleCache.Instance.ForceCacheAndUnload(loadTask);
                    }
                }
                else if(!isLoaded) // This did not specify to get things cached but unloaded, make sure it is loaded
                {
                    SignalDownloadStarted();
                    AssetBundleCache.Instance.ForceCacheAndLoad(loadTask);
                }
                else // Its loaded. Get the bundle, then get the texture from the bundle
                {
                    AssetBundle loadedBundle = AssetBundleCache.Instance.GetFromLoadedBundles(Url);
                    OnTextureDownloaded(loadedBundle, downloadArgs);
                }
                break;
			}
		case DownloadManager.eDownloadType.DownloadOnly:
			{
                if(!isCached)
                {
                    SignalDownloadStarted();
                    AssetBundleCache.Instance.ForceCacheAndLoad(loadTask);
                }
				break;
			}
		// UseCacheOnly never downloads; on-demand images wait until they are shown.
		case DownloadManager.eDownloadType.UseCacheOnly:
			{
                if(!_keepUnloadedUnlessShown && !isLoaded)
                {
                    SignalDownloadStarted();
                    AssetBundleCache.Instance.GetFromCache(loadTask);
                }
                else if(!_keepUnloadedUnlessShown && isLoaded)
                {
                    AssetBundle loadedBundle = AssetBundleCache.Instance.GetFromLoadedBundles(Url);
                    OnTextureDownloaded(loadedBundle, downloadArgs);
                }
				break;
			}
		}


	}

	protected override void ForceCache(DownloadBytesTask task)
	{
		// Will never be called because it does not use the TextCache
	}

	/// <summary>
	/// Completion handler for every bundle load issued by HandleCacheRequest.
	/// </summary>
	private void OnTextureDownloaded(AssetBundle bundle, DownloadTaskArgs args)
	{
		if(bundle == null)
		{
			OnCachingFailed(null);
			return;
		}

		// If the texture was never destined to be shown then unload it
		if(_isShown == false && _keepUnloadedUnlessShown)
		{
			OnCachingSuccess();
			return;
		}

        Texture2D texture = (Texture2D)AssetBundleHelper.GetMainAsset(bundle);
        if(texture == null)
        {
            OnCachingFailed(null);
        }
        else
        {
            AssetBundleCache.Instance.AddReference(Url, this);
            OnCachingSuccess();
        }

        // Runs even on failure, so listeners receive a null sprite.
        SetTexture(texture);
	}


	/// <summary>
	/// Copies pixels into an uncompressed ARGB32 texture because compressed formats cannot be
	/// encoded to PNG. That copy is destroyed once the file is written.
	/// </summary>
	private void WriteLocalFile()
	{
        // If this is a compressed texture we need to create a new regular texture to encode it as a png
        Color[] pixels = Texture.GetPixels();
        Texture2D texture = new Texture2D(Texture.width, Texture.height, TextureFormat.ARGB32, false);
        texture.SetPixels(pixels);

        // Change the extension to something that will be accepted
        string filename = System.IO.Path.GetFileNameWithoutExtension(CacheName) + ".png";
        _localFilePath = TempFileCache.Instance.WriteTempBytesToCache(texture.EncodeToPNG(), filename);
        UnityEngine.Object.Destroy(texture);
	}


	/// <summary>
	/// If hidden again before the load finished, the reference taken in ReloadTexture is released
	/// at once.
	/// </summary>
	private void OnTextureReloaded(AssetBundle bundle, DownloadTaskArgs args)
    {
		if(_isShown)
		{
			SetTextureFromAssetBundle(bundle);
		}
		else
		{
			Texture = null;
			Unload();
		}

		if(_onReloadedCallback != null)
		{
			_onReloadedCallback.Invoke(this);
		}
    }

	private void OnTextureReloadedNoUnload(AssetBundle bundle, DownloadTaskArgs args)
	{
		SetTextureFromAssetBundle(bundle);
	}

	private void SetTextureFromAssetBundle(AssetBundle bundle)
	{
		Texture2D texture = null;
		if(bundle != null)
		{
			texture = (Texture2D)AssetBundleHelper.GetMainAsset(bundle);
		}

		SetTexture(texture);
	}

	/// <summary>
	/// Every texture change notifies the sprite listener, which may receive null.
	/// </summary>
	private void SetTexture(Texture2D texture)
	{
		Texture = texture;
		if(_onSpriteUpdated != null)
		{
			_onSpriteUpdated.Invoke(GetSprite());
		}
	}

	private void Unload() 
	{
		AssetBundleCache.Instance.RemoveReference(Url, this);
	}
}
