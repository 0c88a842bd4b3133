/*
 * Drives a help toggle that opens a modal popup next to itself. Turning the toggle on builds fresh
 * modal data for the current help type, passes it to the modal and shows it. Turning it off hides
 * the modal. The popup is placed relative to the toggle's screen position, with a different offset
 * for each type, and the type is set from outside through SetType.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHelpView : BaseView
{
	public Toggle Toggle;

	public ModalView Modal;
	public eType Type;

	public string SubheaderText1;
	public string MessageText1;

	public string SubheaderText2;
	public string MessageText2;

    private ModalView.Data _modalData = new ModalView.Data();

    public enum eType
    {
        None,
        OnlineOffline,
        PasscodeHelp,
        PasswordHelp
    }

    public void SetType(eType type)
    {
        Type = type;
    }

	/// <summary>
	/// Wired to the toggle's value change. The data is rebuilt on every open, so a type set through
	/// SetType takes effect the next time the modal is shown.
	/// </summary>
	public void GuiOnValueChangedHelpButton(bool isOn)
	{
		if (isOn)
		{
            SetupModalData();
            Modal.Initialize(_modalData);
            Modal.Show();
		}
		else
		{
            Modal.Hide();
		}
	}

	/// <summary>
	/// A new Data object replaces the previous one each time, so text from another help type never
	/// carries over. With a null camera, the toggle's world x and y are used as screen coordinates,
	/// which suits an overlay canvas. For example, a toggle at screen (100, 200) gets its
	/// OnlineOffline popup at (110, 240). None, or any unlisted type, leaves only Toggle set.
	/// </summary>
	private void SetupModalData()
	{
		_modalData = new ModalView.Data
		{
			Toggle = Toggle
		};

		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(null, Toggle.transform.position);

		switch (Type)
		{
			case eType.OnlineOffline:
			{
				_modalData.Position = new Vector2(screenPoint.x + 10, screenPoint.y + 40);
				_modalData.Subheader1 = "Online Mode:";
				_modalData.Message1 = "Connects to the internet and allows you to " +
									"download the latest versions of your catalogs.";
				_modalData.Subheader2 = "Offline Mode:";
				_modalData.Message2 = "Does not connect to the internet and only uses catalog data " +
									"previously downloaded.";
				break;
			}
			// Passcode and password help share the same wider offset, and both fill only the first
			// subheader and message.
			case eType.PasscodeHelp:
			{
				_modalData.Position = new Vector2(screenPoint.x + 230, screenPoint.y + 15);
				_modalData.Subheader1 = "Login With A Passcode:";
				_modalData.Message1 = "Passcodes are a form of login given to you by an administrator of " +
									"this application. Click on this button to login using that method.\n\n" +
									"For more information about passcodes, please visit: https://support.vendor.example";
				break;
			}
			case eType.PasswordHelp:
			{
				_modalData.Position = new Vector2(screenPoint.x + 230, screenPoint.y + 15);
				_modalData.Subheader1 = "Login With A Password:";
				_modalData.Message1 = "This is the default (and most common) way to log in. If you're unsure " +
									"of what a passcode is, you most likely need to log in using your password.\n\n" +
									"For more information about passwords, please visit: https://support.vendor.example";
				break;
			}
		}
	}
}
