/*
 * Media for PDF documents, cached through PdfCache and managed by DocumentManager. Display looks
 * up the locally cached file and opens it in the native PDF reader, or logs an error when no path
 * comes back.
 */
using UnityEngine;
using P31RestKit;
using System;

public class PDFMedia : MediaData
{	
	public PDFMedia() : base()
	{
	}

	public override void Display()
	{
		base.Display();
		GetLocalFilePath(DisplayFromLocalCache);
	}

	private void DisplayFromLocalCache(string localCachePath)
	{
		if(!string.IsNullOrEmpty(localCachePath))
		{
			BrivaVik.PDFReader.OpenDocLocalNative(localCachePath);
		}
		else
		{
			Debug.LogError("No PDF was cached for '" + Url + "' at local path '" + localCachePath + "'");
		}
	}

	public override void GetLocalFilePath(Action<string> onFinishedCallback)
	{
		string localPath;
		// Passes version -1 for this path lookup, while IsCached passes the real Version.
		FileCache.CacheFile file = new FileCache.CacheFile(Url, CacheName, _extension, -1);
		PdfCache.Instance.IsCached(file, out localPath);
		// The callback runs at once, whether or not the lookup found the file.
		onFinishedCallback.Invoke(localPath);
	}

	public override bool IsCached()
	{
		FileCache.CacheFile file = new FileCache.CacheFile(Url, CacheName, _extension, Version);
		return PdfCache.Instance.IsCached(file);
	}

	protected override void OnBaseDeserialized ()
	{
		_downloadManager = DocumentManager.Instance;
	}

	protected override void ForceCache(DownloadBytesTask task)
    {
        PdfCache.Instance.ForceCache(task);
    }
}
