// The scene in code: creates the GameObjects and components the app's classes expect, sets the
// fields a Unity scene would set and wires every button and toggle to the Gui* handler the app
// declares for it. Missing art is a blank placeholder sprite. No app logic lives here.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Headless;
using UnityEngine.UI;

/// <summary>
/// Holds shared state that is set during Build: the blank sprite and the main GUI form. Build must
/// run once, before HeadlessPlayer.Run. Later builders read those fields, so the order of the
/// Build* calls matters.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The one placeholder sprite behind every Image, icon, logo and media item that this class
    /// creates. It is set first in Build, before any helper reads it.
    /// </summary>
    private static Sprite _blank;
    /// <summary>
    /// Set by BuildMainGui so that BuildHeader can hook the logo button to the main form's GuiLogo.
    /// It is null until BuildMainGui has run.
    /// </summary>
    private static FormMainGUI _mainGui;

    public static void Build()
    {
        // A 64×64 sprite covering the whole of a new texture, with its pivot at the centre (0.5,
        // 0.5). Every later ImageChild and blank icon points at this same sprite object.
        _blank = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

        // Managers first: the forms' Awake reach them through their Instance fields.
        Manager<EventManager>();
        // Each Manager call makes its own root GameObject named after the component type. Every
        // manager therefore sits at the scene root, outside the canvas.
        Manager<ApplicationManager>();
        // The setup action runs while the object is still inactive. The build type and runtime
        // settings are therefore in place when the component wakes.
        Manager<BuildSettings>(b =>
        {
            // Development build, with password login as the default login type and the blank
            // sprite as the 64×64 default logo.
            b.BuildType = BuildSettings.eBuildType.Development;
            b.Settings = new RuntimeSettings
            {
                DefaultLoginType = FormLogin.eLoginType.Password,
                DefaultLogo = new TextureSwapData(_blank, Vector3.zero, 64, 64),
            };
        });
        // No fields are set here, so ServerAPI keeps its defaults.
        Manager<ServerAPI>();
        // The reachability verifier is pointed at a version URL on the local machine instead of a
        // remote host.
        Manager<InternetReachabilityVerifier>(v => v.CheckUrl = "http://localhost:8090/version");
        Manager<InternetManager>();
        // StaticCoroutine and the managers after it get no setup. Each one only gets its own
        // inactive-then-active root object.
        Manager<StaticCoroutine>();
        Manager<TitleScreenManager>();
        Manager<LoadScreenManager>();
        Manager<ModelManager>();
        Manager<PictureManager>();
        Manager<DocumentManager>();
        Manager<VideoManager>();
        Manager<AssetBundleCache>();
        Manager<PdfCache>();
        Manager<VideoCache>();
        Manager<TempFileCache>();
        // MediaUIItems receives one entry for each MediaData.eType value, each using the blank
        // icon. An enum with five values yields five entries in declaration order.
        Manager<MediaManager>(m =>
        {
            m.CatalogDefaultSprite = _blank;
            // Enum.GetValues returns every defined value, so a type added to the enum later gets
            // its entry without a change here.
            foreach (MediaData.eType type in Enum.GetValues(typeof(MediaData.eType)))
            {
                // Every media type shares the same blank icon, so types cannot be told apart by
                // their icon in this scene.
                m.MediaUIItems.Add(new MediaItemUI { Type = type, Icon = _blank });
            }
        });
        // Memory, user data, shader and branding managers exist before the forms wake, just as the
        // earlier managers do.
        Manager<MemoryManager>();
        Manager<LocalUserDataManager>();
        Manager<ShaderManager>();
        Manager<BrandingManager>();
        // The customizer gets one menu prefab and three option prefabs, one each for TEXT, COLOR
        // and IMAGE. Each option prefab is named through OptionName.
        Manager<CustomizerManager>(c =>
        {
            // CustomizerMenuPrefab builds the menu prefab and its nested group prefab. Both are
            // prefabs, so neither appears in the live scene.
            c.CustomizerMenuViewPrefab = CustomizerMenuPrefab();
            // Only these three option types get a mapping, so any other MenuOption.eType has no
            // prefab in MenuOptionPrefabs.
            foreach (MenuOption.eType type in new[] { MenuOption.eType.TEXT, MenuOption.eType.COLOR, MenuOption.eType.IMAGE })
            {
                // The prefab names become TextOption, ColorOption and ImageOption.
                c.MenuOptionPrefabs.Add(new CustomizerManager.MenuOptionMapper { MenuOptionType = type, Prefab = MenuOptionPrefab(OptionName(type)) });
            }
        });

        // 3D: one perspective camera at the origin looking down +z, the viewer's pivot in front of it.
        Camera camera3D = Root("Camera", false).AddComponent<Camera>();
        // The pivot sits 10 units along +z, straight in front of a camera that stays at the
        // origin.
        Transform pivot = Root("Pivot", false).transform;
        // Both FormViewer3D and ManipulateObjectController receive this same Transform in
        // BuildViewer3D.
        pivot.position = new Vector3(0, 0, 10);

        // The canvas and its forms are built inactive and woken together once every field is set.
        GameObject canvasObject = Root("Canvas", true);
        canvasObject.SetActive(false);
        // The canvas is an overlay canvas. For overlay canvases, world positions match screen
        // pixels, which is what Rect's screenPosition relies on.
        Canvas canvas = canvasObject.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        RectTransform canvasRect = canvasObject.GetComponent<RectTransform>();
        // The canvas is sized to the screen and centred on it. With a 1920×1080 screen, the size
        // is 1920×1080 and the centre is at (960, 540).
        canvasRect.sizeDelta = new Vector2(Screen.width, Screen.height);
        canvasRect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Transform ui = canvasObject.transform;

        // ScreenHelper is created after the canvas and camera exist, so its setup can hand them
        // over. It still wakes before the forms.
        Manager<ScreenHelper>(s =>
        {
            s.CanvasFront = canvas;
            s.CameraMain = camera3D;
            // There is no separate GUI camera. The single perspective camera serves as both main
            // and 3D camera.
            s.CameraGUI = null;
            s.Camera3D = camera3D;
        });
        // PopUpManager gets no fields and comes after ScreenHelper.
        Manager<PopUpManager>();

        // Every builder adds its form under the still-inactive canvas. BuildHeader reads _mainGui,
        // so it must stay after BuildMainGui.
        BuildViewer3D(ui, pivot);
        BuildHotspots(ui);
        BuildMainGui(ui);
        BuildProductCatalog(ui);
        BuildCustomizer(ui);
        BuildIsolation(ui);
        BuildMediaLibrary(ui);
        BuildFullscreenMedia(ui);
        BuildMultiCatalog(ui);
        BuildLogin(ui);
        BuildHeader(ui);
        BuildPopUps(ui);
        BuildLoadScreen(ui);

        // Waking the canvas wakes every form at once. Each form sees all the fields that were set
        // above.
        canvasObject.SetActive(true);
    }

    // ---------------------------------------------------------------- forms

    private static void BuildViewer3D(Transform ui, Transform pivot)
    {
        GameObject go = Panel("FormViewer3D", ui);
        // UITouchable and the controller sit on the form's own panel, next to FormViewer3D.
        go.AddComponent<UITouchable>();
        var controller = go.AddComponent<ManipulateObjectController>();
        // The controller and the form receive the same pivot, so both act on one Transform.
        controller.Pivot = pivot;
        var form = go.AddComponent<FormViewer3D>();
        form.Pivot = pivot;
        // The form holds the controller that was added to its own GameObject.
        form.ObjectController = controller;
    }

    private static void BuildHotspots(Transform ui)
    {
        GameObject go = Panel("FormHotspot", ui);
        var form = go.AddComponent<FormHotspot>();

        // The hotspot is a prefab, a 64×64 blank-sprite button that FormHotspot copies for each
        // hotspot.
        GameObject hotspot = Prefab("Hotspot");
        hotspot.GetComponent<RectTransform>().sizeDelta = new Vector2(64, 64);
        hotspot.AddComponent<Image>().sprite = _blank;
        Button button = hotspot.AddComponent<Button>();
        hotspot.AddComponent<FollowOnCanvas>();
        var controller = hotspot.AddComponent<HotspotController>();
        // The click listener is the prefab's own HotspotController.GuiOnPressed. Its delegate
        // target is a component on the prefab, just as with Bind.
        button.onClick.AddListener(controller.GuiOnPressed);
        form.HotspotPrefab = hotspot;
    }

    private static void BuildMainGui(Transform ui)
    {
        GameObject go = Panel("FormMainGUI", ui);
        var form = go.AddComponent<FormMainGUI>();
        // Kept in a field so that BuildHeader can reach the form later.
        _mainGui = form;
        // The pivot is a zero-size rect at 60% of screen width and half of screen height. On a
        // 1920×1080 screen that is (1152, 540).
        form.Pivot = Rect("Pivot", go.transform, new Vector2(Screen.width * 0.6f, Screen.height * 0.5f), Vector2.zero);
        GameObject side = Child("SideMenu", go.transform);
        // The side menu lays out its toggles and buttons in a vertical column, in the order they
        // are added below.
        side.AddComponent<VerticalLayoutGroup>();
        form.SideMenuRoot = side;

        // The toggle's listener is FormMainGUI.GuiOnAnimateChanged, which is passed the new isOn
        // value.
        form.AnimateToggle = UIToggleWith("Animate", side.transform, "Animate", form.GuiOnAnimateChanged);
        // Takes the "Text" child that MakeToggle added to the Animate toggle, so the form can
        // change that label.
        form.AnimateButtonText = LabelOf(form.AnimateToggle);
        form.MediaToggle = UIToggleWith("Media", side.transform, "Media", form.GuiOnMediaChanged);
        form.HotspotToggle = UIToggleWith("Hotspots", side.transform, "Hotspots", form.GuiOnHotspotsChanged);
        form.RotateToggle = UIToggleWith("AutoRotate", side.transform, "Auto Rotate", form.GuiOnAutoRotateChanged);
        form.CustomizeButton = ButtonWith("Customize", side.transform, "Customize", form.GuiShowCustomizer);
        // The Solo View and Reset buttons are wired to handlers, but the form does not keep them
        // in a field.
        ButtonWith("SoloView", side.transform, "Solo View", form.GuiShowSoloView);
        ButtonWith("Reset", side.transform, "Reset", form.GuiReset);

        // A white material on the built-in UI/Default shader, handed to the form for tinting
        // icons.
        form.TextButtonIconColorMaterial = new Material(Shader.Find("UI/Default")) { color = Color.white };
        form.AnimationButtonIcon = _blank;
        form.DefaultMediaLibraryIcon = _blank;

        // Header buttons: FormHeader wires the action it is given to the prefab's Button.
        form.MainMenuButtonPrefab = HeaderButtonPrefab("MainMenu", "Main Menu");
        // Like Main Menu, this prefab has a button with a label and no listener.
        form.SoloViewButtonPrefab = HeaderButtonPrefab("NormalView", "Normal View");
        GameObject catalogButton = Prefab("Products");
        var catalogView = catalogButton.AddComponent<CatalogView>();
        // The Products header button is a UIToggle prefab with a CatalogView next to it.
        Toggle catalogToggle = MakeToggle<UIToggle>(catalogButton, "Products");
        // Every value change calls CatalogView.ToggleView, whether the toggle went on or off.
        catalogToggle.onValueChanged.AddListener(Adapt(catalogView, nameof(CatalogViewToggled)));
        form.CatalogButtonPrefab = catalogButton;
    }

    private static void BuildProductCatalog(Transform ui)
    {
        GameObject go = Panel("FormProductCatalog", ui);
        var form = go.AddComponent<FormProductCatalog>();
        // A 100×100 anchor placed with its centre at the screen's top-right corner. The Products
        // button is parented inside it.
        form.RightSideAnchor = Rect("RightSide", go.transform, new Vector2(Screen.width, Screen.height), new Vector2(100, 100));
        ButtonWith("ShowMenu", form.RightSideAnchor, "Products", form.GuiShowMenu);

        GameObject side = Child("SideMenu", go.transform);
        form.SideMenuRoot = side;
        ButtonWith("HideMenu", side.transform, "Close", form.GuiHideMenu);
        // A vertical list 400 wide and 200 shorter than the screen. Content is the RectTransform
        // inside the viewport.
        ScrollRect scroll = Scroller("List", side.transform, new Vector2(400, Screen.height - 200), vertical: true, out RectTransform content);
        // The group view sits on the scroll object itself. Its items go under Content.
        var group = scroll.gameObject.AddComponent<ButtonGroupView>();
        group.GroupParent = content;
        // The ToggleGroup is on Content, the same object that GroupParent names.
        group.ToggleGroup = content.gameObject.AddComponent<ToggleGroup>();
        form.GroupView = group;
        form.ScrollRect = scroll;

        GameObject item = Prefab("Product");
        var view = item.AddComponent<ToggleView>();
        // The product item's toggle has its label in the "Text" child. LabelOf reads that child
        // back on the next line.
        Toggle toggle = MakeToggle<Toggle>(item, "Product");
        view.TextLabel = LabelOf(toggle);
        view.Image = ImageChild("Image", item.transform);
        // The Adapt listener drops isOn and calls ToggleView.GuiOnValueChanged on each change.
        toggle.onValueChanged.AddListener(Adapt(view, nameof(ToggleViewChanged)));
        form.CatalogItemPrefab = item;
    }

    private static void BuildCustomizer(Transform ui)
    {
        GameObject go = Panel("FormCustomizer", ui);
        var form = go.AddComponent<FormCustomizer>();
        // The customizer pivot is a zero-size rect at 40% of screen width and half of screen
        // height.
        form.Pivot = Rect("Pivot", go.transform, new Vector2(Screen.width * 0.4f, Screen.height * 0.5f), Vector2.zero);
        // The menu list is 600 wide and is vertical, so it gets a scrollbar and
        // ScrollRectExtension.
        form.ScrollRect = Scroller("Menus", go.transform, new Vector2(600, Screen.height - 200), vertical: true, out RectTransform content);
        form.MenuRoot = content;
        // FormCustomizer's exit button prefab is a labelled header button with no listener.
        form.prefabExitBttn = HeaderButtonPrefab("Done", "Done");

        GameObject share = Prefab("Share");
        var shareView = share.AddComponent<ShareCustomizationView>();
        shareView.Toggle = MakeToggle<Toggle>(share, "Share");
        // Bound by name through Bind. If no method has that name, GetMethod returns null and
        // CreateDelegate throws while the scene is being built.
        shareView.Toggle.onValueChanged.AddListener(Bind(shareView, "GuiOnValueChangedToggle"));
        // The share popup is a child of the share toggle, so copies of the prefab carry their own
        // popup.
        shareView.PopUp = Child("ShareMenu", share.transform);
        ButtonWith("Email", shareView.PopUp.transform, "Email", shareView.GuiEmailCustomization);
        ButtonWith("Export", shareView.PopUp.transform, "Export", shareView.GuiExportCustomization);
        form.prefabShareBttn = share;
    }

    private static void BuildIsolation(Transform ui)
    {
        GameObject go = Panel("FormIsolation", ui);
        var form = go.AddComponent<FormIsolation>();
        // Isolation parts go in a vertical list 400 wide. Each option comes from a
        // MenuOptionPrefab named "Part".
        form.ScrollRect = Scroller("Parts", go.transform, new Vector2(400, Screen.height - 200), vertical: true, out RectTransform content);
        form.MenuRoot = content;
        form.IsolationOptionPrefab = MenuOptionPrefab("Part");
    }

    private static void BuildMediaLibrary(Transform ui)
    {
        GameObject go = Panel("FormMediaLibrary", ui);
        var form = go.AddComponent<FormMediaLibrary>();
        // The media grid is 100 narrower and 200 shorter than the screen. VerticalTileGroupView
        // goes on Content itself, not on the scroll object.
        form.ScrollRect = Scroller("Media", go.transform, new Vector2(Screen.width - 100, Screen.height - 200), vertical: true, out RectTransform content);
        var group = content.gameObject.AddComponent<VerticalTileGroupView>();
        group.GroupParent = content;
        // Each MediaTilePrefab call builds a separate prefab, so this one and the one in
        // BuildMultiCatalog are distinct objects.
        group.TilePrefab = MediaTilePrefab("MediaTile");
        GameObject row = Prefab("TileRow");
        // A tile row is as wide as the media grid and 300 tall. The LayoutElement's minHeight
        // keeps the Content's vertical layout from giving it less.
        row.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width - 100, 300);
        row.AddComponent<HorizontalLayoutGroup>();
        row.AddComponent<LayoutElement>().minHeight = 300;
        row.AddComponent<TileRowView>();
        group.TileRowPrefab = row;
        form.MediaGroupView = group;
        form.HeaderButtonPrefab = HeaderButtonPrefab("Back", "Back");
    }

    private static void BuildFullscreenMedia(Transform ui)
    {
        GameObject go = Panel("FormFullscreenMedia", ui);
        var form = go.AddComponent<FormFullscreenMedia>();
        // The pages scroll horizontally, so this scroller gets no scrollbar and no
        // ScrollRectExtension. Each page is as large as the scroll view.
        ScrollRect scroll = Scroller("Pages", go.transform, new Vector2(Screen.width, Screen.height - 200), vertical: false, out RectTransform content);
        // The ObderexHorizontalSnap component is added to the scroll object next to the group
        // view.
        scroll.gameObject.AddComponent<ObderexHorizontalSnap>();
        var group = scroll.gameObject.AddComponent<FullscreenMediaGroupView>();
        group.GroupParent = content;
        group.ScrollRect = scroll;
        GameObject page = Prefab("Page");
        page.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height - 200);
        page.AddComponent<LayoutElement>();
        var pageView = page.AddComponent<ButtonView>();
        // Clicking a page calls that page's ButtonView.GuiOnClicked.
        page.AddComponent<Button>().onClick.AddListener(pageView.GuiOnClicked);
        pageView.Image = ImageChild("Image", page.transform);
        // DefaultIcon holds the GameObject and DefaultIconImage holds the Image on that same
        // child.
        pageView.DefaultIcon = ImageChild("DefaultIcon", page.transform).gameObject;
        pageView.DefaultIconImage = pageView.DefaultIcon.GetComponent<Image>();
        group.MediaTilePrefab = page;
        // The arrow buttons call the group view, not the form.
        ButtonWith("Left", go.transform, "<", group.GuiLeftArrow);
        ButtonWith("Right", go.transform, ">", group.GuiRightArrow);
        // The form receives the same group view whose arrows were wired above.
        FormFullscreenMediaFields(form, go.transform, group);
    }

    private static void BuildMultiCatalog(Transform ui)
    {
        GameObject go = Panel("FormMultiCatalog", ui);
        var form = go.AddComponent<FormMultiCatalog>();

        // The catalog strip is a horizontal scroller 700 tall across the full screen width.
        ScrollRect catalogs = Scroller("Catalogs", go.transform, new Vector2(Screen.width, 700), vertical: false, out RectTransform catalogContent);
        catalogs.gameObject.AddComponent<ObderexHorizontalSnap>();
        var catalogView = catalogs.gameObject.AddComponent<CatalogTileScrollerView>();
        catalogView.GroupParent = catalogContent;
        // TilePrefab returns the view component, and the scroller takes its GameObject.
        catalogView.TilePrefab = TilePrefab<CatalogTileView>("CatalogTile").gameObject;
        form.CatalogSelectView = catalogView;

        // The media strip is 400 tall and has no snap component, unlike the catalog strip.
        ScrollRect media = Scroller("Media", go.transform, new Vector2(Screen.width, 400), vertical: false, out RectTransform mediaContent);
        var mediaView = media.gameObject.AddComponent<MediaTileScrollerView>();
        mediaView.GroupParent = mediaContent;
        mediaView.TilePrefab = MediaTilePrefab("MediaTile");
        form.MediaSelectView = mediaView;

        GameObject settings = Prefab("Settings");
        var options = settings.AddComponent<OptionsView>();
        options.Toggle = MakeToggle<Toggle>(settings, "Settings");
        // The settings toggle is bound by name, in the same way as the share toggle in
        // BuildCustomizer.
        options.Toggle.onValueChanged.AddListener(Bind(options, "GuiOnValueChangedToggle"));
        options.PopUp = Child("SettingsMenu", settings.transform);
        // The settings popup starts hidden. The share popup in BuildCustomizer is not hidden here.
        options.PopUp.SetActive(false);
        // The form keeps the Download All Catalogs button's GameObject, so it can show or hide
        // that one button.
        options.GetAllCatalogs = ButtonWith("GetAllCatalogs", options.PopUp.transform, "Download All Catalogs", options.GuiGetAllCatalogs).gameObject;
        ButtonWith("ClearAllData", options.PopUp.transform, "Clear All Data", options.GuiClearAllData);
        ButtonWith("Logout", options.PopUp.transform, "Logout", options.GuiLogout);
        form.SettingsBttn = settings;
    }

    private static void BuildLogin(Transform ui)
    {
        GameObject go = Panel("FormLogin", ui);
        var form = go.AddComponent<FormLogin>();
        // The login form stays visible at start.
        form.HideOnStart = false;
        FormLoginFields(form, go.transform);
    }

    private static void BuildHeader(Transform ui)
    {
        GameObject go = Panel("FormHeader", ui);
        // anchorMin moves to the top edge while anchorMax stays at (1, 1) from Stretched. The
        // header's width follows the canvas and its height is 120.
        go.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 120);
        GameObject root = Stretched("Root", go.transform);
        GameObject left = Child("LeftContainer", root.transform);
        left.AddComponent<HorizontalLayoutGroup>();
        // The left container takes half the screen width and the header's 120 height.
        left.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width / 2f, 120);
        GameObject logo = Child("Logo", left.transform);
        logo.AddComponent<Image>().sprite = _blank;
        logo.AddComponent<LayoutElement>().preferredHeight = 100;
        // The logo is at most 300 wide and 100 high in layout.
        logo.AddComponent<UILayoutImage>().maxWidth = 300;
        // _mainGui has to be set by now. This is why BuildHeader runs after BuildMainGui in Build.
        logo.AddComponent<Button>().onClick.AddListener(_mainGui.GuiLogo);
        TextChild("Title", left.transform, string.Empty);
        GameObject options = Child("Options", root.transform);
        // The options container starts at half the screen width, to the right of the left
        // container.
        options.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width / 2f, 0);
        var form = go.AddComponent<FormHeader>();
        // FormHeader gets the layout group, not the GameObject, as its OptionsContainer.
        form.OptionsContainer = options.AddComponent<HorizontalLayoutGroup>();
        form.HideOnStart = false;
        // Unlike the other forms, the header stays shown at start and when a catalog is left.
        form.HideOnCatalogExit = false;
    }

    private static void BuildPopUps(Transform ui)
    {
        GameObject slide = Panel("FormPopUpSlideText", ui);
        var slideForm = slide.AddComponent<FormPopUpSlideText>();
        // The slide popup's 400×600 anchor is centred 300 px from the left edge, at half screen
        // height.
        slideForm.Anchor = Rect("Anchor", slide.transform, new Vector2(300, Screen.height / 2f), new Vector2(400, 600));
        GameObject items = Child("Items", slideForm.Anchor);
        items.AddComponent<VerticalLayoutGroup>();
        // The ButtonGroupView sits on the Items column, inside the anchor.
        slideForm.ButtonGroupView = items.AddComponent<ButtonGroupView>();
        ButtonWith("Close", slideForm.Anchor, "Close", slideForm.GuiClosePopup);
        GameObject item = Prefab("MenuItem");
        var itemView = item.AddComponent<ButtonView>();
        // Each menu item's click goes to its own ButtonView.GuiOnClicked.
        item.AddComponent<Button>().onClick.AddListener(itemView.GuiOnClicked);
        itemView.Image = ImageChild("Icon", item.transform);
        itemView.TextLabel = TextChild("Text", item.transform, string.Empty);
        slideForm.ButtonPrefab = item;

        GameObject text = Panel("FormPopUpText", ui);
        var textForm = text.AddComponent<FormPopUpText>();
        GameObject modal = Stretched("Modal", text.transform);
        // A full-screen Image with no sprite assigned serves as the modal overlay behind the
        // popup.
        modal.AddComponent<Image>();
        textForm.ModalOverlay = modal;
        // The popup body is 850×500 and centred on the screen.
        textForm.PositionRoot = Rect("Root", text.transform, new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(850, 500));
        textForm.Title = TextChild("Title", textForm.PositionRoot, string.Empty);
        GameObject scroll = Child("Scroll", textForm.PositionRoot);
        // The field named ScrollRect gets the Scroll object's LayoutElement.
        // LayoutElementMatchChildren on that same object sizes it from the message.
        textForm.ScrollRect = scroll.AddComponent<LayoutElement>();
        textForm.Message = TextChild("Message", scroll.transform, string.Empty);
        // The ContentSizeFitter sits on the message text, so the text resizes itself.
        textForm.Message.gameObject.AddComponent<ContentSizeFitter>();
        scroll.AddComponent<LayoutElementMatchChildren>();
        textForm.ButtonsRoot = Child("Buttons", textForm.PositionRoot);
        Button one = ButtonWith("Button1", textForm.ButtonsRoot.transform, "Ok", textForm.GuiButtonOne);
        Button two = ButtonWith("Button2", textForm.ButtonsRoot.transform, "Cancel", textForm.GuiButtonTwo);
        // Each ButtonComponents pairs a button's GameObject with its "Text" label, so the form can
        // relabel Ok and Cancel.
        textForm.Button1 = new BaseFormPopUpText.ButtonComponents { Button = one.gameObject, Text = LabelOf(one) };
        textForm.Button2 = new BaseFormPopUpText.ButtonComponents { Button = two.gameObject, Text = LabelOf(two) };
        // The "X" close button sits on the popup root, outside the Buttons row.
        textForm.CloseButton = ButtonWith("Close", textForm.PositionRoot, "X", textForm.GuiClosePopup).gameObject;
    }

    private static void BuildLoadScreen(Transform ui)
    {
        GameObject go = Panel("FormLoadScreen", ui);
        var form = go.AddComponent<FormLoadScreen>();
        FormLoadScreenFields(form, go.transform);
    }

    // ---------------------------------------------------------------- form fields

    private static void FormLoginFields(FormLogin form, Transform t)
    {
        form.UsernameInputView = UserInput("Email", t, "Email");
        form.PasswordInputView = UserInput("Password", t, "Password");
        form.SubmitButton = ButtonWith("Submit", t, "Login", form.GuiSubmit);
        // This one switch button, with an empty label, is shared by the password, passcode and
        // offline views through LoginView.
        GameObject switchType = ButtonWith("SwitchLoginType", t, string.Empty, form.GuiSwitchLoginType).gameObject;

        GameObject modalObject = Child("HelpModal", t);
        var modal = modalObject.AddComponent<ModalView>();
        // Root is the modal's inner RectTransform. Its texts and close button all go under it.
        modal.Root = Child("Root", modalObject.transform).GetComponent<RectTransform>();
        modal.Subheader1 = TextChild("Subheader1", modal.Root, string.Empty);
        modal.Message1 = TextChild("Message1", modal.Root, string.Empty);
        modal.Subheader2 = TextChild("Subheader2", modal.Root, string.Empty);
        modal.Message2 = TextChild("Message2", modal.Root, string.Empty);
        ButtonWith("Close", modal.Root, "Close", modal.GuiOnHide);
        // Both help buttons open the same ModalView. They differ only in their eType.
        ButtonHelpView help = HelpButton("Help", t, modal, ButtonHelpView.eType.PasswordHelp);
        ButtonHelpView onlineHelp = HelpButton("OnlineHelp", t, modal, ButtonHelpView.eType.OnlineOffline);
        // The form's HelpButtons list gets both help buttons, in this order.
        form.HelpButtons.Add(help);
        form.HelpButtons.Add(onlineHelp);

        GameObject online = Child("OnlineOffline", t);
        var onlineView = online.AddComponent<OnlineOfflineView>();
        onlineView.Toggle = MakeToggle<Toggle>(online, string.Empty);
        // Set before the listener is added, so the online handler is not called during the build.
        onlineView.Toggle.isOn = true;
        onlineView.Toggle.onValueChanged.AddListener(onlineView.GuiOnValueChangedOnlineButton);
        onlineView.Label = LabelOf(onlineView.Toggle);
        // This overwrites the empty label that MakeToggle gave the toggle.
        onlineView.Label.text = "Online Mode";
        onlineView.OnlineImage = ImageChild("Online", online.transform);
        onlineView.OfflineImage = ImageChild("Offline", online.transform);
        // Only the online image shows at start, which matches isOn being true.
        onlineView.OfflineImage.gameObject.SetActive(false);
        form.OnlineOfflineView = onlineView;

        GameObject error = Child("Error", t);
        var errorView = error.AddComponent<LoginErrorView>();
        errorView.Message = TextChild("Message", error.transform, string.Empty);
        // The error view's button is wired to the error view's own GuiOnErrorButton, not to the
        // form.
        errorView.Button = ButtonWith("Help", error.transform, string.Empty, errorView.GuiOnErrorButton);
        form.LoginErrorView = errorView;

        // The three views are built after the inputs and the switch button, because LoginView
        // copies form.UsernameInputView and form.PasswordInputView.
        form.PasswordView = LoginView<PasswordView>("PasswordView", form, switchType);
        form.PasscodeView = LoginView<PasscodeView>("PasscodeView", form, switchType);
        form.OfflineModeView = LoginView<OfflineModeView>("OfflineView", form, switchType);
        // The password and passcode views share the PasswordHelp button. The offline view gets
        // none.
        form.PasswordView.HelpButton = help;
        form.PasscodeView.HelpButton = help;
    }

    private static T LoginView<T>(string name, FormLogin form, GameObject switchType) where T : LoginAlternateView
    {
        // The view is parented under the login form's own transform.
        T view = Child(name, form.transform).AddComponent<T>();
        view.UsernameInputView = form.UsernameInputView;
        view.PasswordInputView = form.PasswordInputView;
        view.SwitchLoginTypeRoot = switchType;
        return view;
    }

    private static UserInputView UserInput(string name, Transform parent, string label)
    {
        GameObject go = Child(name, parent);
        var view = go.AddComponent<UserInputView>();
        // Stroke is an Image on the same GameObject as the InputField.
        view.Stroke = go.AddComponent<Image>();
        InputField field = go.AddComponent<InputField>();
        view.InputField = field;
        view.Label = TextChild("Label", go.transform, label);
        view.InputFieldText = TextChild("Text", go.transform, string.Empty);
        // The InputField shows its text through the "Text" child that is also stored in
        // InputFieldText.
        field.textComponent = view.InputFieldText;
        // Each input gets its own red material on the built-in UI/Default shader.
        view.ErrorMaterial = new Material(Shader.Find("UI/Default")) { color = Color.red };
        return view;
    }

    private static ButtonHelpView HelpButton(string name, Transform parent, ModalView modal, ButtonHelpView.eType type)
    {
        GameObject go = Child(name, parent);
        var help = go.AddComponent<ButtonHelpView>();
        help.Toggle = MakeToggle<Toggle>(go, "?");
        help.Toggle.onValueChanged.AddListener(help.GuiOnValueChangedHelpButton);
        help.Modal = modal;
        help.Type = type;
        return help;
    }

    private static void FormLoadScreenFields(FormLoadScreen form, Transform t)
    {
        // The load screen starts with "LOADING..." and "0%".
        form.MessageText = TextChild("Message", t, "LOADING...");
        form.ProgressRoot = Child("Progress", t);
        GameObject bar = Child("Bar", form.ProgressRoot.transform);
        // The bar is 800×40. Its fill is stretched over the whole bar.
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 40);
        form.ProgressBarFill = Stretched("Fill", bar.transform).GetComponent<RectTransform>();
        form.ProgressBarFill.gameObject.AddComponent<Image>();
        form.PercentText = TextChild("Percent", form.ProgressRoot.transform, "0%");
    }

    private static void FormFullscreenMediaFields(FormFullscreenMedia form, Transform t, FullscreenMediaGroupView group)
    {
        form.MediaGroupView = group;
        form.Title = TextChild("Title", t, string.Empty);
        form.Description = TextChild("Description", t, string.Empty);
        // This back-button prefab is separate from the one that BuildMediaLibrary makes.
        form.HeaderButtonPrefab = HeaderButtonPrefab("Back", "Back");
    }

    // ---------------------------------------------------------------- prefabs

    private static GameObject HeaderButtonPrefab(string name, string label)
    {
        GameObject go = Prefab(name);
        // UIButton is used here too, so header buttons and ButtonWith buttons share one button
        // type.
        MakeButton<UIButton>(go, label);
        return go;
    }

    private static T TilePrefab<T>(string name) where T : TileButtonView
    {
        GameObject go = Prefab(name);
        // Every tile is a 300×300 prefab with a LayoutElement, so the scroller's layout group
        // arranges copies of it.
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 300);
        go.AddComponent<LayoutElement>();
        T view = go.AddComponent<T>();
        go.AddComponent<Image>();
        // The tile's Button, Image and view share one GameObject. A click calls that view's
        // GuiOnClicked.
        go.AddComponent<Button>().onClick.AddListener(view.GuiOnClicked);
        view.Image = ImageChild("Image", go.transform);
        view.DefaultIcon = ImageChild("DefaultIcon", go.transform).gameObject;
        view.DefaultIconImage = view.DefaultIcon.GetComponent<Image>();
        view.TextLabel = TextChild("Title", go.transform, string.Empty);
        view.Description = TextChild("Description", go.transform, string.Empty);
        view.OfflineOverlay = ImageChild("Offline", go.transform).gameObject;
        // The offline overlay starts hidden.
        view.OfflineOverlay.SetActive(false);
        return view;
    }

    private static GameObject MediaTilePrefab(string name)
    {
        MediaTileView view = TilePrefab<MediaTileView>(name);
        // The share button is a child of the tile, wired to that tile's GuiShare.
        view.ShareButton = ButtonWith("Share", view.transform, "Share", view.GuiShare).gameObject;
        return view.gameObject;
    }

    private static GameObject MenuOptionPrefab(string name)
    {
        GameObject go = Prefab(name);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
        // minWidth 120 matches the prefab's 120×120 size inside layouts.
        go.AddComponent<LayoutElement>().minWidth = 120;
        var view = go.AddComponent<MenuOptionView>();
        Toggle toggle = MakeToggle<Toggle>(go, string.Empty);
        // The adapter's first parameter is ToggleView. CreateDelegate accepts the MenuOptionView
        // target only if it can be assigned to that parameter.
        toggle.onValueChanged.AddListener(Adapt(view, nameof(ToggleViewChanged)));
        view.Image = ImageChild("Image", go.transform);
        view.TextLabel = LabelOf(toggle);
        // Frame holds the GameObject, so the view can show or hide the frame as a whole.
        view.Frame = ImageChild("Frame", go.transform).gameObject;
        return go;
    }

    private static string OptionName(MenuOption.eType type)
    {
        // Capitalises the first letter of the enum name, lowercases the rest and appends "Option".
        // For example, COLOR becomes "C" + "olor" + "Option" = "ColorOption".
        return char.ToUpper(type.ToString()[0]) + type.ToString().Substring(1).ToLower() + "Option";
    }

    private static GameObject CustomizerMenuPrefab()
    {
        GameObject go = Prefab("CustomizerMenu");
        go.AddComponent<VerticalLayoutGroup>();
        var view = go.AddComponent<CustomizerMenuView>();
        GameObject collapse = Child("Collapse", go.transform);
        var collapseView = collapse.AddComponent<CollapseToggleView>();
        collapseView.Toggle = MakeToggle<Toggle>(collapse, string.Empty);
        // Starts on. It is set before the listener is added, so the handler does not fire during
        // the build.
        collapseView.Toggle.isOn = true;
        collapseView.Toggle.onValueChanged.AddListener(Bind(collapseView, "GuiOnValueChangedToggle"));
        // Arrow takes the RectTransform of the Arrow image.
        collapseView.Arrow = ImageChild("Arrow", collapse.transform).rectTransform;
        view.Header = TextChild("Header", collapse.transform, string.Empty);
        view.Header2 = TextChild("Header2", collapse.transform, string.Empty);
        view.Subheader = TextChild("Subheader", go.transform, string.Empty);
        GameObject list = Child("List", go.transform);
        list.AddComponent<VerticalLayoutGroup>();
        list.AddComponent<ToggleGroup>();
        // ListRoot and the collapse popup are the same List object, so collapsing hides the list.
        view.ListRoot = list.GetComponent<RectTransform>();
        collapseView.PopUp = list;

        // The group prefab is a separate prefab that the menu view copies through SubgroupPrefab.
        GameObject group = Prefab("Group");
        var groupView = group.AddComponent<MenuGroupView>();
        groupView.Header = TextChild("Header", group.transform, string.Empty);
        GameObject grid = Child("Grid", group.transform);
        // The grid is 560 wide, with a cell height of 130 and a cell width of 0 as set.
        // UIFlexibleGridLayout sits on the same object.
        grid.GetComponent<RectTransform>().sizeDelta = new Vector2(560, 0);
        grid.AddComponent<GridLayoutGroup>().cellSize = new Vector2(0, 130);
        grid.AddComponent<UIFlexibleGridLayout>();
        groupView.GroupParent = grid.GetComponent<RectTransform>();
        view.SubgroupPrefab = group;
        return go;
    }

    // ---------------------------------------------------------------- helpers

    private static T Manager<T>(Action<T> setup = null) where T : Component
    {
        // The object is named after the type, for example "EventManager".
        var go = new GameObject(typeof(T).Name);
        // The object is inactive before AddComponent. In Unity, Awake then waits until activation,
        // after setup has set the fields.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        // setup is optional. Without it, the component wakes with its defaults.
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    private static GameObject Root(string name, bool isUI)
    {
        // UI roots get a RectTransform from the start. Other roots get a plain Transform.
        return isUI ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
    }

    /// <summary>A prefab: not in the live scene; the forms Instantiate it.</summary>
    private static GameObject Prefab(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        Engine.MakePrefab(go);
        return go;
    }

    private static GameObject Child(string name, Transform parent)
    {
        // Every child is created with a RectTransform, even when it holds no UI component.
        var go = new GameObject(name, typeof(RectTransform));
        // worldPositionStays is false, so the child keeps its local defaults and starts at the
        // parent's origin.
        go.transform.SetParent(parent, false);
        return go;
    }

    private static GameObject Stretched(string name, Transform parent)
    {
        GameObject go = Child(name, parent);
        var rect = go.GetComponent<RectTransform>();
        // Anchors from (0, 0) to (1, 1) with a zero sizeDelta make the child fill its parent
        // exactly.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        return go;
    }

    /// <summary>A full-screen form panel under the canvas.</summary>
    private static GameObject Panel(string name, Transform canvas)
    {
        return Stretched(name, canvas);
    }

    private static RectTransform Rect(string name, Transform parent, Vector2 screenPosition, Vector2 size)
    {
        var rect = Child(name, parent).GetComponent<RectTransform>();
        rect.sizeDelta = size;
        // The position is set after parenting and is in world space. Under the overlay canvas that
        // means screen pixels. For example, (960, 540) is the centre of a 1920×1080 screen.
        rect.position = new Vector3(screenPosition.x, screenPosition.y, 0);
        return rect;
    }

    private static Text TextChild(string name, Transform parent, string text)
    {
        Text component = Child(name, parent).AddComponent<Text>();
        component.text = text;
        return component;
    }

    private static Image ImageChild(string name, Transform parent)
    {
        Image image = Child(name, parent).AddComponent<Image>();
        image.sprite = _blank;
        return image;
    }

    private static T MakeButton<T>(GameObject go, string label) where T : Button
    {
        // The Image goes on before the button, so the button has a graphic on the same object.
        go.AddComponent<Image>();
        T button = go.AddComponent<T>();
        // The label child is always named "Text". LabelOf depends on that name.
        TextChild("Text", go.transform, label);
        return button;
    }

    private static T MakeToggle<T>(GameObject go, string label) where T : Toggle
    {
        go.AddComponent<Image>();
        T toggle = go.AddComponent<T>();
        // Set before any listener exists, so callers start from a toggle that is off and has
        // raised no change.
        toggle.isOn = false;
        TextChild("Text", go.transform, label);
        return toggle;
    }

    /// <summary>The "Text" child that MakeButton/MakeToggle give a button or toggle.</summary>
    private static Text LabelOf(Component control)
    {
        // If no child is named "Text", Find returns null and this throws.
        return control.transform.Find("Text").GetComponent<Text>();
    }

    private static Button ButtonWith(string name, Transform parent, string label, UnityAction onClick)
    {
        // Every ButtonWith button is a UIButton with an Image and a "Text" label. The caller's
        // action is its only listener.
        Button button = MakeButton<UIButton>(Child(name, parent), label);
        button.onClick.AddListener(onClick);
        return button;
    }

    private static UIToggle UIToggleWith(string name, Transform parent, string label, UnityAction<bool> onChanged)
    {
        UIToggle toggle = MakeToggle<UIToggle>(Child(name, parent), label);
        // The listener receives the new isOn value directly, with no adapter.
        toggle.onValueChanged.AddListener(onChanged);
        return toggle;
    }

    /// <summary>
    /// A scroll view: the ScrollRect (with ScrollRectExtension) on the named object, a Content child
    /// with a layout group and a ContentSizeFitter.
    /// </summary>
    private static ScrollRect Scroller(string name, Transform parent, Vector2 size, bool vertical, out RectTransform content)
    {
        GameObject go = Child(name, parent);
        go.GetComponent<RectTransform>().sizeDelta = size;
        // The Image on the scroll object is left without a sprite.
        go.AddComponent<Image>();
        // As Unity's default scroll view: a stretched Viewport with its pivot at the top left, and
        // the Content in it with the same pivot, so the content's position counts from that corner.
        RectTransform viewport = Stretched("Viewport", go.transform).GetComponent<RectTransform>();
        viewport.pivot = new Vector2(0, 1);
        GameObject contentObject = Child("Content", viewport);
        content = contentObject.GetComponent<RectTransform>();
        // Anchors and pivot both sit at the top left, so Content grows downward and to the right
        // from the viewport's corner.
        content.anchorMin = content.anchorMax = content.pivot = new Vector2(0, 1);
        // The Content starts at the full scroller size. The fitter below then resizes it only
        // along the scrolling axis, so the other axis keeps this size.
        content.sizeDelta = size;
        if (vertical)
        {
            contentObject.AddComponent<VerticalLayoutGroup>();
        }
        else
        {
            contentObject.AddComponent<HorizontalLayoutGroup>();
        }
        ContentSizeFitter fitter = contentObject.AddComponent<ContentSizeFitter>();
        if (vertical)
        {
            // A vertical list grows in height to fit its children. A horizontal strip grows in
            // width.
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        else
        {
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        ScrollRect scroll = go.AddComponent<ScrollRect>();
        scroll.content = content;
        scroll.viewport = viewport;
        scroll.vertical = vertical;
        // Only one scrolling direction is ever enabled.
        scroll.horizontal = !vertical;
        if (vertical)
        {
            // Only vertical scrollers get a scrollbar child and ScrollRectExtension. Horizontal
            // ones have neither.
            GameObject bar = Child("Scrollbar", go.transform);
            scroll.verticalScrollbar = bar.AddComponent<Scrollbar>();
            go.AddComponent<ScrollRectExtension>();
        }
        return scroll;
    }

    /// <summary>
    /// A listener that calls the named bool handler on the target whatever its visibility, as a
    /// scene's persistent call does. The delegate's target is the component itself, so Instantiate
    /// points it at the copy.
    /// </summary>
    private static UnityAction<bool> Bind(object target, string method)
    {
        // Finds public or non-public instance methods on the target's runtime type. A private
        // method declared only on a base class is not returned.
        MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // The handler must match void(bool) to bind. If it does not, or if info is null,
        // CreateDelegate throws while the scene is built.
        return (UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityAction<bool>), target, info);
    }

    /// <summary>
    /// A bool listener closed over its target for a handler that takes no argument (static, so the
    /// delegate's target is the component and Instantiate can remap it).
    /// </summary>
    private static UnityAction<bool> Adapt(object target, string adapter)
    {
        // The adapter is looked up as a non-public static method of Scene itself, by name.
        MethodInfo info = typeof(Scene).GetMethod(adapter, BindingFlags.Static | BindingFlags.NonPublic);
        // CreateDelegate binds target to the adapter's first parameter. Adapt(view,
        // nameof(ToggleViewChanged)) therefore yields a bool listener that calls
        // ToggleViewChanged(view, isOn).
        return (UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityAction<bool>), target, info);
    }

    /// <summary>
    /// Ignores isOn and forwards every change to the view's parameterless handler.
    /// </summary>
    private static void ToggleViewChanged(ToggleView view, bool isOn)
    {
        view.GuiOnValueChanged();
    }

    /// <summary>
    /// Like ToggleViewChanged, it calls ToggleView on both on and off changes.
    /// </summary>
    private static void CatalogViewToggled(CatalogView view, bool isOn)
    {
        view.ToggleView();
    }
}
