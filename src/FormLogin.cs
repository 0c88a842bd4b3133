using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Login screen: one email field shared by three ways to log in, each run by its own view: password
/// or passcode online, or the email alone in offline mode. At start-up it applies the service
/// config, checks the API version (an unsupported version forces offline mode) and then logs in by
/// itself with a saved passcode.
/// </summary>
public class FormLogin : FormBase
{
	public enum eLoginType
	{
		Password,
		Passcode
	}

	private const string LastLoginKeyPrefix = "LAST_LOGIN_META_DATA_KEY_";
	private const string InvalidApiVersionMessage = "This version of the app is no longer supported. Please update the app to log in online; offline mode is still available.";

	public static FormLogin Instance;

	public PasswordView PasswordView;
	public PasscodeView PasscodeView;
	public OfflineModeView OfflineModeView;
	public OnlineOfflineView OnlineOfflineView;

	/// <summary>
	/// The email field, shared with the three views.
	/// </summary>
	public UserInputView UsernameInputView;
	/// <summary>
	/// The password or passcode field, shared with the three views (offline mode hides it).
	/// </summary>
	public UserInputView PasswordInputView;

	public LoginErrorView LoginErrorView;
	public Button SubmitButton;
	/// <summary>
	/// Help toggles of this screen; their pop-ups are closed whenever the login mode changes or the
	/// screen hides.
	/// </summary>
	public List<ButtonHelpView> HelpButtons = new List<ButtonHelpView>();

	private eLoginType _loginType;
	private LoginAlternateView _currentView;
	/// <summary>
	/// The email of the login that was last submitted or run automatically; offline data is saved
	/// and read under it.
	/// </summary>
	private string _activeLoginUsername = string.Empty;
	private ServerErrorMessages _serverErrorMessages = new ServerErrorMessages();

	/// <summary>
	/// The last online login of the email now in the field, or null when that email never logged
	/// in online on this device.
	/// </summary>
	public LastLoginMetaData LastLogin
	{
		get { return LoadLastLogin(GetUsernameFieldText()); }
	}

	protected override void Awake()
	{
		base.Awake();
		Instance = this;

		_serverErrorMessages.AddDefaultServerErrorMessages();
	}

	protected override void Start()
	{
		base.Start();

		_loginType = BuildSettings.Instance.Settings.DefaultLoginType;
		OnlineOfflineView.AddOnValueChangedListener(OnOnlineModeChanged);

		ReturnToLogin();

		// Service config first, as it may change the API URL; then the version check, which
		// starts the passcode auto-login.
		ServerAPI.Instance.RunGetAPIUrl(new ActionRequestData<string>(OnServerConfigReceived), OnServerConfigError);
	}

	/// <summary>
	/// Shows the screen ready for a new login, in the mode InternetManager is in. The header drops
	/// the buttons of the screen left and shows the login title.
	/// </summary>
	public void ReturnToLogin()
	{
		Show();
		FormHeader.Instance.Clear();
		FormHeader.Instance.Initialize(BuildSettings.Instance.Settings.LoginHeaderTitle, BuildSettings.Instance.Settings.DefaultLogo.Sprite);
		SetSubmitButtonShown(true);
		LoginErrorView.Hide();
		OnlineOfflineView.UpdateState();
		InitializeLoginView();
	}

	/// <summary>
	/// The views show the button again once an online login has succeeded; ServerAPI then holds a
	/// session token while this form is hidden, and that login is recorded for offline mode.
	/// </summary>
	public void SetSubmitButtonShown(bool isShown)
	{
		SubmitButton.gameObject.SetActive(isShown);

		if (isShown && ServerAPI.Instance.HasAccessToken())
		{
			SaveLastLogin(_activeLoginUsername);
		}
	}

	/// <summary>
	/// The current view turns the error into its message and highlights the fields at fault; a
	/// view without its own messages (offline mode) gets the default ones.
	/// </summary>
	public void ShowErrorMessage(HttpError error)
	{
		ShowLoginScreen();

		ServerErrorData errorData = _currentView.HandleServerError(error);
		if (errorData == null)
		{
			errorData = GetDefaultErrorData(error);
		}

		LoginErrorView.Show(errorData);
	}

	public void ShowErrorMessage(ServerErrorData errorData)
	{
		ShowLoginScreen();
		LoginErrorView.Show(errorData);
	}

	/// <summary>
	/// A message with no help button.
	/// </summary>
	public void ShowSimpleErrorMessage(string message)
	{
		ShowErrorMessage(new ServerErrorData(ServerErrorMessages.NoDataErrorCode, message, string.Empty, string.Empty));
	}

	public string GetUsernameFieldText()
	{
		return UsernameInputView.GetUserInput();
	}

	public string GetActiveLoginUsername()
	{
		return _activeLoginUsername;
	}

	public void GuiSubmit()
	{
		LoginErrorView.Hide();
		CloseHelp();
		UsernameInputView.UnFocus();
		PasswordInputView.UnFocus();
		UsernameInputView.ResetHighlight();
		PasswordInputView.ResetHighlight();

		_activeLoginUsername = GetUsernameFieldText();
		_currentView.RunLogin();
	}

	/// <summary>
	/// Switches between password and passcode login; the typed password or passcode is cleared.
	/// </summary>
	public void GuiSwitchLoginType()
	{
		_loginType = _loginType == eLoginType.Password ? eLoginType.Passcode : eLoginType.Password;

		LoginErrorView.Hide();
		PasswordInputView.ClearUserInput();
		InitializeLoginView();

		if (string.IsNullOrEmpty(GetUsernameFieldText()))
			UsernameInputView.Focus();
		else
			PasswordInputView.Focus();
	}

