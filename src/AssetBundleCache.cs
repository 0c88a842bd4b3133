/*
 * Keeps one loaded AssetBundle per URL in memory and merges simultaneous requests for the same
 * bundle into a single download. ForceCache queues each caller's DownloadAssetBundleTask under a
 * PendingAssetBundleRequest keyed by the URL with its extension, and starts one download that uses
 * a copy of the args. OnAssetBundleDownloaded then fires every queued task's callback. A bundle is
 * stored in _loadedBundles under the raw URL when any waiting task asked to add it to the cache,
 * and is otherwise unloaded right after the callbacks. Reference sets, the keep set and the
 * exit-catalog and logout handlers decide when loaded bundles are unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleCache : MonoBase
{
  /// <summary>
  /// Set in Awake, so the last instance to wake is the one that Instance returns.
  /// </summary>
  private static AssetBundleCache _instance;

  //url - bundle
  private Dictionary<string, AssetBundleReference> _loadedBundles = new Dictionary<string, AssetBundleReference>();

  //url - request
  private Dictionary<string, PendingAssetBundleRequest> _requests = new Dictionary<string, PendingAssetBundleRequest>();
  /// <summary>
  /// Gets an entry next to _requests when a download starts, and loses it in
  /// OnAssetBundleDownloaded when that download finishes.
  /// </summary>
  private Dictionary<string, DownloadAssetBundleTask> _pendingDownloads = new Dictionary<string, DownloadAssetBundleTask>();

  //list to ignore when unloading all bundles
  private HashSet<string> _bundlesNotToUnload = new HashSet<string>();

  public static AssetBundleCache Instance
  {
    get { return _instance; }
  }

  private void Awake()
  {
    _instance = this;
    // Registers this instance with EventManager, whose events are handled by the overrides in the
    // EventManager region below.
    EventManager.Instance.RegisterForEvents(this);
  }

  /// <summary>
  /// isLoaded is checked only when the bundle is in Unity's cache, so a bundle that is loaded but
  /// not cached reports false for both.
  /// </summary>
  public void IsCachedOrLoaded(string url, string extension, int version, out bool isCached, out bool isLoaded)
  {
    isCached = IsCached(url, extension, version);
    isLoaded = false;
    if (isCached)
      isLoaded = _loadedBundles.ContainsKey(url);
  }

  public bool IsCached(string url, string extension, int version)
  {
    if (string.IsNullOrEmpty(url))
      return false;

    // Appends the extension, so "models/chair" with ".bundle" becomes "models/chair.bundle", then
    // adds the session parameters before asking Unity's cache about that version.
    url = SetupUrlForAssetBundles(url, extension);

    Dictionary<string, string> sessionParameters = ServerAPI.Instance.GetSessionParameters();
    url = WWWHelper.AddUrlParameters(url, sessionParameters);
    return Caching.IsVersionCached(url, version);
  }

  public bool IsLoaded(string url, string extension, int version)
  {
    // _loadedBundles is keyed by the URL without extension, and that is still the url here,
    // because IsCached only changes its own copy of the string.
    if (IsCached(url, extension, version))
      return _loadedBundles.ContainsKey(url);

    return false;
  }

  public void GetFromCacheOrDownload(DownloadAssetBundleTask task)
  {
    // The loaded-bundle lookup uses the raw URL as its key.
    task.Args.Key = task.Args.DownloadUrl;

		//If we have already downloaded and loaded this, return it
		AssetBundle bundle = GetFromLoadedBundles(task.Args.Key);
		if (bundle == null)
		{
			// Not loaded yet, so this always goes through a download and keeps the bundle loaded
			// afterwards.
			ForceCacheAndLoad(task);
		}
		else
		{
			task.ReturnData = bundle;
			// Completes synchronously, before this method returns.
			task.OnSuccess();
		}
  }

  /// <summary>
  /// Starts or joins a download without asking to keep the bundle. The bundle is still kept if
  /// another task waiting on the same URL wants it loaded.
  /// </summary>
  public void ForceCacheAndUnload(DownloadAssetBundleTask task)
  {
    task.Args.AddToCache = false;
    ForceCache(task);
  }

  public void ForceCacheAndLoad(DownloadAssetBundleTask task)
  {
    task.Args.AddToCache = true;
    ForceCache(task);
  }

  //ForceCache => Downloads then Caches if we don't already have it loaded
  public void ForceCache(DownloadAssetBundleTask task)
  {
    // Key is taken before the extension is appended, so the loaded bundle is stored under the raw
    // URL while _requests uses the URL with its extension.
    task.Args.Key = task.Args.DownloadUrl;

    //setup url
    task.Args.DownloadUrl = SetupUrlForAssetBundles(task.Args.DownloadUrl, task.Args.Extension);

    //Apply Headers and params
    Dictionary<string, string> sessionParameters = ServerAPI.Instance.GetSessionParameters();
    // Headers are added to the caller's args before the shallow copy below, so the download task's
    // args share this same Headers dictionary.
    task.AddHeaders(sessionParameters);

		PendingAssetBundleRequest request;
    // Only the first task for a URL starts a download. Later tasks that arrive while it is pending
    // just join the request's list and get the same result.
    if(!_requests.TryGetValue(task.Args.DownloadUrl, out request))
    {
			request = new PendingAssetBundleRequest();
			_requests.Add(task.Args.DownloadUrl, request);

			// The download gets its own args object, so the result fields it writes don't land on
			// the first caller's args. OnAssetBundleDownloaded copies those results to each task
			// instead.
			DownloadTaskArgs args = task.Args.ShallowCopy();
			DownloadAssetBundleTask downloadTask = new DownloadAssetBundleTask(OnAssetBundleDownloaded, args);
      _pendingDownloads.Add(args.DownloadUrl, downloadTask);

      Downloader.DownloadAssetBundle(downloadTask);
		}

    request.AddTask(task);
  }

  //GetFromCache => will cache and load if needed
  public void GetFromCache(DownloadAssetBundleTask task)
  {
    // Looks up by DownloadUrl rather than Key, so callers pass the raw URL without extension here.
    AssetBundle bundle = GetFromLoadedBundles(task.Args.DownloadUrl);
    if(bundle == null)
    {
      // Only bundles already in Unity's cache are fetched. Otherwise the task fails at once with
      // null data and no download starts.
      if (IsCached(task.Args.DownloadUrl, task.Args.Extension, task.Args.Version))
      {
        ForceCacheAndLoad(task);
      }
      else
      {
        task.ReturnData = null;
        task.OnError();
      }
    }
    else
    {
      task.ReturnData = bundle;
      task.OnSuccess();
    }
  }

  /// <summary>
  /// Returns null for null or empty keys and for keys with no loaded bundle.
  /// </summary>
  public AssetBundle GetFromLoadedBundles(string key)
  {
    if (string.IsNullOrEmpty(key))
      return null;

    AssetBundleReference bundle;
    if (_loadedBundles.TryGetValue(key, out bundle))
      return bundle.Bundle;

    return null;
  }

  /// <summary>
  /// Unloads every bundle, including ones marked not to unload, then replaces both collections, so
  /// the keep list is emptied too.
  /// </summary>
  public void UnloadAllBundles()
  {
    foreach (KeyValuePair<string, AssetBundleReference> pair in _loadedBundles)
    {
      pair.Value.ForceUnload();
    }

    _loadedBundles = new Dictionary<string, AssetBundleReference>();
    _bundlesNotToUnload = new HashSet<string>();
  }

  /// <summary>
  /// Builds a new dictionary of kept bundles rather than removing entries during the loop. The keep
  /// set itself is left unchanged.
  /// </summary>
  public void UnloadExtraBundles()
  {
    Dictionary<string, AssetBundleReference> keptBundles = new Dictionary<string, AssetBundleReference>();

    foreach (KeyValuePair<string, AssetBundleReference> pair in _loadedBundles)
    {
      if (_bundlesNotToUnload.Contains(pair.Key))
      {
        keptBundles.Add(pair.Key, pair.Value);
      }
      else
      {
        pair.Value.ForceUnload();
      }
    }

    _loadedBundles = keptBundles;
  }

  /// <summary>
  /// The url must be a loaded-bundle key, meaning the URL without extension. It protects the bundle
  /// from UnloadExtraBundles but not from UnloadAllBundles.
  /// </summary>
  public void SetBundleToNotUnload(string url)
  {
    _bundlesNotToUnload.Add(url);
  }

  /// <summary>
  /// Does nothing when the URL has no loaded bundle. References are held in a set, so adding an
  /// equal object again counts only once.
  /// </summary>
  public void AddReference(string url, object obj)
  {
    AssetBundleReference bundle;
    if (_loadedBundles.TryGetValue(url, out bundle))
      bundle.AddReference(obj);
  }

  public void RemoveReference(string url, object obj)
  {
    AssetBundleReference bundle;
    if (_loadedBundles.TryGetValue(url, out bundle))
    {
      bundle.RemoveReference(obj);
      // The coroutine waits a frame before checking, so a reference added later in the same frame
      // keeps the bundle loaded.
      StaticCoroutine.Instance.StartCoroutine(UnloadBundleIfNoReferences(url, bundle));
    }
  }

  #region EventManager functions

  /// <summary>
  /// Leaving a catalog keeps only the bundles marked by SetBundleToNotUnload.
  /// </summary>
  public override void OnExitCatalog()
  {
    UnloadExtraBundles();
  }

  public override void OnLogout()
  {
    UnloadAllBundles();
  }

  #endregion

  #region Private Methods

  /// <summary>
  /// Decides whether to keep the bundle before the pending entries are cleared; one waiting task
  /// with AddToCache set is enough. If no request is found, request stays null and no callbacks
  /// fire.
  /// </summary>
  private void OnAssetBundleDownloaded(AssetBundle bundle, DownloadTaskArgs args)
  {
    //should we keep this bundle loaded
    bool keepBundleLoaded = false;

    PendingAssetBundleRequest request;
    if (_requests.TryGetValue(args.DownloadUrl, out request))
    {
      foreach(DownloadAssetBundleTask task in request.Tasks)
      {
        if(task.Args.AddToCache)
        {
          keepBundleLoaded = true;
          break;
        }
      }
    }

    // The request is removed before the callbacks, so a request for the same URL made inside a
    // callback starts a new download and is called back.
    _requests.Remove(args.DownloadUrl);
    _pendingDownloads.Remove(args.DownloadUrl);

    // A failed or null result is never stored, even when some task wanted it kept.
    if(keepBundleLoaded && args.WasSuccessful && bundle != null)
      AddLoadedBundle(bundle, args);

    if (request != null)
    {
      foreach (DownloadAssetBundleTask task in request.Tasks)
      {
        // Each task gets the shared download's outcome copied into its own args. FireCallback is
        // used instead of OnSuccess or OnError so the copied flag isn't overwritten.
        task.Args.Error = args.Error;
        task.Args.WasSuccessful = args.WasSuccessful;
        task.ReturnData = bundle;
        task.FireCallback();
      }
    }

    // Unloading happens only after the callbacks have run, so tasks that didn't ask to cache can
    // use the bundle only inside their callback.
    if(!keepBundleLoaded && bundle != null)
      bundle.Unload(true);
  }

  private void AddLoadedBundle(AssetBundle bundle, DownloadTaskArgs args)
  {
    // Indexer assignment overwrites an existing entry for the key instead of throwing as Add
    // would.
    _loadedBundles[args.Key] = new AssetBundleReference(bundle);
  }

  /// <summary>
  /// A null or empty URL becomes an empty string. Otherwise the extension is appended exactly as
  /// given, with no separator added.
  /// </summary>
  private string SetupUrlForAssetBundles(string downloadUrl, string extension)
  {
    if (string.IsNullOrEmpty(downloadUrl))
      return string.Empty;

    //add extension
    downloadUrl += extension;

    return downloadUrl;
  }

  private IEnumerator UnloadBundleIfNoReferences(string url, AssetBundleReference bundle)
  {
    // Waits one frame before checking the references.
    yield return null;

    if (bundle.UnloadIfNoReferences())
      _loadedBundles.Remove(url);
  }

  #endregion
}

/// <summary>
/// The tasks waiting on one in-flight download, in the order they asked.
/// </summary>
public class PendingAssetBundleRequest
{
  public List<DownloadAssetBundleTask> Tasks = new List<DownloadAssetBundleTask>();

  public void AddTask(DownloadAssetBundleTask task)
  {
    Tasks.Add(task);
  }
}

/// <summary>
/// Pairs a loaded bundle with the set of objects using it. The bundle is unloaded when that set is
/// found empty at a check.
/// </summary>
public class AssetBundleReference 
{
  public AssetBundle Bundle;
  private HashSet<object> References = new HashSet<object>();

  public AssetBundleReference(AssetBundle bundle)
  {
    this.Bundle = bundle;
  }

  public void AddReference(object obj)
  {
    References.Add(obj);
  }

  public void RemoveReference(object obj)
  {
    References.Remove(obj);
  }

  /// <summary>
  /// Unloads and returns true when no references remain, which tells the caller to drop its
  /// dictionary entry.
  /// </summary>
  public bool UnloadIfNoReferences()
  {
    if (References == null || References.Count == 0)
    {
      ForceUnload();
      return true;
    }

    return false;
  }

  /// <summary>
  /// Unload(true) also destroys the assets loaded from the bundle. The reference set is then reset
  /// to empty.
  /// </summary>
  public void ForceUnload()
  {
    if (Bundle != null)
      Bundle.Unload(true);

    References = new HashSet<object>();
  }
}
