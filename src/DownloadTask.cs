/*
 * Describes a single download. DownloadTaskArgs carries the URL, cache key, headers, URL
 * parameters, retry and timeout settings and the result status, and each DownloadTask subclass
 * fixes the type of the returned data. DownloadTask's helpers fill in headers and parameters
 * before the download and record an HTTP error after it. OnError logs that error before running
 * the failure callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DownloadTaskArgs : TaskArgs
{
  public long Id;
  public string DownloadUrl;
  public string Key;
  public string Filename;
  public string Extension;
  public string CachePath;
  public int NumberOfRetrys;
  public WWW WWW;
  public bool UseTimeout = false;
  public CoroutineExtend TimeoutRoutine;
  public HttpError Error;

  public Dictionary<string, string> UrlParameters = new Dictionary<string, string>();
  public Dictionary<string, string> Headers = new Dictionary<string, string>();

  public int Version = 1;
  public bool AddToCache = true;
  public int TotalNumberOfRetrys = 3;
  public float TimeoutSeconds = 120.0f;
  public bool LogErrors = true;

  public DownloadTaskArgs(long id, string downloadUrl, string extension, string filename)
  {
    Id = id;
    DownloadUrl = downloadUrl;
    Extension = extension;
    // Key starts out equal to the URL. AssetBundleCache resets it before appending the extension
    // to DownloadUrl.
    Key = downloadUrl;
    Filename = filename;
  }

  public DownloadTaskArgs ShallowCopy()
  {
    // MemberwiseClone copies references, so the copy shares the Headers, UrlParameters, WWW, Error
    // and TimeoutRoutine objects with the original.
    return (DownloadTaskArgs)this.MemberwiseClone();
  }
}

public class DownloadTask<T1> : AsyncTask<T1, DownloadTaskArgs>
{
  protected DownloadTask(OnFinishedCallback callback, DownloadTaskArgs args) : base(callback, args)
  {
  }

  public void GenerateError(WWW www)
  {
    // The WWW's error text fills both message arguments.
    Args.Error = new HttpError(www.error, www.error, www.responseHeaders);
  }
  
  public override void OnError()
  {
    // Logs only when logging is on and an error was recorded; the failure callback runs either
    // way.
    if (Args.LogErrors && Args.Error != null)
      Debug.LogError(Args.Error.ServerErrorMessage);

    base.OnError();
  }



  public void AddHeaders(Dictionary<string, string> newHeaders)
  {
    foreach (KeyValuePair<string, string> pair in newHeaders)
    {
      AddHeader(pair.Key, pair.Value);
    }
  }

  public void AddHeader(string key, string value)
  {
    // Overwrites any earlier value for the same key.
    Args.Headers[key] = value;
  }

  public void AddUrlParameters(Dictionary<string, string> parameters)
  {
    foreach (KeyValuePair<string, string> pair in parameters)
    {
      AddUrlParameter(pair.Key, pair.Value);
    }
  }

  private void AddUrlParameter(string key, string value)
  {
    Args.UrlParameters[key] = value;
  }

  public void IgnoreVersionNumber()
  {
    // Sets Version to -1, the same value CacheFile uses when it is given no version.
    Args.Version = -1;
  }
}

public class DownloadBytesTask : DownloadTask<byte[]>
{
  public DownloadBytesTask(OnFinishedCallback callback, DownloadTaskArgs args) : base(callback, args)
  {
  }
}

public class DownloadVideoTask : DownloadTask<byte[]>
{
  public DownloadVideoTask(OnFinishedCallback callback, DownloadTaskArgs args) : base(callback, args)
  {
  }
}


public class DownloadTextureTask : DownloadTask<Texture2D>
{
  public DownloadTextureTask(OnFinishedCallback callback, DownloadTaskArgs args) : base(callback, args)
  { }
}


public class DownloadAssetBundleTask : DownloadTask<AssetBundle>
{
  public DownloadAssetBundleTask(OnFinishedCallback callback, DownloadTaskArgs args) : base(callback, args)
  { }
}
