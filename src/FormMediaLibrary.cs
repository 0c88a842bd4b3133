/*
 * Shows a media gallery page as a scrolling tile grid, then returns to whichever form opened it.
 * Show(page, returnForm) checks the page type, rebuilds the tiles and scrolls to the top. A
 * clicked image opens fullscreen with this form as its return target, while other media types
 * display themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormMediaLibrary : FormBase
{
    private static FormMediaLibrary _instance;

    public ScrollRect ScrollRect;
    public VerticalTileGroupView MediaGroupView;
    public GameObject HeaderButtonPrefab;

    private string _title;
    /// <summary>
    /// Set before the page type check, so an unsupported page returns to it straight away.
    /// </summary>
    private FormBase _returnForm;

    private Page _page;

    public static FormMediaLibrary Instance { get { return _instance; } }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    public void Show(Page page, FormBase returnForm)
    {
        _returnForm = returnForm;
        if (page.Type != Page.eType.Media_Gallery)
        {
            Debug.LogError("Form Media Library only supports pages of type " + Page.eType.Media_Gallery);
            ReturnToPreviousForm();
        }
        else
        {
            _page = page;

            _title = page.Name;

            // Runs after _title is set, so the header shows the new page name.
            Show();

            MediaGroupView.Destroy();
            MediaGroupView.Initialize(page, OnMediaClicked);

            // 1 is the top of a vertical ScrollRect.
            ScrollRect.verticalNormalizedPosition = 1;
        }
    }

    public override void Show()
    {
        base.Show();
        FormHeader.Instance.Initialize(FormProductCatalog.Instance.ShownProduct.Name + " // " + _title, new UIMenuItem(HeaderButtonPrefab, GuiExit));
    }

    private void GuiExit()
    {
        ReturnToPreviousForm();
    }

    protected void ReturnToPreviousForm()
    {
        MediaGroupView.Destroy();
        _returnForm.Show();
        Hide();
    }

    /// <summary>
    /// Invalid components are ignored; the cast expects every gallery component to be a
    /// MediaComponent.
    /// </summary>
    private void OnMediaClicked(PageComponent component)
    {
        if (MediaManager.Instance.IsPageComponentInvalid(component))
        {
            return;
        }

        MediaComponent mediaComponent = (MediaComponent)component;
        switch (mediaComponent.Media.Type)
        {
            case MediaData.eType.Image:
                Hide();
                FormFullscreenMedia.Instance.Show(_page.Components, mediaComponent, this);
                break;
            default:
                mediaComponent.Media.Display();
                break;
        }
    }
}
