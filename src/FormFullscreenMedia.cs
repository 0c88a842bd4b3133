using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages through media components one at a time, full screen, with the shown one's title and
/// description; the header's back button returns to the form that opened it.
/// </summary>
public class FormFullscreenMedia : FormBase
{
    private static FormFullscreenMedia _instance;

    public FullscreenMediaGroupView MediaGroupView;
    public Text Title;
    public Text Description;
    public GameObject HeaderButtonPrefab;

    private FormBase _returnForm;

    public static FormFullscreenMedia Instance { get { return _instance; } }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    /// <summary>
    /// The caller hides itself first; returnForm is shown again on exit.
    /// </summary>
    public void Show(List<PageComponent> components, PageComponent shownComponent, FormBase returnForm)
    {
        _returnForm = returnForm;

        Show();

        // Pages from an earlier visit are cleared before the new ones are built.
        MediaGroupView.Destroy();
        MediaGroupView.Initialize(components, shownComponent, OnComponentClicked);

        FormHeader.Instance.Initialize(shownComponent.GetTitle(), new UIMenuItem(HeaderButtonPrefab, GuiExit));
        SetTitleDescription(shownComponent);
    }

    /// <summary>
    /// Called when the pager settles on a component.
    /// </summary>
    public void SetTitleDescription(PageComponent component)
    {
        string title = component.GetTitle();
        Title.text = title;
        Description.text = component.Description ?? string.Empty;
        FormHeader.Instance.Initialize(title);
    }

    [UsedImplicitly] // The header's back button
    public void GuiExit()
    {
        MediaGroupView.Destroy();
        Hide();
        _returnForm.Show();
    }

    /// <summary>
    /// Images are already shown full screen; other media display themselves (a PDF opens, a video
    /// plays).
    /// </summary>
    private void OnComponentClicked(PageComponent component)
    {
        if (MediaManager.Instance.IsPageComponentInvalid(component))
        {
            return;
        }

        ((MediaComponent)component).Media.Display();
    }
}
