/// <summary>
/// Base for pop-up forms; adds a GUI close action that hides the form.
/// </summary>
public abstract class FormPopUpBase : FormBase
{

    [JetBrains.Annotations.UsedImplicitlyAttribute]
	public void GuiClosePopup()
	{
		Hide();
	}
}
