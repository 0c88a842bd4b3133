/*
 * Passcode login mode. It registers the default server messages plus an invalid-passcode message.
 * Before every server attempt it saves the username and passcode in PlayerPrefs, so a later start
 * can log in automatically. The switch link is hidden when passcode is the build's default login
 * type.
 */
using UnityEngine;

public class PasscodeView : InternetLoginView
{
	private const string PasswordLabelText = "Passcode";
	private const string _lastPasscodeEmailKey = "LAST_PASSCODE_EMAIL_KEY";
	private const string _lastPasscodeCodeKey = "LAST_PASSCODE_CODE_KEY";

    protected override void Awake()
    {
        base.Awake();

        // Messages are added in Awake, before any HandleServerError call can read them.
        _serverErrorMessages.AddDefaultServerErrorMessages();
        _serverErrorMessages.AddErrorData(new ServerErrorData(ServerErrorMessages.NotAuthorizedErrorCode, "Passcode is invalid", "Need Help?", "https://dashboard.vendor.example/forgot-password"));
    }

	public override void Initialize()
	{
		base.Initialize();

		if (BuildSettings.Instance.Settings.DefaultLoginType == FormLogin.eLoginType.Passcode)
		{
			SwitchLoginTypeRoot.SetActive(false);
		}
	}

	protected override string GetSwitchLoginModeText()
	{
		return "I Have a Password";
	}

	/// <summary>
	/// Throws away the saved values and only reports whether auto-login is possible.
	/// </summary>
	public override bool CanRunAutoLogin()
	{
        string username;
        string code;
	    return CanRunAutoLogin(out username, out code);
	}

    /// <summary>
    /// Clears both keys, so CanRunAutoLogin returns false afterwards.
    /// </summary>
    public void RemovedSavedLoginCode()
    {
	    PlayerPrefs.DeleteKey(_lastPasscodeEmailKey);
	    PlayerPrefs.DeleteKey(_lastPasscodeCodeKey);
    }

    public bool CanRunAutoLogin(out string username, out string code)
    {
        // Missing keys read as empty strings. Both a username and a code must be saved, and the
        // result then depends on CanAttemptLogin.
        username = PlayerPrefs.GetString(_lastPasscodeEmailKey, string.Empty);
        code = PlayerPrefs.GetString(_lastPasscodeCodeKey, string.Empty);

        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(code))
        {
            return false;
        }

        return CanAttemptLogin();
    }

	/// <summary>
	/// Goes straight to AttemptLogin, skipping RunLogin's field checks, the submit-button hiding
	/// and the load screen.
	/// </summary>
	public override void RunAutoLogin()
	{
	    string username;
	    string code;
		if (CanRunAutoLogin(out username, out code))
		{
			AttemptLogin(username, code);
		}
	}

	protected override string GetPasswordLabelText()
	{
	    return PasswordLabelText;
	}

	protected override string GetPasswordCannotBeEmptyErrorText()
	{
	    return "Please enter a passcode";
	}

	protected override ButtonHelpView.eType GetHelpButtonType()
	{
		return ButtonHelpView.eType.PasscodeHelp;
	}

	/// <summary>
	/// The values are saved before the request, so they stay stored even if this login fails.
	/// </summary>
	protected override void RunServerLogin(string username, string password)
	{
		SaveLastPasscodeLoginInfo(username, password);

		ActionRequestBasic onSuccess = new ActionRequestBasic(OnLoginSuccessful);

		ServerAPI.Instance.AttemptLoginPasscode(username, password, onSuccess, OnLoginFailed);
	}

	private static void SaveLastPasscodeLoginInfo(string username, string password)
	{
		PlayerPrefs.SetString(_lastPasscodeEmailKey, username);
		PlayerPrefs.SetString(_lastPasscodeCodeKey, password);
	}
}
