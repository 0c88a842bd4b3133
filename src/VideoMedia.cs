/*
 * Media for videos, cached through VideoCache and managed by VideoManager. Display plays the video
 * locally, and the local path comes from a cache lookup made at once.
 */
using UnityEngine;
using P31RestKit;
using System;

public class VideoMedia : MediaData
{
	public VideoMedia() : base()
    {
    }

    public override void Display()
	{
		base.Display();
		MobileMovie.PlayLocal(this);
	}

    public override void GetLocalFilePath(Action<string> onFinishedCallback)
    {
		// Passes version -1 for this path lookup, whereas IsCached uses the real Version.
		FileCache.CacheFile file = new FileCache.CacheFile(Url, CacheName, _extension, -1);
		string localPath;
		VideoCache.Instance.IsCached(file, out localPath);
		onFinishedCallback.Invoke(localPath);
    }

    public override bool IsCached()
    {
		FileCache.CacheFile file = new FileCache.CacheFile(Url, CacheName, _extension, Version);
		return VideoCache.Instance.IsCached(file);
	}

	protected override void OnBaseDeserialized ()
	{
		_downloadManager = VideoManager.Instance;
	}

    protected override void ForceCache(DownloadBytesTask task)
    {
        VideoCache.Instance.ForceCache(task);
    }
}
