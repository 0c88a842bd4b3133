/*
 * Base for per-folder file caches. Each subclass in the document sets _cacheFolderName in Awake
 * and exposes itself as Instance. This class builds cache paths from a URL, filename, extension
 * and version through FileCacheHelper. ForceCache starts downloads: it marks the task to cache,
 * sets its CachePath, lets the subclass add headers, and hands the task to
 * FileCacheHelper.DownloadFile.
 */
using System;
using System.IO;
using UnityEngine;

/*
 * Since we disabled caching this class will no longer do any true caching, we will now just download
 * the files each time and return their byte arrays. This way we don't have to touch code that uses the file cache.
 */
public abstract class FileCache : MonoBase
{
  /// <summary>
  /// This folder is used until a subclass replaces it in Awake, and the trailing slash is part of
  /// the name passed to FileCacheHelper.
  /// </summary>
  protected string _cacheFolderName = "Other/";

  #region initialization
  protected FileCache() { }
  #endregion

  #region Properties

  public bool IsCached(CacheFile cacheFile)
  {
    string cachePath;
    return IsCached(cacheFile, out cachePath);
  }

  public bool IsCached(CacheFile cacheFile, out string cachePath)
  {
    cachePath = FileCacheHelper.GetCachePathForFile(cacheFile.Url, cacheFile.Filename, _cacheFolderName, cacheFile.Extension);
    return FileCacheHelper.DoesFileExistInCache(cachePath, cacheFile.Version);
  }

  public bool CacheIfNotCached(DownloadBytesTask task)
  {
    CacheFile cacheFile = new CacheFile(task.Args.DownloadUrl, task.Args.Filename, task.Args.Extension, task.Args.Version);
    string cachePath;

    bool isCached = IsCached(cacheFile, out cachePath);
    // CachePath is set whether or not a download follows, so callers can read the file path even
    // when this returns true.
    task.Args.CachePath = cachePath;

    if (!isCached)
    {
      ForceCache(task);
    }

    // true means the file was already there and no download started, so this call fires none of
    // the task's callbacks.
    return isCached;
  }

  public void ForceCache(DownloadBytesTask task)
  {
    task.Args.AddToCache = true;
    task.Args.CachePath = FileCacheHelper.GetCachePathForFile(task.Args.DownloadUrl, task.Args.Filename, _cacheFolderName, task.Args.Extension);
    AddDownloadHeaders(task);
    FileCacheHelper.DownloadFile(task);
  }

  public string WriteTempBytesToCache(byte[] bytes, string filename)
  {
    string path = GetFilePathInsideCache(filename);
    // Written with version -1, the same value CacheFile uses when it is given no version.
    FileCacheHelper.WriteBytesToDisk(path, bytes, -1);

    return path;
  }
  #endregion

  #region Helper functions
  protected void DeleteAllFilesInCache()
  {
    FileHelper.DeleteAllFilesInFolder(GetRootFolderPath());
  }

  public string GetFilePathInsideCache(string filename)
  {
    // Splits the name, so "report.pdf" becomes "report" and ".pdf", before building the path.
    string extension = Path.GetExtension(filename);
    filename = Path.GetFileNameWithoutExtension(filename);

    return FileCacheHelper.GetCachePathForFile(filename, _cacheFolderName, extension);
  }

  private string GetRootFolderPath()
  {
    return FileCacheHelper.GetCacheRootPath(_cacheFolderName);
  }
  #endregion

  #region virtual functions
  /// <summary>
  /// Hook that ForceCache calls before the download; the base version adds nothing.
  /// </summary>
  protected virtual void AddDownloadHeaders(DownloadBytesTask task) { }
  #endregion

  #region Internal classes
  public class CacheFile
  {
    public string Url;
    public string Filename;
    public string Extension;
    /// <summary>
    /// Stays -1 unless a constructor is given a version.
    /// </summary>
    public int Version = -1;

    public CacheFile(string url)
    {
      Initialize(url, string.Empty, string.Empty, -1);
    }

    public CacheFile(string url, int version)
    {
      Initialize(url, string.Empty, string.Empty, version);
    }

    public CacheFile(string url, string filename, string extension, int version = -1)
    {
      Initialize(url, filename, extension, version);
    }

    private void Initialize(string url, string filename, string extension, int version)
    {
      Url = url;
      Filename = filename;
      Extension = extension;
      Version = version;
    }
  }
  #endregion
}
