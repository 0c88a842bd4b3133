/// <summary>
/// Pop-up form that adds nothing to the base pop-up close behaviour.
/// </summary>
public class FormPopUpSlide : FormPopUpBase
{
}
