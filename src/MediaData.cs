/*
 * Base for media items built from JSON. After deserialization it picks a format from Formats
 * according to Type and stops if none matches. Otherwise it sets the extension and, on a later
 * frame, lets the subclass choose its download manager and then starts caching. Caching builds a
 * byte download task and passes it to HandleCacheRequest, which subclasses may replace. By default
 * that method checks IsCached and either reports a missing cache or asks the subclass's ForceCache
 * to download. Results go to the download manager, and the shown flag is set through OnShown and
 * OnHidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using P31RestKit;
using System.Collections;
using JetBrains.Annotations;

public abstract class MediaData
{
	public enum eType
	{
		Unknown,
		Image,
		Document,
		Model,
		Video
	}

	[UsedImplicitly]
	public eType Type;

	[UsedImplicitly]
	public long Id;

	[UsedImplicitly]
	public string Url;

	[UsedImplicitly]
	public string Name;

	[UsedImplicitly]
	public string Filename;

	[UsedImplicitly]
	public HashSet<Format> Formats = new HashSet<Format>();

	[NonSerialized]
	protected string _extension;

	[NonSerialized]
	protected DownloadManager _downloadManager;

	[NonSerialized]
	protected bool _isShown;

	[NonSerialized]
	protected Action<MediaData> _onReloadedCallback;

	[NonSerialized] 
	protected Format _format;

	[NonSerialized]
	protected bool _keepUnloadedUnlessShown;

	public string Extension
	{
		get { return _extension; }
	}

	public bool IsShown
	{
		get{ return _isShown; }
	}

	/// <summary>
	/// Returns 1 when no format was chosen; otherwise it returns the chosen format's binary
	/// version, which goes with downloads and cache checks.
	/// </summary>
	public int Version
	{
		get
		{
			if(_format == null)
			{
				return 1;
			}
			return _format.BinaryVersion;
		}
	}

	/// <summary>
	/// Reads the chosen format directly, so it is only meaningful when DoesMediaDataExist is true.
	/// </summary>
	public int FileSize
	{
		get
		{
			return _format.FileSize;
		}
	}

	/// <summary>
	/// Write-only here; subclasses read the field to decide whether a loaded texture is released
	/// when hidden.
	/// </summary>
	public bool KeepUnloadedUnlessShown
	{
		set{ _keepUnloadedUnlessShown = value; }
	}

	/// <summary>
	/// Cache entries are named by Id; for example, Id 42 gives "42".
	/// </summary>
	protected string CacheName
	{
		get
		{
			return Id.ToString();
		}
	}

	[OnDeserialized]
	protected void OnDeserialized(StreamingContext context)
	{
        // The format has to be chosen first, because the existence check, the extension and
        // Version all read it.
        SetupFormat();
        if(!DoesMediaDataExist())
        {
            // Media with no matching format never gets an extension and never starts caching.
            return;
        }
		_extension = _format.DotExtension;
		// Hands the rest to a coroutine so the subclass hook and caching run on a later frame
		// rather than inside the deserializer.
		StaticCoroutine.Instance.StartCoroutine(IEOnDeserialized());
	}

	private IEnumerator IEOnDeserialized()
	{
		yield return null;
		// Subclasses assign _downloadManager here, and Cache relies on it, so this call must come
		// first.
		OnBaseDeserialized();
		AfterDeserialized();
	}

	protected abstract void OnBaseDeserialized();
	public abstract bool IsCached();
	public bool DoesMediaDataExist()
	{
		return _format != null;
	}

	public virtual void Display()
    {
    }

    public virtual void GetLocalFilePath(Action<string> onFinishedCallback)
    {
        // Base media has no local file and reports null at once.
        onFinishedCallback.Invoke(null);
    }

	/// <summary>
	/// Only one listener is kept; each call replaces the previous one.
	/// </summary>
	public void AddListenerOnReloaded(Action<MediaData> onReloadedCallback)
	{
		_onReloadedCallback = onReloadedCallback;
	}

	public void SetIsShown(bool isShown)
	{
		if(isShown)
		{
			OnShown();
		}
		else
		{
			OnHidden();
		}
	}

	public virtual void OnShown()
	{
		_isShown = true;
	}

	public virtual void OnHidden()
	{
		_isShown = false;
	}

	public virtual ImageMedia GetDefaultThumbnail()
	{
		return null;
	}
	
	protected void AfterDeserialized()
	{
		Cache();
	}

    /// <summary>
    /// Reports the id, the url and the format's file size, so both a manager and a format must be
    /// set.
    /// </summary>
    protected void SignalDownloadStarted()
    {
        _downloadManager.OnDownloadStarted(Id, Url, _format.FileSize);
    }

	protected void Cache()
	{
		// Media without a Url is never cached.
		if(!string.IsNullOrEmpty(Url))
		{
			// The request carries the session parameters as headers, along with the version and
			// extension.
			DownloadTaskArgs downloadArgs = new DownloadTaskArgs(Id, this.Url, _extension, CacheName){ Headers = ServerAPI.Instance.GetSessionParameters(), 
				Version = Version, Extension = _extension };
			// OnCachingFinished receives the downloaded bytes and turns them into a success or
			// failure report.
			DownloadBytesTask task = new DownloadBytesTask(OnCachingFinished, downloadArgs);
			HandleCacheRequest(task);
		}
	}

	protected virtual void HandleCacheRequest(DownloadBytesTask task)
	{
		// There needs to be a download manager set for caching to happen
		if(_downloadManager == null)
		{
			return;
		}

        // Media that is already cached needs no action and reports nothing to the manager.
        if(!IsCached())
        {
            if(_downloadManager.UseCacheOnly)
            {
                // In cache-only mode a miss is reported as an error instead of being downloaded.
                OnNoCacheExists();
            }
            else
            {
                SignalDownloadStarted();
                ForceCache(task);
            }
		}
	}

	protected void OnNoCacheExists()
	{
		_downloadManager.OnNoCacheError(Url);
	}

	protected void OnCachingFinished(byte[] bytes, DownloadTaskArgs args)
	{
		// Success needs both a successful task and non-null bytes; a successful task that returns
		// null bytes still counts as a failure.
		if(args.WasSuccessful && bytes != null)
		{
			OnCachingSuccess();
		}
		else
		{
			OnCachingFailed(args.Error);
		}
	}

	protected void OnCachingSuccess()
	{
		_downloadManager.OnDownloadFinished();
	}

	protected void OnCachingFailed(HttpError error)
	{
		// The error argument is not passed on; only the Url is reported.
		_downloadManager.OnDownloadFailed(Url);
	}	

	protected abstract void ForceCache(DownloadBytesTask task);

    /// <summary>
    /// Documents map to PDF, images and models to the Android asset bundle, and videos to the first
    /// video format found; Unknown leaves the format null.
    /// </summary>
    protected void SetupFormat()
    {
        switch(Type)
        {
            case eType.Document:
                _format = FindFormatOfType(Format.eType.PDF);
                break;
            case eType.Image:
                _format = GetAssetBundleFormat();
                break;
            case eType.Model:
                _format = GetAssetBundleFormat();
                break;
            case eType.Video:
                _format = GetVideoFormat();
                break;
        }

        if(_format == null)
        {
            Debug.LogError("Media data for asset does not exist of type: '" + Type + "'");
            _format = null;
        }
    }

    private Format GetVideoFormat()
    {
        Format format;

        // The order of preference is MP4, then MOV, 3GP and OGG, and the first one present wins.
        format = FindFormatOfType(Format.eType.VIDEO_MP4);

        if(format == null)
        {
            format = FindFormatOfType(Format.eType.VIDEO_MOV);
        }

        if(format == null)
        {
            format = FindFormatOfType(Format.eType.VIDEO_3GP);
        }

        if(format == null)
        {
            format = FindFormatOfType(Format.eType.VIDEO_OGG);
        }

        return format;
    }

    private Format GetAssetBundleFormat()
    {
        return FindFormatOfType(Format.eType.ASSET_BUNDLE_ANDROID);
    }

    /// <summary>
    /// Returns the first matching format found while enumerating the set, or null if none matches.
    /// </summary>
    private Format FindFormatOfType(Format.eType type)
    {
        foreach(Format format in Formats)
        {
            if(format.Type == type)
            {
                return format;
            }
        }

        return null;
    }

}
