/*
 * Sends the app's HTTP requests and holds the session token. SetupUrls builds the endpoints from
 * the build settings' server URL and version when the component wakes. The API version check, the
 * config URL lookup and the login are coalesced: each caller's callbacks are queued, only the
 * first queued caller sends a request, and the response is fanned out to every queued callback
 * before the queue is cleared. A successful login stores the response's UUID as the token, which
 * CreateHttpRequest then sends as the Authorization header on landing page and catalog requests
 * until OnLogout clears it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ServerAPI : MonoBase
{
    /// <summary>
    /// Config base paths, one per build type; ServerConfigUrl appends the app version and
    /// ServerConfigUrlEnd.
    /// </summary>
    const string ServerConfigUrlDev = "http://dev-static.viewer-service.example/app/";
    const string ServerConfigUrlTest = "https://test-static.viewer-service.example/app/";
    const string ServerConfigUrlStage = "https://stage-static.viewer-service.example/app/";
    const string ServerConfigUrlProd = "https://static.viewer-service.example/app/";

    const string ServerConfigUrlEnd = "/service-config.json";
    const string USER_AGENT_KEY = "User-Agent";

    /// <summary>
    /// Empty until SetupUrls runs from Awake.
    /// </summary>
    string BASE_URL;
    string LANDING_PAGE_URL;
    string CATALOG_URL;
    string LOGIN_URL;
    string VERSION_CHECK_URL;
    string USER_AGENT_VALUE;

    private static ServerAPI _instance;
    public  static ServerAPI Instance
    {
        get
        {
            if (_instance == null)
            {
                // Lookup order is the cached instance, then a ServerAPI already in the scene, then
                // a new GameObject; AddComponent runs Awake on the new active object, so its URLs
                // are set before it is returned.
                _instance = FindObjectOfType<ServerAPI>();

                if (_instance == null)
                {
                    GameObject go = new GameObject("ServerAPI");
                    _instance = go.AddComponent<ServerAPI>();
                }
            }

            return _instance;
        }
    }



    private int _catalogId;
    /// <summary>
    /// Set by OnLoginSuccess and emptied by OnLogout.
    /// </summary>
    private string _sessionToken;

    /// <summary>
    /// A non-empty list means a request of that kind is in flight; each success or error handler
    /// fires the callbacks and then clears its list.
    /// </summary>
    private List<HttpRequestCallback> _loginCallbacks = new List<HttpRequestCallback>();
    private List<HttpRequestCallback> _versionCallbacks = new List<HttpRequestCallback>();
    private List<HttpRequestCallback> _apiUrlCallbacks = new List<HttpRequestCallback>();

    private LoginSessionData _loginData;

    public string ServerConfigUrl
    {
    get
        {
            string serverBasePath;
            // Unknown build types fall back to the test path. For a Stage build with version X,
            // the result is the stage path followed by X and "/service-config.json".
            switch(BuildSettings.Instance.BuildType)
            {
                case BuildSettings.eBuildType.Development:
                    serverBasePath = ServerConfigUrlDev;
                    break;
                case BuildSettings.eBuildType.Test:
                    serverBasePath = ServerConfigUrlTest;
                    break;
                case BuildSettings.eBuildType.Stage:
                    serverBasePath = ServerConfigUrlStage;
                    break;
                case BuildSettings.eBuildType.ProductionWeblink:
                case BuildSettings.eBuildType.ProductionStore:
                    serverBasePath = ServerConfigUrlProd;
                    break;
                default:
                    serverBasePath = ServerConfigUrlTest;
                    break;
            }
            return serverBasePath + BuildSettings.Instance.Version + ServerConfigUrlEnd;
        }
    }

    private void Awake()
    {
        _instance = this;
        EventManager.Instance.RegisterForEvents(this);
        // Runs after the event registration, so the URL fields are ready before any request method
        // is used.
        SetupUrls();
    }

    public void RunAPICheck(ActionRequestBase onValidAPIVersion, ActionRequestBase onInvalidAPIVersion, HttpRequest.ErrorDelegate onError)
    {
        _versionCallbacks.Add(new HttpRequestCallback(onValidAPIVersion, onError, onInvalidAPIVersion));

        // Only the first waiting caller sends; later callers wait for the same response. The
        // version check carries no Authorization header.
        if(_versionCallbacks.Count == 1)
        {
            HttpRequest request = HttpRequest.Create(VERSION_CHECK_URL);
            request.Method = HttpRequest.HttpMethod.GET;
            AddUserAgentToken(request);
            request.Send(OnAPICheckSuccess, OnAPICheckError);
        }
    }

    public void RunGetAPIUrl(ActionRequestDataBase<string> onRecievedAPIUrl, HttpRequest.ErrorDelegate onError)
    {
        // OnGetAPIUrlSuccess casts the success callback to ActionRequestData<string>, so any other
        // subclass of ActionRequestDataBase<string> would fail there.
        _apiUrlCallbacks.Add(new HttpRequestCallback(onRecievedAPIUrl, onError, null));

        if(_apiUrlCallbacks.Count == 1)
        {
            HttpRequest request = HttpRequest.Create(ServerConfigUrl);
            request.Method = HttpRequest.HttpMethod.GET;
            AddUserAgentToken(request);
            request.Send(OnGetAPIUrlSuccess, OnGetAPIUrlError);
        }
    }

    public void AttemptLoginPassword(string username, string password, ActionRequestBase onSuccess, HttpRequest.ErrorDelegate onError)
    {
        // Both login methods share this queue, so a passcode attempt made while a password login
        // is pending only waits for the password result.
        _loginCallbacks.Add(new HttpRequestCallback(onSuccess, onError));

        if(_loginCallbacks.Count == 1)
        {
            HttpRequest request = HttpRequest.Create(LOGIN_URL);
            request.Method = HttpRequest.HttpMethod.POST;
            // The credentials travel as headers of a POST, not in the URL.
            request.AddHeader("email", username);
            request.AddHeader("password", password);
            AddUserAgentToken(request);
            request.Send(OnLoginSuccess, OnLoginError);
        }
    }

    public void AttemptLoginPasscode(string username,string passcode, ActionRequestBase onSuccess, HttpRequest.ErrorDelegate onError)
    {
        _loginCallbacks.Add(new HttpRequestCallback(onSuccess, onError));

        if(_loginCallbacks.Count == 1)
        {
            HttpRequest request = HttpRequest.Create(LOGIN_URL);
            request.Method = HttpRequest.HttpMethod.GET;
            // The passcode flow sends the credentials as URL parameters on a GET and adds the
            // organization id header.
            request.AddUrlParameter("email", username);
            request.AddUrlParameter("code", passcode);
            request.AddHeader("X-Organization-Id", BuildSettings.Instance.Settings.GetOrgId());
            AddUserAgentToken(request);
            request.Send(OnLoginSuccess, OnLoginError);
        }
    }

    public void GetLandingPageData(HttpRequest.TextDelegate onSuccess, HttpRequest.ErrorDelegate onError)
    {
        // CreateHttpRequest adds the session token, so this request carries whatever token the
        // last login stored.
        var request = CreateHttpRequest(LANDING_PAGE_URL);
        request.AddUrlParameter("pageType", "LANDING");
        request.Send(onSuccess, onError);
    }

    public void GetCatalogData(int id, HttpRequest.TextDelegate onSuccess, HttpRequest.ErrorDelegate onError)
    {
        // Each call sends its own request; the id only records the latest one.
        _catalogId = id;

        var request = CreateCatalogRequest(_catalogId);
        request.Send(onSuccess, onError);
    }

    /// <summary>
    /// The same two headers that CreateHttpRequest adds, for callers building their own requests;
    /// Authorization is empty or null before a login.
    /// </summary>
    public Dictionary<string, string> GetSessionParameters()
    {
        return new Dictionary<string, string>()
        {
            { "Authorization", _sessionToken },
            { USER_AGENT_KEY, USER_AGENT_VALUE },
        };
    }

    public HttpRequest CreateHttpRequest(string url)
    {
        HttpRequest request = HttpRequest.Create(url);

        AddAuthorizationToken(request);
        AddUserAgentToken(request);

        return request;
    }

    public bool HasAccessToken()
    {
        // True only when a token is stored and the login form is hidden; a token while the login
        // form shows counts as no access.
        bool hasKey = !string.IsNullOrEmpty(_sessionToken);
        bool isLoginVisible = FormLogin.Instance.IsVisible();
        if (hasKey && !isLoginVisible)
            return true;

        return false;
    }

    public void SetupUrls()
    {
        // With server URL S and version V, the API endpoints become S + V + "/pages", "/products"
        // and "/auth", while VERSION_CHECK_URL is S + "version", without the version. The method
        // is public, so it can run again after the build settings change.
        BASE_URL = BuildSettings.Instance.ServerUrl + BuildSettings.Instance.Version + "/";
        LANDING_PAGE_URL = BASE_URL + "pages";
        CATALOG_URL = BASE_URL + "products";
        LOGIN_URL = BASE_URL + "auth";
        VERSION_CHECK_URL = BuildSettings.Instance.ServerUrl + "version";
        USER_AGENT_VALUE = "Melvario " + BuildSettings.Instance.Version + "(UnityPlayer/" + Application.unityVersion + ")";
    }

    public override void OnLogout()
    {
        base.OnLogout();
        // Later requests then send an empty Authorization header.
        _sessionToken = string.Empty;
        _loginData = null;

    }

    // Private

    /// <summary>
    /// Create generic catalog HTTP Request.
    /// </summary>
    private HttpRequest CreateCatalogRequest(int id)
    {
        HttpRequest request = CreateHttpRequest(CATALOG_URL);

        request.AddUrlParameter("catalogId", id);
        // The catalog is requested with its id and the deep flag set.
        request.AddUrlParameter("deep", true);

        return request;
    }

    private void AddAuthorizationToken(HttpRequest request)
    {
        request.AddHeader("Authorization", _sessionToken);
    }

    private void AddUserAgentToken(HttpRequest request)
    {
        request.AddHeader(USER_AGENT_KEY, USER_AGENT_VALUE);
    }

    private void OnAPICheckSuccess(string data)
    {
        JsonSerializerSettings settings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };
        List<string> responseList = null;
        try
        {
            // The body is expected to be a JSON list of supported version strings.
            responseList = JsonConvert.DeserializeObject<List<string>>(data, settings);
        }
        catch (JsonException e)
        {
            Debug.LogException(e);
        }

        // A malformed body or a JSON null is no list: every waiting caller gets an error.
        if (responseList == null)
        {
            OnAPICheckError(new HttpError("The list of API versions could not be read.", ServerErrorMessages.ServerErrorCode));
            return;
        }

        // List.Contains compares whole strings exactly, so the app version must appear verbatim.
        bool apiVersionMatches = responseList.Contains(BuildSettings.Instance.Version);

        if (apiVersionMatches)
        {
            foreach (HttpRequestCallback callback in _versionCallbacks)
                callback.FireOnSuccess();
        }
        else
        {
            // A mismatch fires each caller's "no" callback rather than its error callback.
            foreach (HttpRequestCallback callback in _versionCallbacks)
                callback.FireOnNo();
        }

        // Clearing lets the next RunAPICheck send a fresh request.
        _versionCallbacks.Clear();
    }

    private void OnAPICheckError(HttpError error)
    {
        foreach (HttpRequestCallback callback in _versionCallbacks)
            callback.FireOnError(error);

        _versionCallbacks.Clear();
    }

    private void OnGetAPIUrlSuccess(string data)
    {
        foreach (HttpRequestCallback callback in _apiUrlCallbacks)
        {

            if (callback.OnSuccess != null)
            {
                // Each caller gets the raw response body as ReturnData before its success fires;
                // callers without a success callback are skipped.
                ActionRequestData<string> dataCallback = (ActionRequestData<string>)callback.OnSuccess;
                dataCallback.ReturnData = data;
                callback.FireOnSuccess();
            }
        }

        _apiUrlCallbacks.Clear();
    }

    private void OnGetAPIUrlError(HttpError error)
    {
        foreach (HttpRequestCallback callback in _apiUrlCallbacks)
            callback.FireOnError(error);

        _apiUrlCallbacks.Clear();
    }

    private void OnLoginSuccess(string data)
    {
        // An empty body is treated as a rejected login with code 401.
        if (JsonHelper.IsEmptyJsonOrString(data))
        {
            OnLoginError(new HttpError(ServerErrorMessages.NotAuthorizedErrorCode));
            return;
        }

        JsonSerializerSettings settings = new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore };

        try
        {
            _loginData = JsonConvert.DeserializeObject<LoginSessionData>(data, settings);
        }
        catch (JsonException e)
        {
            Debug.LogException(e);
            _loginData = null;
        }

        // A malformed body or a JSON null is reported as a server error to every waiting caller.
        if (_loginData == null)
        {
            OnLoginError(new HttpError("The login response could not be read.", ServerErrorMessages.ServerErrorCode));
            return;
        }

        // The token is stored before the callbacks fire, so they can already use it.
        _sessionToken = _loginData.UUID;

        foreach (HttpRequestCallback callback in _loginCallbacks)
            callback.FireOnSuccess();

        _loginCallbacks.Clear();
    }

    private void OnLoginError(HttpError error)
    {
        // Every waiting login caller gets the same error.
        foreach (HttpRequestCallback callback in _loginCallbacks)
            callback.FireOnError(error);

        _loginCallbacks.Clear();
    }
}
