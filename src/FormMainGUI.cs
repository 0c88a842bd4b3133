/*
 * Drives the main viewer screen's side menu and header for the product shown in the 3D viewer.
 * Each time a new model is shown, OnNewModelShown decides which buttons and toggles can be used,
 * based on the entity's animations, customizations, media libraries and hotspots. The Animate and
 * Media toggles both open the shared FormPopUpSlideText list. Opening one closes the other first
 * through TurnOffAllTogglesExcept, and the popup's close callbacks switch the toggle back off.
 * Solo view hides the catalog and side menu and shows the isolation form, while normal view
 * restores them. _hasCustomizationsChanged decides when customizations are saved on return from
 * the customizer and when a reset needs confirmation.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class FormMainGUI : FormBase
{
    /// <summary>
    /// Label used when the entity has two or more animations; with exactly one, that animation's
    /// name is shown instead.
    /// </summary>
    private const string DefaultAnimateButtonText = "Animate";

    /// <summary>
    /// Assigned in Awake, so it is null until then.
    /// </summary>
    public static FormMainGUI Instance;

    public GameObject SoloViewButtonPrefab;
    public GameObject MainMenuButtonPrefab;
    public GameObject CatalogButtonPrefab;

    public UIToggle AnimateToggle;
    public Text AnimateButtonText;
    public Button CustomizeButton;
    public UIToggle MediaToggle;
    public UIToggle RotateToggle;
    public UIToggle HotspotToggle;

    public RectTransform Pivot;

    public GameObject SideMenuRoot;

    public Material TextButtonIconColorMaterial;
    public Sprite AnimationButtonIcon;
    public Sprite DefaultMediaLibraryIcon;

    /// <summary>
    /// Set when the customizer reports a change or when a saved customization exists for the new
    /// model. Cleared when a new model is shown and on reset.
    /// </summary>
    private bool _hasCustomizationsChanged;
    /// <summary>
    /// Initial state of the header's catalog toggle, which only appears when there is more than one
    /// product; ResetSettings sets it back to false.
    /// </summary>
    private bool _showProductCatalog;
    public bool ShowProductCatalog { set { _showProductCatalog = value; } }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// The default logo from build settings is used when the media is null, its texture is null, or
    /// GetSprite returns null.
    /// </summary>
    public void SetCompanyLogo(ImageMedia newLogo)
    {
        Sprite sprite = null;
        if (newLogo != null && newLogo.Texture != null)
        {
            sprite = newLogo.GetSprite();
        }

        FormHeader.Instance.Initialize(sprite ?? BuildSettings.Instance.Settings.DefaultLogo.Sprite);
    }

    /// <summary>
    /// A false argument never clears an earlier change. So once the flag is set, every later return
    /// saves the customization again until a new model or a reset clears it.
    /// </summary>
    public void ReturnFromCustomizer(bool didCustomizationsChange)
    {
        if (didCustomizationsChange)
        {
            _hasCustomizationsChanged = true;
        }

        if (_hasCustomizationsChanged)
        {
            LocalUserDataManager.Instance.UpdateCustomization(FormMultiCatalog.Instance.CurrentCatalog, FormProductCatalog.Instance.ShownProduct);
        }

        Show();
        SetupView3D();
    }

    /// <summary>
    /// Has no direct caller here; it only re-applies the 3D pivot once the catalog has finished
    /// downloading.
    /// </summary>
    [UsedImplicitly]
    private void OnCatalogFullyDownloaded()
    {
        SetupView3D();
    }

    /// <summary>
    /// The flag is cleared before the customizer check, so a saved customization for the new model
    /// sets it again.
    /// </summary>
    public override void OnNewModelShown(EntityObject3D entity)
    {
        SetCompanyLogo(entity.GetLogoTexture());
        FormHeader.Instance.Initialize(entity.Product.Name);
        _hasCustomizationsChanged = false;

        // Closes any animation or media popup left open from the previous model.
        TurnOffAllTogglesExcept(eToggles.None);

        if (entity.NumberOfAnimations() == 0)
        {
            DisableAnimationButton();
        }
        else
        {
            // With one animation the button shows its name and a click plays it directly; with two
            // or more it shows "Animate" and opens a list.
            AnimateButtonText.text = entity.NumberOfAnimations() == 1 ? entity.GetFirstAnimationName() : DefaultAnimateButtonText;
            EnableAnimationButton();
        }

        // When build settings turn customization off, the button is hidden, not just made
        // non-interactable.
        if (!BuildSettings.Instance.Settings.ShowCustomization)
        {
            CustomizeButton.gameObject.SetActive(false);
        }
        else
        {
            CustomizeButton.gameObject.SetActive(true);
            if (!entity.HasCustomizations())
            {
                DisableCustomizerButton();
            }
            else
            {
                EnableCustomizerButton();
                FormCustomizer.Instance.Initialize(FormProductCatalog.Instance.ShownProduct.CustomizerMenus);

                // A saved customization counts as a change, so resetting will ask for
                // confirmation.
                if (FormCustomizer.Instance.SavedCustomization != null)
                {
                    _hasCustomizationsChanged = true;
                }
            }
        }

        // Only product id 7658 gets a fixed list of three isolations, each mapping a display name
        // to a child object name. Every other product initializes isolation with null.
        IsolationCollection isolationCollection = null;
        
        if (FormProductCatalog.Instance.ShownProduct.Id == 7658)
        {
            isolationCollection = new IsolationCollection();
            isolationCollection.Isolations.Add(new Isolation() { DisplayName = "Chords", ChildName = "Laces_Group" });
            isolationCollection.Isolations.Add(new Isolation() { DisplayName = "Outsole", ChildName = "FabricUpper_Group" });
            isolationCollection.Isolations.Add(new Isolation() { DisplayName = "Sole", ChildName = "Soul_Group" });
        }

        FormIsolation.Instance.Initialize(isolationCollection);
        

        if (entity.NumberOfMediaLibraries() == 0)
        {
            DisableMediaButton();
        }
        else
        {
            EnableMediaButton();
        }

        // Enabling the hotspot toggle also switches it on, so hotspots appear by default for any
        // model that has them.
        if (entity.Hotspots.Count > 0)
        {
            EnableHotspotToggle();
        }
        else
        {
            DisableHotspotToggle();
        }
    }

    public override void OnExitCatalog()
    {
        ResetSettings();
        base.OnExitCatalog();
    }

    /// <summary>
    /// With one animation it plays at once and the toggle is flipped back off, so it acts like a
    /// button. With more, the media popup is closed and the animation list opens. Turning the
    /// toggle off hides the shared popup.
    /// </summary>
    [UsedImplicitly]
    public void GuiOnAnimateChanged(bool isOn)
    {
        if (isOn)
        {
            if (FormViewer3D.Instance.ShownEntity.NumberOfAnimations() == 1)
            {
                GuiOnAnimationClicked(0);
                AnimateToggle.isOn = false;
            }
            else
            {
                TurnOffAllTogglesExcept(eToggles.Animate);
                TurnOnAnimationMenu();
            }
        }
        else
        {
            FormPopUpSlideText.Instance.Hide();
        }
    }

    /// <summary>
    /// Closes menus and popups and hides this form before the customizer appears;
    /// ReturnFromCustomizer shows this form again.
    /// </summary>
    [UsedImplicitly]
    public void GuiShowCustomizer()
    {
        TurnOffAllTogglesExcept(eToggles.None);
        PopUpManager.Instance.HideAllPopUps();
        Hide();

        FormCustomizer.Instance.Show();
    }

    [UsedImplicitly]
    public void GuiOnMediaChanged(bool isOn)
    {
        if (isOn)
        {
            TurnOffAllTogglesExcept(eToggles.Media);
            TurnOnMediaMenu();
        }
        else
        {
            TurnOffMediaMenu();
        }
    }

    [UsedImplicitly]
    public void GuiOnAutoRotateChanged(bool isOn)
    {
        FormViewer3D.Instance.SetAutoRotate(isOn);
    }

    [UsedImplicitly]
    public void GuiOnHotspotsChanged(bool isOn)
    {
        FormHotspot.Instance.SetHotspotsEnabled(isOn);
    }

    /// <summary>
    /// When customizations are flagged, a Yes/No popup runs DoGuiReset on Yes and does nothing on
    /// No. Otherwise the reset happens at once.
    /// </summary>
    [UsedImplicitly]
    public void GuiReset()
    {
        if (_hasCustomizationsChanged)
        {
            BaseFormPopUpText.Settings settings = new BaseFormPopUpText.Settings("Are you sure?", "Resetting the model will cause you to lose any customization.");
            settings.InitYesNo(DoGuiReset, null);

            PopUpManager.Instance.ShowTextPopUp(settings);
        }
        else
        {
            DoGuiReset();
        }
    }

    private void DoGuiReset()
    {
        ResetModel();
    }

    /// <summary>
    /// Resets the viewer model and the customizations, then clears the flag, so a following reset
    /// needs no confirmation.
    /// </summary>
    private void ResetModel()
    {
        FormViewer3D.Instance.ResetModel();
        FormCustomizer.Instance.ResetCustomizations();
        _hasCustomizationsChanged = false;
    }

    public void GuiExit()
    {
        EventManager.Instance.SignalOnExitCatalog();
        TitleScreenManager.Instance.ShowCatalogSelect();
    }

    /// <summary>
    /// Does nothing in airplane mode or when the shown product's logo link is empty.
    /// </summary>
    [UsedImplicitly]
    public void GuiLogo()
    {
        if (!InternetManager.Instance.IsInAirplaneMode)
        {
            string link = FormViewer3D.Instance.ShownEntity.Product.Logo.Link.Url;
            if (!string.IsNullOrEmpty(link))
            {
                WebHelper.Open(link);
            }
        }
    }

    /// <summary>
    /// Passed as the close callback of the media list, so the toggle turns off after an item is
    /// picked.
    /// </summary>
    private void GuiOnClosedMediaMenu()
    {
        MediaToggle.isOn = false;
    }

    private void GuiOnClosedAnimationMenu()
    {
        AnimateToggle.isOn = false;
    }

    /// <summary>
    /// Clears the isolation state before leaving solo view.
    /// </summary>
    public void GuiShowNormalView()
    {
        FormIsolation.Instance.Reset();
        ShowNormalView();
    }

    [UsedImplicitly]
    public void GuiShowSoloView()
    {
        ShowSoloView();
    }

    /// <summary>
    /// The list index is zero-based, but PlayAnimation gets index + 1. For example, the first item,
    /// and the single-animation case, both pass 1.
    /// </summary>
    private void GuiOnAnimationClicked(int index)
    {
        FormViewer3D.Instance.PlayAnimation(index + 1);
    }

    /// <summary>
    /// Hides popups and this form before the viewer opens the media library at that index.
    /// </summary>
    private void GuiOnMediaClicked(int index)
    {
        PopUpManager.Instance.HideAllPopUps();
        Hide();
        FormViewer3D.Instance.ShowMediaLibrary(index);
    }

    /// <summary>
    /// The catalog toggle, which has no click callback, is added only when the catalog holds more
    /// than one product; otherwise the header gets just the main menu button.
    /// </summary>
    private void SetHeaderOptionsNormal()
    {
        UIMenuItem mainMenuOption = new UIMenuItem(MainMenuButtonPrefab, GuiExit);

        if (FormProductCatalog.Instance.Products.Count > 1)
        {
            FormHeader.Instance.Initialize(new UIToggleMenuItem(CatalogButtonPrefab, null, _showProductCatalog), mainMenuOption);
        }
        else
        {
            FormHeader.Instance.Initialize(mainMenuOption);
        }
    }

    /// <summary>
    /// Leaves HotspotToggle untouched, so the hotspot choice survives a show or a catalog exit.
    /// </summary>
    protected void ResetSettings()
    {
        TurnOffAllTogglesExcept(eToggles.None);

        _showProductCatalog = false;
        RotateToggle.isOn = false;
    }

    /// <summary>
    /// Hides through the base DoHide only, skipping this class's hotspot and catalog hiding.
    /// </summary>
    protected override void OnStartDoHide()
    {
        base.DoHide();
    }

    protected override void DoHide()
    {
        base.DoHide();

        FormHotspot.Instance.SetHotspotsEnabled(false);
        FormProductCatalog.Instance.Hide();
    }

    /// <summary>
    /// Order matters: ResetSettings runs last, so after ShowNormalView any popup is closed and
    /// auto-rotate is off.
    /// </summary>
    protected override void DoShow()
    {
        base.DoShow();

        EnableHotspotsIfToggleOn();
        FormHotspot.Instance.Show();

        FormHeader.Instance.Initialize(FormProductCatalog.Instance.ShownProduct.Name);

        ShowNormalView();
        ResetSettings();
    }

    /// <summary>
    /// Builds one white entry per product page. Each entry uses the page thumbnail, or
    /// DefaultMediaLibraryIcon when the thumbnail is missing or gives no sprite. The popup is
    /// placed at the toggle's height.
    /// </summary>
    private void TurnOnMediaMenu()
    {
        var pages = FormViewer3D.Instance.ShownEntity.Product.Pages;
        var scrollListItems = new System.Collections.Generic.List<ScrollListItemText>();
        foreach (Page page in pages)
        {
            ScrollListItemText item = new ScrollListItemText(page.Name);
            Sprite sprite = null;
            if (page.Thumbnail != null)
            {
                sprite = page.Thumbnail.GetSprite();
            }

            if (sprite == null)
            {
                sprite = DefaultMediaLibraryIcon;
            }

            item.Icon = sprite;
            item.Color = Color.white;
            scrollListItems.Add(item);
        }

        ClickEvent clickEvent = new ClickEvent(GuiOnMediaClicked, GuiOnClosedMediaMenu, true);
        PopUpManager.Instance.ShowScrollablePopupText(clickEvent, MediaToggle.transform.position.y, scrollListItems);
    }

    /// <summary>
    /// Builds one entry per animation name with the shared icon and material color. A pick at list
    /// index i plays animation i + 1.
    /// </summary>
    private void TurnOnAnimationMenu()
    {
        var names = FormViewer3D.Instance.ShownEntity.GetAnimationNames();

        var scrollListItems = new System.Collections.Generic.List<ScrollListItemText>();
        foreach (string name in names)
        {
            scrollListItems.Add(new ScrollListItemText(name, AnimationButtonIcon, TextButtonIconColorMaterial.color));
        }

        ClickEvent clickEvent = new ClickEvent(GuiOnAnimationClicked, GuiOnClosedAnimationMenu, true);
        PopUpManager.Instance.ShowScrollablePopupText(clickEvent, AnimateToggle.transform.position.y, scrollListItems);
    }

    /// <summary>
    /// Hides the shared popup whichever menu opened it.
    /// </summary>
    private void TurnOffMediaMenu()
    {
        FormPopUpSlideText.Instance.Hide();
        MediaToggle.isOn = false;
    }

    private void TurnOffAnimationMenu()
    {
        FormPopUpSlideText.Instance.Hide();
        AnimateToggle.isOn = false;
    }

    private void EnableHotspotsIfToggleOn()
    {
        if (HotspotToggle.isOn)
        {
            FormHotspot.Instance.SetHotspotsEnabled(true);
        }
    }

    /// <summary>
    /// None closes both menus. Animate or Media leaves that menu alone and closes the other.
    /// </summary>
    private void TurnOffAllTogglesExcept(eToggles toggleToIgnore)
    {
        if (toggleToIgnore != eToggles.Animate)
        {
            TurnOffAnimationMenu();
        }

        if (toggleToIgnore != eToggles.Media)
        {
            TurnOffMediaMenu();
        }
    }

    private void DisableAnimationButton()
    {
        AnimateToggle.interactable = false;
    }

    private void EnableAnimationButton()
    {
        AnimateToggle.interactable = true;
    }

    private void DisableCustomizerButton()
    {
        CustomizeButton.interactable = false;
    }

    private void EnableCustomizerButton()
    {
        CustomizeButton.interactable = true;
    }

    private void DisableMediaButton()
    {
        MediaToggle.interactable = false;
    }

    private void EnableMediaButton()
    {
        MediaToggle.interactable = true;
    }

    private void DisableHotspotToggle()
    {
        HotspotToggle.interactable = false;
    }

    /// <summary>
    /// Switches the toggle on each time a model with hotspots is shown, overriding an earlier off
    /// choice.
    /// </summary>
    private void EnableHotspotToggle()
    {
        HotspotToggle.interactable = true;
        HotspotToggle.isOn = true;

        EnableHotspotsIfToggleOn();
    }

    private void SetupView3D()
    {
        FormViewer3D.Instance.SetPivotPoint(Pivot.position);
    }

    private void ShowNormalView()
    {
        FormProductCatalog.Instance.Show();
        SetSideMenuShown(true);
        EnableHotspotsIfToggleOn();
        SetHeaderOptionsNormal();
    }

    /// <summary>
    /// Hotspots are disabled in the viewer, but HotspotToggle stays on, so ShowNormalView turns
    /// them back on.
    /// </summary>
    private void ShowSoloView()
    {
        TurnOffAllTogglesExcept(eToggles.None);
        PopUpManager.Instance.HideAllPopUps();

        if (HotspotToggle.isOn)
        {
            FormHotspot.Instance.SetHotspotsEnabled(false);
        }

        FormProductCatalog.Instance.Hide();
        SetSideMenuShown(false);
        FormIsolation.Instance.Show();
        FormHeader.Instance.Initialize(new UIMenuItem(SoloViewButtonPrefab, GuiShowNormalView));
    }

    private void SetSideMenuShown(bool isShown)
    {
        SideMenuRoot.SetActive(isShown);
    }

    /// <summary>
    /// Tells TurnOffAllTogglesExcept which popup menu to keep open.
    /// </summary>
    public enum eToggles
    {
        None,
        Animate,
        Media
    }
}
