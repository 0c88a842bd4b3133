/*
 * Shared flow for login modes that contact the server. Initialize shows the password field, the
 * switch-login link and the help button, using text and a help type from the subclass. RunLogin
 * checks that both fields are filled, hides the submit button, shows the load screen and passes
 * the credentials to the subclass's RunServerLogin. Success shows the submit button again and
 * shows and initializes the multi-catalog form. Failures go to the login form's error display, and
 * HandleServerError turns an error code into the message data to show, highlighting the fields
 * involved.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class InternetLoginView : LoginAlternateView
{
	public ButtonHelpView HelpButton;

	protected abstract void RunServerLogin(string username, string password);

	protected abstract string GetSwitchLoginModeText();
	protected abstract string GetPasswordLabelText();
	protected abstract string GetPasswordCannotBeEmptyErrorText();
	protected abstract ButtonHelpView.eType GetHelpButtonType();

	/// <summary>
	/// Empty here. Subclasses fill it in Awake with the messages they use.
	/// </summary>
	protected ServerErrorMessages _serverErrorMessages = new ServerErrorMessages();

	public override void Initialize()
	{
		PasswordInputView.SetIsActive(true);
		PasswordInputView.SetLabelText(GetPasswordLabelText());

		SwitchLoginTypeRoot.SetActive(true);
		SwitchLoginTypeRoot.GetComponentInChildren<Text>().text = GetSwitchLoginModeText();

		HelpButton.SetType(GetHelpButtonType());
	}

	/// <summary>
	/// The username is checked before the password, so with both fields empty only the username is
	/// highlighted. Each empty-field error uses the no-data code.
	/// </summary>
	public override void RunLogin()
	{
		string username = UsernameInputView.GetUserInput();
		if (string.IsNullOrEmpty(username))
		{
			UsernameInputView.HighlightFieldInvalid();
            HttpError error = new HttpError("Please enter an email", ServerErrorMessages.NoDataErrorCode);
            OnLoginFailed(error);
			return;
		}

		string password = PasswordInputView.GetUserInput();
		if (string.IsNullOrEmpty(password))
		{
			PasswordInputView.HighlightFieldInvalid();
		    HttpError error = new HttpError(GetPasswordCannotBeEmptyErrorText(), ServerErrorMessages.NoDataErrorCode);
			OnLoginFailed(error);
			return;
		}

		FormLogin.Instance.SetSubmitButtonShown(false);
		TitleScreenManager.Instance.ShowLoadScreen(true);
		AttemptLogin(username, password);
	}

	protected bool CanAttemptLogin()
	{
		return true;
	}

	/// <summary>
	/// Returns whether the server login was started. Otherwise it reports a no-internet error
	/// through OnLoginFailed.
	/// </summary>
	protected bool AttemptLogin(string username, string password)
	{
		if (CanAttemptLogin())
		{
			RunServerLogin(username, password);
			return true;
		}

	    HttpError error = new HttpError("No internet detected. Please check your connection or switch to offline mode.", ServerErrorMessages.NoDataErrorCode);
        OnLoginFailed(error);
        return false;
	}

	/// <summary>
	/// Restores the submit button that RunLogin hid.
	/// </summary>
	protected void OnLoginSuccessful()
	{
		FormLogin.Instance.SetSubmitButtonShown(true);
		FormMultiCatalog.Instance.ShowAndInitialize();
	}

	protected void OnLoginFailed(HttpError error)
	{
		FormLogin.Instance.ShowErrorMessage(error);
	}

    /// <summary>
    /// Starts from the registered message for the code, then adjusts by code. Unauthorized
    /// highlights both fields, and 422 highlights only the username. No-data errors use the error's
    /// own message with the contact-support option. Forbidden and server codes keep the registered
    /// message. Any unlisted code is replaced with a no-internet message when there is no
    /// connection or the error looks like one.
    /// </summary>
    public override ServerErrorData HandleServerError(HttpError error)
	{
		ServerErrorData serverErrorData = _serverErrorMessages.GetServerErrorData(error.ErrorCode);

		switch (error.ErrorCode)
		{
			case ServerErrorMessages.NotAuthorizedErrorCode:
				UsernameInputView.HighlightFieldInvalid();
				PasswordInputView.HighlightFieldInvalid();
				break;
			case 422:
				UsernameInputView.HighlightFieldInvalid();
				break;

            case ServerErrorMessages.ForbiddenErrorCode:
            case ServerErrorMessages.ServerErrorCode:
            case ServerErrorMessages.BadServerErrorCode:
				break;

            case ServerErrorMessages.NoDataErrorCode:
                serverErrorData = CreateCustomServerError(error.CustomMessage, true);
                break;

			default:
			{
			    if (!InternetManager.Instance.HasInternetConnection || WWWHelper.IsErrorFromNoInternet(error))
			    {
			        serverErrorData = new ServerErrorData(ServerErrorMessages.NoDataErrorCode, "No internet detected. Please check your connection or switch to offline mode.", string.Empty, string.Empty);
			    }
				break;
			}
		}

		return serverErrorData;
	}
}
