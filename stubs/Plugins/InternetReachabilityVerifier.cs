// Stand-in for the InternetReachabilityVerifier plug-in: a singleton that checks the network by
// fetching CheckUrl (once on Start and whenever status is set to PendingVerification) and reports
// each status change through statusChangedDelegate.
using System.Collections;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status
    {
        Offline,
        PendingVerification,
        Error,
        Mismatch,
        NetVerified
    }

    public delegate void StatusChangedDelegate(Status newStatus);

    private static InternetReachabilityVerifier _instance;

    /// <summary>
    /// Answers with a success status when the network is up (the backend stand-in's version page).
    /// </summary>
    public string CheckUrl = "http://localhost:8090/version";

    public event StatusChangedDelegate statusChangedDelegate;

    private Status _status = Status.PendingVerification;
    private bool _isChecking;

    public static InternetReachabilityVerifier Instance { get { return _instance; } }

    /// <summary>
    /// Setting PendingVerification starts a new check; every change is reported.
    /// </summary>
    public Status status
    {
        get { return _status; }
        set
        {
            SetStatus(value);
            if (value == Status.PendingVerification && !_isChecking)
            {
                StartCoroutine(Check());
            }
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        status = Status.PendingVerification;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private IEnumerator Check()
    {
        _isChecking = true;
        WWW www = new WWW(CheckUrl);
        while (!www.isDone)
        {
            yield return null;
        }
        Status result = string.IsNullOrEmpty(www.error) ? Status.NetVerified : Status.Offline;
        www.Dispose();
        _isChecking = false;
        SetStatus(result);
    }

    private void SetStatus(Status newStatus)
    {
        if (newStatus == _status)
        {
            return;
        }
        _status = newStatus;
        if (statusChangedDelegate != null)
        {
            statusChangedDelegate(newStatus);
        }
    }
}
