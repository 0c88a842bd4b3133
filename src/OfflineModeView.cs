/*
 * Offline login mode. It hides the password field and the switch link. On login, the user gets in
 * without a server call when cached catalog-select data exists and the last login is under 48
 * hours old. Otherwise an error is shown, worded by whether cached data exists.
 */
using System;

public class OfflineModeView : LoginAlternateView
{
	private const int _loginCacheHours = 48;

	public override void Initialize()
	{
		PasswordInputView.SetIsActive(false);
		SwitchLoginTypeRoot.SetActive(false);
	}

	public override void RunLogin()
	{
		// Reads the username from the login form rather than UsernameInputView, but still
		// highlights UsernameInputView on errors.
		string username = FormLogin.Instance.GetUsernameFieldText();
		if (string.IsNullOrEmpty(username))
		{
            ServerErrorData error = CreateCustomServerError("Please enter an email", false);
            FormLogin.Instance.ShowErrorMessage(error);
			UsernameInputView.HighlightFieldInvalid();
			return;
		}

	    if (IsLastLoginValid())
	    {
            FormLogin.Instance.SetSubmitButtonShown(false);
            TitleScreenManager.Instance.ShowLoadScreen(false);
            FormMultiCatalog.Instance.ShowAndInitialize();
	        return;
	    }

	    string message = "";
	    if (FormMultiCatalog.Instance.DoesCatalogSelectDataExistInCache())
	    {
	        message = "Offline mode permissions expired for this email. Please login using online mode.";
	    }
	    else
	    {
	        message = "No offline data for this email. Please login using online mode or enter an email with previously downloaded data";
	    }

	    ServerErrorData data = CreateCustomServerError(message, false);
	    FormLogin.Instance.ShowErrorMessage(data);
	    UsernameInputView.HighlightFieldInvalid();
	}

    /// <summary>
    /// Checks whether offline mode has been previously unlocked and
    /// that the time limit has not run out.
    /// </summary>
    private bool IsLastLoginValid()
    {
        var isLoginValid = false;

        // Needs both cached data and a recorded last login. A login 47.5 hours ago passes, while
        // one exactly 48 hours ago fails, because the comparison is strictly less than.
        if (FormMultiCatalog.Instance.DoesCatalogSelectDataExistInCache() && FormLogin.Instance.LastLogin != null)
        {
            if ((DateTime.UtcNow - FormLogin.Instance.LastLogin.Time).TotalHours < _loginCacheHours)
            {
                isLoginValid = true;
            }
        }

        return isLoginValid;
    }
}
