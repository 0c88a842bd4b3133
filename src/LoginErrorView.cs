/*
 * Shows a login error panel with a bold prefix before the server's friendly message, and
 * optionally a button that opens a URL. Show stores that URL for GuiOnErrorButton to open later.
 */
using UnityEngine;
using UnityEngine.UI;


public class LoginErrorView : MonoBase
{
    private const string ErrorTextStartString = "<b>Login Error: </b>";

    public Text Message;
    public Button Button;
    private Text _buttonText;

    private string _onErrorButtonUrl;

    private void Awake()
    {
        _buttonText = Button.GetComponentInChildren<Text>();
    }

    public void Show(ServerErrorData errorData)
    {
        // Activating first lets Awake run on a panel that started inactive, so _buttonText is set
        // before the label is written.
        gameObject.SetActive(true);
        Message.text = ErrorTextStartString + errorData.FriendlyErrorMessage;
        // The button appears only when both label and URL are non-empty.
        if (!string.IsNullOrEmpty(errorData.ButtonText) && !string.IsNullOrEmpty(errorData.ButtonUrl))
        {
            Button.gameObject.SetActive(true);
            _buttonText.text = errorData.ButtonText;
            _onErrorButtonUrl = errorData.ButtonUrl;
        }
        else
        {
            Button.gameObject.SetActive(false);
            // Clearing the URL keeps a previous error's link from opening.
            _onErrorButtonUrl = null;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void GuiOnErrorButton()
    {
        if (!string.IsNullOrEmpty(_onErrorButtonUrl))
            WebHelper.Open(_onErrorButtonUrl);
    }
}