	/// <summary>
	/// Logging out forgets the saved passcode, so the next start does not log in by itself, and the
	/// typed password; the email stays for the next login.
	/// </summary>
	public override void OnLogout()
	{
		base.OnLogout();

		PasscodeView.RemovedSavedLoginCode();
		PlayerPrefs.Save();
		PasswordInputView.ClearUserInput();
	}

	protected override void DoHide()
	{
		CloseHelp();
		base.DoHide();
	}

	// Private

	/// <summary>
	/// Without a connection only offline mode can log in, so the login screen switches to it.
	/// </summary>
	[UsedImplicitly]
	private void OnInternetLost()
	{
		if (IsVisible())
		{
			OnlineOfflineView.SetIsOnline(false);
		}
	}

	private void OnOnlineModeChanged(bool isOnline)
	{
		LoginErrorView.Hide();
		InitializeLoginView();
	}

	private void InitializeLoginView()
	{
		CloseHelp();
		UsernameInputView.ResetHighlight();
		PasswordInputView.ResetHighlight();

		_currentView = GetLoginView();
		_currentView.Initialize();
	}

	private LoginAlternateView GetLoginView()
	{
		if (InternetManager.Instance.IsInAirplaneMode)
		{
			return OfflineModeView;
		}

		if (_loginType == eLoginType.Passcode)
		{
			return PasscodeView;
		}

		return PasswordView;
	}

	/// <summary>
	/// Errors that arrive while the load screen is up bring the login screen back first.
	/// </summary>
	private void ShowLoginScreen()
	{
		if (!IsVisible())
		{
			TitleScreenManager.Instance.ShowLogin();
		}
	}

	private ServerErrorData GetDefaultErrorData(HttpError error)
	{
		// The app's own errors carry their text in the custom message.
		if (error.ErrorCode == ServerErrorMessages.NoDataErrorCode)
		{
			return new ServerErrorData(ServerErrorMessages.NoDataErrorCode, error.CustomMessage, string.Empty, string.Empty);
		}

		return _serverErrorMessages.GetServerErrorData(error.ErrorCode);
	}

	private void CloseHelp()
	{
		foreach (ButtonHelpView helpButton in HelpButtons)
		{
			helpButton.Toggle.isOn = false;
		}
	}

	private void OnServerConfigReceived(string data)
	{
		try
		{
			if (!JsonHelper.IsEmptyJsonOrString(data))
			{
				ServerConfig serverConfig = JsonConvert.DeserializeObject<ServerConfig>(data);
				BuildSettings.Instance.SetupServerConfig(serverConfig);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}

		RunAPICheck();
	}

	/// <summary>
	/// Without the service config the build's own server URL and version are checked.
	/// </summary>
	private void OnServerConfigError(HttpError error)
	{
		Debug.LogWarning("Failed to get the service config: " + error.ServerErrorMessage);
		RunAPICheck();
	}

	private void RunAPICheck()
	{
		ServerAPI.Instance.RunAPICheck(new ActionRequestBasic(OnValidApiVersion), new ActionRequestBasic(OnInvalidApiVersion), OnAPICheckError);
	}

	/// <summary>
	/// Runs the auto-login of a saved passcode, unless the user has already gone on or chosen
	/// offline mode.
	/// </summary>
	private void OnValidApiVersion()
	{
		string username;
		string code;
		if (!IsVisible() || InternetManager.Instance.IsInAirplaneMode || !PasscodeView.CanRunAutoLogin(out username, out code))
		{
			return;
		}

		_loginType = eLoginType.Passcode;
		InitializeLoginView();
		UsernameInputView.SetUserInput(username);
		_activeLoginUsername = username;

		SetSubmitButtonShown(false);
		TitleScreenManager.Instance.ShowLoadScreen(true);
		_currentView.RunAutoLogin();
	}

	private void OnInvalidApiVersion()
	{
		OnlineOfflineView.ForceOfflineMode();

		if (IsVisible())
		{
			ShowSimpleErrorMessage(InvalidApiVersionMessage);
		}
	}

	private void OnAPICheckError(HttpError error)
	{
		Debug.LogWarning("Failed to check the API version: " + error.ServerErrorMessage);
	}

	private static string GetLastLoginKey(LastLoginMetaData lastLogin)
	{
		return LastLoginKeyPrefix + lastLogin.Email;
	}

	/// <summary>
	/// Kept in PlayerPrefs per standardized email, so offline mode still works after a restart.
	/// </summary>
	private static void SaveLastLogin(string email)
	{
		LastLoginMetaData lastLogin = new LastLoginMetaData { Time = DateTime.UtcNow };
		lastLogin.SetEmail(email);

		PlayerPrefs.SetString(GetLastLoginKey(lastLogin), JsonConvert.SerializeObject(lastLogin));
		PlayerPrefs.Save();
	}

	private static LastLoginMetaData LoadLastLogin(string email)
	{
		if (string.IsNullOrEmpty(email))
		{
			return null;
		}

		LastLoginMetaData lastLogin = new LastLoginMetaData();
		lastLogin.SetEmail(email);

		string json = PlayerPrefs.GetString(GetLastLoginKey(lastLogin), string.Empty);
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}

		// The email is not read back (its setter is private), so it is set again here.
		lastLogin = JsonConvert.DeserializeObject<LastLoginMetaData>(json);
		lastLogin.SetEmail(email);
		return lastLogin;
	}
}
