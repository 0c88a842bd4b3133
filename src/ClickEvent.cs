/*
 * Holds the callback for an item click, which gets an int, and an optional hide callback. It also
 * holds whether a click should hide, which it does by default.
 */
using System;
using JetBrains.Annotations;

[PublicAPI]
public class ClickEvent
{
    public bool HideOnItemClick;
    public Action<int> OnItemClicked;
    public Action OnHideCallback;

    public ClickEvent(Action<int> onItemClicked, Action onHideCallback = null, bool hideOnItemClick = true)
    {
        OnItemClicked = onItemClicked;
        OnHideCallback = onHideCallback;
        HideOnItemClick = hideOnItemClick;
    }
}
