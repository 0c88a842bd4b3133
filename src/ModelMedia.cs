/*
 * Media for 3D models stored as asset bundles, with ModelManager as the download manager. Caching
 * does not use the base byte-download path. It checks the asset bundle cache by url, extension and
 * version, downloads and loads the bundle on a miss, and in cache-only mode reports a no-cache
 * error instead. The download callback then reports finished or failed to the manager.
 */
using UnityEngine;
using P31RestKit;
using System;

public class ModelMedia : MediaData
{
	public ModelMedia() : base()
	{
	}

	/// <summary>
	/// Returns true, so the base caching path would never download; HandleCacheRequest checks the
	/// bundle cache itself instead.
	/// </summary>
	public override bool IsCached()
	{
        return true;
	}

	protected override void OnBaseDeserialized()
	{
		_downloadManager = ModelManager.Instance;
	}

	protected override void HandleCacheRequest(DownloadBytesTask task)
	{
		if(string.IsNullOrEmpty(Url))
		{
			Debug.LogError("Empty url for model '" + Name + "'");
			return;
		}

		bool isCached = AssetBundleCache.Instance.IsCached(Url, Extension, Version);

		switch(_downloadManager.LoadType)
		{
		case DownloadManager.eDownloadType.Normal:
			{
                // Normal and download-only modes behave the same here: they download only on a
                // cache miss.
                if(!isCached)
                {
                    DownloadModel();
                }
				break;
			}
		case DownloadManager.eDownloadType.DownloadOnly:
			{
                if(!isCached)
                {
                    DownloadModel();
                }
				break;
			}		
		case DownloadManager.eDownloadType.UseCacheOnly:
			{
                if(!isCached)
                {
                    _downloadManager.OnNoCacheError(Url);
                }
				break;
			}
		}
	}

    private void DownloadModel()
    {
        SignalDownloadStarted();
        // The bundle's file name comes from Filename here, rather than from the Id-based
        // CacheName.
        DownloadTaskArgs downloadArgs = new DownloadTaskArgs(Id, Url, Extension, Filename){ Version = Version };
        DownloadAssetBundleTask task = new DownloadAssetBundleTask(OnModelDownloaded, downloadArgs);
        AssetBundleCache.Instance.ForceCacheAndLoad(task);
    }

	private void OnModelDownloaded(AssetBundle bundle, DownloadTaskArgs args)
	{
		// Only download-only mode inspects the bundle's main asset. A null model raises a catalog
		// download error event and returns before the manager is told anything.
		if(bundle != null && _downloadManager.LoadType == DownloadManager.eDownloadType.DownloadOnly)
		{
			GameObject model = (GameObject)AssetBundleHelper.GetMainAsset(bundle);

			// Make sure this is the correct model. If not, fire an error.
			if(model == null)
			{
				Debug.LogError("Failed to download model at url '" + args.DownloadUrl + "'");

				string errorMessage = "Model downloaded that was null";
				HttpError error = new HttpError(errorMessage, errorMessage);
				error.ErrorCode = 1;
				EventManager.Instance.SignalEvent("OnCatalogDownloadError", error);
				return;
			}
		}

		if(args.WasSuccessful)
		{
			_downloadManager.OnDownloadFinished();
		}
		else
		{
			// A failure is reported with the args key rather than with the media Url.
			_downloadManager.OnDownloadFailed(args.Key);
		}
	}	

	protected override void ForceCache(DownloadBytesTask task)
	{
		// Will never get called as it is handled down in the HandleCacheRequest
	}
}
