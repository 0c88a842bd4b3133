/*
 * Follows connectivity through InternetReachabilityVerifier and turns status changes into
 * "OnInternetLost" and "OnInternetGained" events sent through EventManager. Start subscribes
 * NetStatusChanged to the verifier, and returning from a pause puts the verifier back to pending.
 * Airplane mode and the invalid API version are flags set only by callers; ForceInOfflineMode sets
 * both. HasInternetConnection reads the verifier's current status, not the _hasInternetConnection
 * field, which only decides when events fire.
 */
using UnityEngine;

public class InternetManager : MonoBase
{
    private static InternetManager _instance;

    private bool _isInAirplaneMode;
    /// <summary>
    /// Last state that was announced; used to send an event only when the state flips.
    /// </summary>
    private bool _hasInternetConnection;
    /// <summary>
    /// Until the first definite status, either result is announced even if it matches the field's
    /// default.
    /// </summary>
    private bool _isFirstInternetCheckDone;
    private bool _isApiVersionInvalid;

    //--------------------------------------------------
    // METHODS
    //--------------------------------------------------

    #region Methods

    public bool HasInternetConnection
    {
        get
        {
            return InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified;
        }
    }

    public bool IsInternetConnectionPending
    {
        get
        {
            return InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.PendingVerification;
        }
    }

    public bool HasConnectionOrIsPending { get { return HasInternetConnection || IsInternetConnectionPending; } }
    public bool IsInAirplaneMode { get { return _isInAirplaneMode; } }

    public static InternetManager Instance { get { return _instance; } }

    public bool IsApiVersionInvalid { get { return _isApiVersionInvalid; } }

    #endregion

    //-------------------------------------------------------------------------
    // CALLBACKS / EVENT HANDLERS
    //-------------------------------------------------------------------------
    
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        InternetReachabilityVerifier.Instance.statusChangedDelegate += NetStatusChanged;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // true is when the app is being closed, false is when we come back
        if (!pauseStatus && !Helper.IsInsideFirstAwake())
        {
            UpdateInternetConnectionStatus();
        }
    }

    public void ForceInOfflineMode()
    {
        SetInAirplaneMode();
        SetAsInvalidApiVersion();
    }

    public void UpdateInternetConnectionStatus()
    {
        // Makes HasInternetConnection false and HasConnectionOrIsPending true until the verifier's
        // status changes again.
        InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.PendingVerification;
    }

    public void SetAsInvalidApiVersion()
    {
        _isApiVersionInvalid = true;
    }

    public void SetInAirplaneMode()
    {
        _isInAirplaneMode = true;
    }

    public void DisableAirplaneMode()
    {
        _isInAirplaneMode = false;
    }

    private void NetStatusChanged(InternetReachabilityVerifier.Status newStatus)
    {
        string eventName = string.Empty;

        switch (newStatus)
        {
            case InternetReachabilityVerifier.Status.PendingVerification:
                break;
            case InternetReachabilityVerifier.Status.Offline:
            case InternetReachabilityVerifier.Status.Error:
            case InternetReachabilityVerifier.Status.Mismatch:
                // Example: NetVerified then Offline then Offline sends gained, then lost, then
                // nothing, because the second Offline finds _hasInternetConnection already false.
                if (!_isFirstInternetCheckDone || _hasInternetConnection)
                {
                    eventName = "OnInternetLost";
                    _hasInternetConnection = false;
                }
                _isFirstInternetCheckDone = true;
                break;
            case InternetReachabilityVerifier.Status.NetVerified:
                if (!_isFirstInternetCheckDone || !_hasInternetConnection)
                {
                    eventName = "OnInternetGained";
                    _hasInternetConnection = true;
                }
                _isFirstInternetCheckDone = true;
                break;
        }

        // In airplane mode the event is dropped but _hasInternetConnection has already changed, so
        // turning airplane mode off later does not replay the missed event.
        if (!string.IsNullOrEmpty(eventName) && !IsInAirplaneMode)
        {
            EventManager.Instance.SignalEvent(eventName);
        }
    }
}
