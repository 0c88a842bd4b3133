/*
 * Password login mode. It uses only the default server messages and sends the username and
 * password to the server's password login. It saves no credentials, so it keeps the base behavior
 * of no auto-login.
 */
using UnityEngine;

public class PasswordView : InternetLoginView
{
	private const string PasswordLabelText = "Password";

    protected override void Awake()
    {
        base.Awake();

        _serverErrorMessages.AddDefaultServerErrorMessages();
    }

	protected override string GetSwitchLoginModeText()
	{
		return "I Have a Passcode";
	}

	protected override string GetPasswordLabelText()
	{
	    return PasswordLabelText;
	}

	protected override string GetPasswordCannotBeEmptyErrorText()
	{
	    return "Please enter a password";
	}

	protected override ButtonHelpView.eType GetHelpButtonType()
	{
		return ButtonHelpView.eType.PasswordHelp;
	}

	protected override void RunServerLogin(string username, string password)
	{
		ActionRequestBasic onSuccess = new ActionRequestBasic(OnLoginSuccessful);

		ServerAPI.Instance.AttemptLoginPassword(username, password, onSuccess, OnLoginFailed);
    }     
}
