/*
 * Pop-up form that sets its title, and optionally a message text, when shown.
 */
using UnityEngine.UI;

public class FormPopUpMenu : FormPopUpBase
{
	public Text Title;
	public Text Message;
	
	protected void DoShow(string title, string message)
	{
		DoShow(title);

		Message.text = message;
	}
	
	public void DoShow(string title)
	{
		base.DoShow();

		Title.text = title;
	}
}
