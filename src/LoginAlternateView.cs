/*
 * Base for the login modes, holding the shared username and password fields and the switch-login
 * link. By default a mode has no auto-login and returns null from HandleServerError.
 */
using UnityEngine;

public abstract class LoginAlternateView : BaseView
{
	public UserInputView UsernameInputView;
	public UserInputView PasswordInputView;

	public GameObject SwitchLoginTypeRoot;

	public abstract void Initialize();
	public abstract void RunLogin();

	public virtual ServerErrorData HandleServerError(HttpError error)
	{
		return null;
	}

	public virtual bool CanRunAutoLogin()
	{
		return false;
	}

	public virtual void RunAutoLogin()
	{
	}

	/// <summary>
	/// Every custom error carries the no-data code. With showContactSupport it also gets a
	/// contact-support label and link; otherwise both are empty.
	/// </summary>
	protected ServerErrorData CreateCustomServerError(string errorMessage, bool showContactSupport)
	{
		ServerErrorData serverErrorData;
        if (showContactSupport)
        {
			serverErrorData = new ServerErrorData(ServerErrorMessages.NoDataErrorCode, errorMessage, "Contact Support", "https://support.vendor.example");
        }
        else
        {
			serverErrorData = new ServerErrorData(ServerErrorMessages.NoDataErrorCode, errorMessage, string.Empty, string.Empty);
        }

		return serverErrorData;
	}
}
