/*
 * Drives the load screen percentage from a set of DownloadManagers, then runs a completion
 * callback. BeginLoadingSequence resets, tells each manager a download group started, shows 0% and
 * holds five frames before the first completion check. Progress events are merged into one update
 * per frame; each update sums bytes across partitions, only raises the shown percentage, and
 * schedules a completion check two frames later. Once every manager reports finished, the screen
 * shows 100%, holds five frames, resets and runs the callback. The state moves None,
 * HoldingOnZero, then Downloading and WaitingToCheckCompletion in turn, then HoldingOn100, then
 * None.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadScreenManager : MonoBase
{
    //--------------------------------------------------
    // FIELDS
    //--------------------------------------------------

    private const int _numberOfFramesToShow0 = 5;
    /// <summary>
    /// Frames to wait between an update and the completion check it schedules.
    /// </summary>
    private const int _numberOfFramesToWaitAfterCall = 2;
    private const int _numberOfFramesToShow100 = 5;
    
    private static LoadScreenManager _instance;

    private FormLoadScreen _formLoadScreen;
    private List<LoadScreenPartition> _partitions = new List<LoadScreenPartition>();
    // Represents the function to call after download is finished
    private ActionRequestBase _onComplete;
    /// <summary>
    /// Last shown value, so the bar never moves backwards.
    /// </summary>
    private float _previousPercentComplete;

    // False while not waiting to update
    // True if waiting for next frame to update, 
    // prevents spam for when multiple download events are signalled consecutively
    private bool _updateNextFrame;
    /// <summary>
    /// Guards against overlapping checks and ignores updates during the 0% and 100% holds.
    /// </summary>
    private eLoadState _state = eLoadState.None;

    public static LoadScreenManager Instance { get { return _instance; } }

    public bool IsLoadingInProgress { get { return _state != eLoadState.None; } }

    public List<LoadScreenPartition> Partitions { get { return _partitions; } }

    //--------------------------------------------------
    // METHODS
    //--------------------------------------------------
    
    private void Awake()
    {
        _instance = this;
        EventManager.Instance.RegisterForEvents(this);
    }

    private void Start()
    {
        _formLoadScreen = FormLoadScreen.Instance;
    }

    public void BeginLoadingSequence(
        ActionRequestBase onComplete,
        DownloadManager.eDownloadType downloadType,
        params LoadScreenPartition[] partitions)
    {
        // A sequence still holding at 100% sees its partition list replaced here, so its callback
        // is not run.
        Reset();

        _onComplete = onComplete;
        // Copies the params array so the list belongs to this sequence alone.
        _partitions = new List<LoadScreenPartition>(partitions);
        
        foreach (LoadScreenPartition partition in partitions)
        {
            // Each manager clears its watchers, failures and counters and stores the download
            // type.
            partition.Manager.OnDownloadGroupStarted(downloadType);
        }

        SetLoadScreenPercent(0f);
        _state = eLoadState.HoldingOnZero;

        StartCoroutine(IERunFirstOnCompleteCheck());
    }

    public void UpdateLoadScreen()
    {
        // Progress is ignored while holding so the 0% and 100% frames stay on screen.
        if (_state == eLoadState.HoldingOnZero || _state == eLoadState.HoldingOn100)
        {
            return;
        }

        int totalBytes = 0;
        int bytesDownloaded = 0;
        
        foreach (LoadScreenPartition partition in _partitions)
        {
            int partitionTotal, partitionDownloaded;
            partition.Manager.GetDownloadProgress(out partitionTotal, out partitionDownloaded);
            totalBytes += partitionTotal;
            bytesDownloaded += partitionDownloaded;
        }

        // Example: 300 of 1200 bytes gives 0.25. With no bytes known, 0/0 is NaN, which fails the
        // comparison below, so the bar keeps its value.
        float percentComplete = bytesDownloaded / (float) totalBytes;

        // A download that starts late raises the total and can lower the ratio; the bar then waits
        // rather than dropping.
        if (percentComplete > _previousPercentComplete)
        {
            SetLoadScreenPercent(percentComplete);
        }

        CheckIfFinished();
    }

    //--------------------------------------------------
    // CALLBACKS / EVENT HANDLERS
    //--------------------------------------------------

    public override void OnDownloadProgress(long id, float progress)
    {
        // Several progress events in one frame start only one coroutine.
        if (!_updateNextFrame)
        {
            _updateNextFrame = true;
            StartCoroutine(IEUpdateNextFrame());
        }
    }

    private IEnumerator IEUpdateNextFrame()
    {
        yield return null;
        UpdateLoadScreen();
        // Cleared after the update, so events that arrive during the waited frame do not start a
        // second one.
        _updateNextFrame = false;
    }

    private IEnumerator IERunFirstOnCompleteCheck()
    {
        // Wait some frames for the downloads to add up
        for (int i = 0;
            i < _numberOfFramesToShow0;
            i++)
        {
            yield return null;
        }

        // Runs in HoldingOnZero, so a sequence whose managers started no requests finishes here,
        // since IsFinishedDownloading returns true at zero requests.
        RunCheckIfFinished();
    }

    private void CheckIfFinished()
    {
        if (_state == eLoadState.Downloading)
        {
            // Changing state first stops later updates from starting another check during the
            // two-frame wait.
            _state = eLoadState.WaitingToCheckCompletion;
            StartCoroutine(IECheckIfFinished());
        }
    }

    private IEnumerator IECheckIfFinished()
    {
        for (int i = 0;
            i < _numberOfFramesToWaitAfterCall;
            i++)
        {
            yield return null;
        }

        RunCheckIfFinished();
    }

    private void RunCheckIfFinished()
    {
        // Drops the check if a reset or a 100% hold happened while it waited.
        if (_state != eLoadState.WaitingToCheckCompletion && _state != eLoadState.HoldingOnZero)
        {
            return;
        }

        bool isFinishedLoading = true;

        foreach (LoadScreenPartition partition in _partitions)
        {
            // One unfinished manager is enough to keep loading.
            if (!partition.Manager.IsFinishedDownloading())
            {
                isFinishedLoading = false;
                break;
            }
        }

        if (isFinishedLoading)
        {
            SetLoadScreenPercent(1);
            _state = eLoadState.HoldingOn100;
            StartCoroutine(IESignalLoadScreenFinished());
        }
        else
        {
            // Back to Downloading so the next progress update schedules another check.
            _state = eLoadState.Downloading;
        }
    }

    private IEnumerator IESignalLoadScreenFinished()
    {
        // The list reference identifies this sequence, since BeginLoadingSequence and Reset both
        // swap in a new list.
        List<LoadScreenPartition> partitions = _partitions;
        for (int i = 0;
            i < _numberOfFramesToShow100;
            i++)
        {
            yield return null;
        }

        // The callback is copied and Reset is run before it, so the callback can safely start a
        // new loading sequence. A sequence begun meanwhile has replaced the partition list, and is
        // left to finish on its own. Without a callback the sequence still ends.
        if (_partitions == partitions)
        {
            ActionRequestBase onComplete = _onComplete;
            Reset();
            if (onComplete != null)
            {
                onComplete.RunAction();
            }
        }
    }

    private void SetLoadScreenPercent(float percentComplete)
    {
        _previousPercentComplete = percentComplete;
        // _formLoadScreen is set in Start, so a sequence begun before Start has run cannot show a
        // percentage.
        _formLoadScreen.SetPercentComplete(percentComplete);
    }

    //--------------------------------------------------
    // PRIVATE / PROTECTED METHODS
    //--------------------------------------------------

    private void Reset()
    {
        _state = eLoadState.None;
        _partitions = new List<LoadScreenPartition>();
        _onComplete = null;
    }

    //--------------------------------------------------
    // INNER CLASS / ENUM / STRUCT / INTERFACE
    //--------------------------------------------------

    private enum eLoadState
    {
        None,
        HoldingOnZero,
        Downloading,
        WaitingToCheckCompletion,
        HoldingOn100
    }
}

/// <summary>
/// Wraps one DownloadManager whose byte counts and finished state feed the load screen.
/// </summary>
public class LoadScreenPartition
{
    public LoadScreenPartition(DownloadManager manager)
    {
        Manager = manager;
    }

    public DownloadManager Manager { get; private set; }
}
