/*
 * Keeps one text pop-up and one scrollable text pop-up; each Show method hides every other
 * registered pop-up before showing its own, so showing one hides the other.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpManager : MonoBase
{
    public static PopUpManager Instance;

    private FormPopUpSlideText _scrollablePopUpText;
    private FormPopUpText _textPopUp;

    private List<FormBase> _popUps = new List<FormBase>();

    private void Awake()
    {
        Instance = this;

        EventManager.Instance.RegisterForEvents(this);
    }

    private void Start ()
    {
        // The form instances are read in Start, after the Awake calls have run, so the Show
        // methods work only once Start has run.
        _scrollablePopUpText = FormPopUpSlideText.Instance;
        _textPopUp = FormPopUpText.Instance;
        _popUps.Add(_scrollablePopUpText);
        _popUps.Add(_textPopUp);
    }

    public void ShowTextPopUp(BaseFormPopUpText.Settings settings)
    {
        OnShowPopUp(_textPopUp);
        _textPopUp.Show(settings);
    }

    public void ShowScrollablePopupText(ClickEvent clickEvent, float positionY, List<ScrollListItemText> scrollListItems)
    {
        OnShowPopUp(_scrollablePopUpText);
        _scrollablePopUpText.Show(clickEvent,positionY,scrollListItems);
    }

    public void HideAllPopUps()
    {
        foreach(FormBase form in _popUps)
        {
            if(form != null)
                form.Hide();
        }
    }

    /// <summary>
    /// Hides every registered pop-up except shownPopUp; null entries are skipped.
    /// </summary>
    public void OnShowPopUp(FormBase shownPopUp)
    {
        foreach(FormBase form in _popUps)
        {
            if(form != null && form != shownPopUp)
                form.Hide();
        }
    }
}
