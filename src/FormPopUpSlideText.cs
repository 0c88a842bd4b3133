/*
 * A slide-out popup of icon-and-text buttons, used by the main GUI's animation and media menus.
 * Each show creates one button per item bound to its list index, and each hide destroys them all.
 * A press sends the index to the item callback, runs the close callback once, and hides the popup
 * if the ClickEvent asks for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormPopUpSlideText : FormPopUpSlide
{
    public static FormPopUpSlideText Instance;

    public RectTransform Anchor;
    public ButtonGroupView ButtonGroupView;
    public GameObject ButtonPrefab;

    protected override void Awake ()
    {
        // Instance is set before base.Awake runs.
        Instance = this;
        base.Awake();
    }

    public void Show(ClickEvent clickEvent, float positionY, List<ScrollListItemText> scrollListItems)
    {
        DoShow(clickEvent, positionY, scrollListItems);
    }

    protected void DoShow(ClickEvent clickEvent, float positionY, List<ScrollListItemText> scrollListItems)
    {
        // Each button is bound to its own index; for example, the third button reports 2.
        for (int i = 0; i < scrollListItems.Count; i++)
        {
            ScrollListItemText item = scrollListItems[i];
            GameObject go = Instantiate(ButtonPrefab);
            ButtonView buttonView = go.GetComponent<ButtonView>();

            ActionRequest<ClickEvent, int> request = new ActionRequest<ClickEvent, int>(OnButtonPressed, clickEvent, i);

            buttonView.Initialize(item.Icon, item.Label, request);
            buttonView.SetImageColor(item.Color);

            ButtonGroupView.AddItemToGroup(go);
        }

        //Round to make sure gui is pixel perfect
        Anchor.position = new Vector3(Anchor.position.x, Mathf.Floor(positionY), Anchor.position.z);

        // Calls the inherited parameterless DoShow once all the buttons are built.
        DoShow();
    }

    protected void OnButtonPressed(ClickEvent clickEvent, int index)
    {
        if (clickEvent.OnItemClicked != null)
        {
            clickEvent.OnItemClicked(index);
        }

        if (clickEvent.OnHideCallback != null)
        {
            clickEvent.OnHideCallback();
            // Cleared after running, so a ClickEvent runs its close callback at most once.
            clickEvent.OnHideCallback = null;
        }

        if (clickEvent.HideOnItemClick)
        {
            Hide();
        }
    }

    protected override void DoHide ()
    {
        // The buttons are destroyed on every hide, so the next show starts with an empty group.
        ButtonGroupView.Destroy();
        base.DoHide ();
    }
}
