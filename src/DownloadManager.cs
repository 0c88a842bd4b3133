using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a base class for media and catalog download managers, as well as document management.
/// It is responsible for keeping track of download progress, as well as failed downloads.
/// The load screen uses this info to figure out how many files are left to download.
/// </summary>
public class DownloadManager : MonoBase
{
    //--------------------------------------------------
    // FIELDS
    //--------------------------------------------------

    protected int _finishedRequests;
    /// <summary>
    /// Both counters reset to 0 at the start of each download group and when the catalog is exited.
    /// </summary>
    protected int _numberOfRequestsToWaitFor;

    protected eDownloadType _loadType = eDownloadType.Normal;

    protected Dictionary<long, DownloadWatcher> _downloadWatchers = new Dictionary<long, DownloadWatcher>();

    protected List<string> _failedDownloads = new List<string>();

    protected string _mediaName = "items";

    public List<string> FailedDownloads { get { return _failedDownloads; } }

    public eDownloadType LoadType { get { return _loadType; } }

    public bool UseCacheOnly { get { return _loadType == eDownloadType.UseCacheOnly; } }

    //--------------------------------------------------
    // METHODS
    //--------------------------------------------------

    protected virtual void Awake()
    {
        EventManager.Instance.RegisterForEvents(this);
    }

    /// <summary>
    /// Clears counters, watchers and failures from the previous group before storing the new load
    /// type.
    /// </summary>
    public void OnDownloadGroupStarted(eDownloadType loadType)
    {
        ResetDownloadVariables();
        _loadType = loadType;
    }

    /// <summary>
    /// Runs when the API tells us that it could not cache a new
    /// piece of media because the library is full. This will cause
    /// the app to proceed to load without this media.
    /// </summary>
    public void OnNoCacheError(string url)
    {
        AddFailedDownload(url);
    }

    /// <summary>
    /// Signalled from media behaviours when they call the API which then
    /// puts the AssetBundle object in a queue.
    /// </summary>
    public void OnDownloadStarted(long id, string url, int totalNumberOfBytes)
    {
        // A repeated id keeps its first watcher, but the count of requests to wait for still goes
        // up.
        if (!_downloadWatchers.ContainsKey(id))
        {
            _downloadWatchers.Add(id, new DownloadWatcher(url, totalNumberOfBytes));
        }

        // Every start must be matched by a finish or a failure, or IsFinishedDownloading never
        // returns true.
        _numberOfRequestsToWaitFor++;
    }

    /// <summary>
    /// Runs when the rest API returns media successfully.
    /// </summary>
    public void OnDownloadFinished()
    {
        _finishedRequests++;
    }

    public void OnDownloadFailed(string url)
    {
        // A failure also counts as finished, so a failed request does not hold up the load screen.
        AddFailedDownload(url);
        OnDownloadFinished();
    }

    /// <summary>
    /// Sums over all watchers; with none, both outputs are 0.
    /// </summary>
    public void GetDownloadProgress(out int totalBytes, out int bytesDownloaded)
    {
        totalBytes = 0;
        bytesDownloaded = 0;

        foreach (DownloadWatcher watcher in _downloadWatchers.Values)
        {
            bytesDownloaded += watcher.BytesDownloaded;
            totalBytes += watcher.TotalNumberOfBytes;
        }
    }

    public bool IsFinishedDownloading()
    {
        // With no requests started, the group counts as finished right away.
        if (_numberOfRequestsToWaitFor == 0)
        {
            return true;
        }
        // Uses >= so that extra finish calls cannot leave it stuck waiting.
        return _finishedRequests >= _numberOfRequestsToWaitFor;
    }

    public string GetErrorMessage()
    {
        // An empty string means nothing failed.
        string errorMessage = string.Empty;

        if (_failedDownloads.Count > 0)
        {
            errorMessage = "Failed to download " + _failedDownloads.Count + " " + _mediaName;
        }

        return errorMessage;
    }

    //--------------------------------------------------
    // CALLBACKS / EVENT HANDLERS
    //--------------------------------------------------

    public override void OnDownloadProgress(long id, float progress)
    {
        // Progress for ids that were never started is ignored.
        if (_downloadWatchers.ContainsKey(id))
        {
            _downloadWatchers[id].UpdateProgress(progress);
        }
    }

    public override void OnExitCatalog()
    {
        ResetDownloadVariables();
    }

    //--------------------------------------------------
    // PRIVATE / PROTECTED METHODS
    //--------------------------------------------------

    private void AddFailedDownload(string url)
    {
        _failedDownloads.Add(url);
    }

    protected void ResetDownloadVariables()
    {
        // New collections are created rather than cleared, so lists handed out earlier through
        // FailedDownloads keep their old contents.
        _downloadWatchers = new Dictionary<long, DownloadWatcher>();
        _failedDownloads = new List<string>();
        _finishedRequests = 0;
        _numberOfRequestsToWaitFor = 0;
        _loadType = eDownloadType.Normal;
    }

    //--------------------------------------------------
    // INNER CLASS / ENUM / STRUCT / INTERFACE
    //--------------------------------------------------
    
    public enum eDownloadType
    {
        Normal,
        DownloadOnly,
        UseCacheOnly
    }
}

/// <summary>
/// Turns a 0 to 1 progress fraction into a byte count for one download.
/// </summary>
public class DownloadWatcher
{
    private string _url;
    private int _totalNumberOfBytes;
    private float _progress;
    private int _bytesDownloaded;

    public DownloadWatcher(string url, int totalNumberOfBytes)
    {
        _url = url;
        _totalNumberOfBytes = totalNumberOfBytes;
    }

    public string Url { get { return _url; } }

    public int TotalNumberOfBytes { get { return _totalNumberOfBytes; } }

    public int BytesDownloaded { get { return _bytesDownloaded; } }

    public void UpdateProgress(float progress)
    {
        _progress = progress;
        CalculateBytesDownloaded();
    }

    private void CalculateBytesDownloaded()
    {
        // Rounds up, e.g. progress 0.5 of 1001 bytes gives 501.
        _bytesDownloaded = Mathf.CeilToInt(_progress * TotalNumberOfBytes);
    }
}
