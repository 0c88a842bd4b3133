/*
 * Drives the product customizer screen as a singleton form. Initialize rebuilds one
 * CustomizerMenuView per Menu under MenuRoot, restores the saved selection for the current catalog
 * and shown product (or each menu's default), and collapses the menus. OnMenuOptionPressed applies
 * a chosen option's customization actions to the model shown in FormViewer3D, after undoing the
 * previous option's exclusions. BatchForceUpdate merges layout refreshes into one end-of-frame
 * pass. Flags block presses while menus are built or shown, and record whether anything changed so
 * DoHide can report it to FormMainGUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FormCustomizer : FormBase
{
    #region Fields

    private static FormCustomizer _instance;

    /// <summary>
    /// Set by any handled press, cleared in DoShow and reported to FormMainGUI in DoHide.
    /// </summary>
    private bool                        _didChangeCustomization;
    private bool                        _ignoreMenuPresses;
    /// <summary>
    /// True only during Initialize's restore loop; presses handled then skip undoing the previous
    /// option.
    /// </summary>
    private bool                        _ignoreUpdatingUI;
    /// <summary>
    /// Keeps BatchForceUpdate from starting a second coroutine before the first has finished.
    /// </summary>
    private bool                        _isBatchForceUpdating;

    private SavedCustomization          _savedCustomization;

    private ScrollRectExtension         _scrollRectExtension;

    private List<Menu>                  _menus = new List<Menu>();
    private List<CustomizerMenuView>    _menuViews = new List<CustomizerMenuView>();


    public Transform    MenuRoot;
    public GameObject   prefabExitBttn;
    public GameObject   prefabShareBttn;
    public RectTransform Pivot;
    public ScrollRect ScrollRect;

    #endregion // Fields


    #region Properties

    public static FormCustomizer Instance
    {
        get { return _instance; }
    }

    public bool IgnoreMenuPresses { get { return _ignoreMenuPresses; } set { _ignoreMenuPresses = value; } }
    public SavedCustomization SavedCustomization { get{ return _savedCustomization; } }

    #endregion // Properties

    #region MonoBehaviour

    protected override void Awake()
    {
        _instance = this;
        _scrollRectExtension = ScrollRect.GetComponent<ScrollRectExtension>();
        base.Awake();
    }

    #endregion // MonoBehaviour

    #region General

    /// <summary>
    /// Deletes the stored customization for the shown product in the current catalog, drops the
    /// cached copy, and sets every menu back to its default item.
    /// </summary>
    public void ResetCustomizations()
    {
        LocalCatalogData catalogData = LocalUserDataManager.Instance.GetCatalogData(FormMultiCatalog.Instance.CurrentCatalog);

        if (catalogData != null)
        {
            catalogData.RemoveCustomization(FormProductCatalog.Instance.ShownProduct);
        }

        _savedCustomization = null;

        foreach (CustomizerMenuView view in _menuViews)
        {
            view.ActivateDefaultMenuItem();
        }
    }

    /// <summary>
    /// Presses are processed during the restore loop, because DoInitialize has already cleared
    /// _ignoreMenuPresses, but the previous option's exclusions are not undone while
    /// _ignoreUpdatingUI is set.
    /// </summary>
    public void Initialize(List<Menu> menus)
    {
        DoInitialize(menus);

        _ignoreUpdatingUI = true;
        _savedCustomization = LocalUserDataManager.Instance
                              .GetSavedCustomization(FormMultiCatalog.Instance.CurrentCatalog, 
                                                     FormProductCatalog.Instance.ShownProduct);

        foreach (CustomizerMenuView view in _menuViews)
        {
            ApplySavedOrDefault(view);

            view.CollapseMenu();
        }

        BatchForceUpdate();
        _ignoreUpdatingUI = false;
    }

    /// <summary>
    /// When there is no save for this menu, or ActivateMenuItem returns false for the saved id, the
    /// menu's default item is activated.
    /// </summary>
    private void ApplySavedOrDefault( CustomizerMenuView view )
    {
        bool foundSave = false;

        if (_savedCustomization != null)
        {
            SavedMenuItem savedComponent = _savedCustomization.GetCustomizationComponent(view.Data.Id);
            if (savedComponent != null )
            {
                foundSave = view.ActivateMenuItem( savedComponent.SelectedMenuItemId );
            }
        }

        if (!foundSave)
        {
            view.ActivateDefaultMenuItem();
        }
    }

    public void OnMenuOptionPressed(MenuOptionView previousMenuOption, MenuOptionView newMenuOption)
    {
        if (_ignoreMenuPresses) { return;  }
        // Pressing the already selected option does nothing and does not count as a change.
        if (previousMenuOption == newMenuOption) { return; }

        _didChangeCustomization = true;

        bool batchForceUpdateCanvas = false;

        // The previous option is undone before the new one is applied, so an option excluded by
        // both ends up hidden. Example: A hides option 7, then B, which also hides 7, is pressed.
        // Undoing A shows 7, and applying B hides it again.
        if (_ignoreUpdatingUI == false)
        {
            batchForceUpdateCanvas = UndoMenuOption(previousMenuOption);
        }

        foreach (CustomizationAction action in newMenuOption.Data.CustomizationActions)
        {
            switch (action.Type)
            {
                case CustomizationAction.eType.CHANGE_MATERIAL_PROPERTIES:
                    action.MaterialData.Apply();
                    break;

                case CustomizationAction.eType.EXCLUDE_OPTIONS:
                    batchForceUpdateCanvas = true;
                    HideMenuOption(action.ExcludedMenuOptionId);
                    break;

                case CustomizationAction.eType.SWAP_MESH:
                    ChangeMesh(action.MeshName);
                    break;

                case CustomizationAction.eType.TOGGLE_MESH:
                    ToggleMesh(action.MeshName);
                    break;
            }
        }

        // Only exclusions change which options are listed, so only they request a layout refresh.
        if (batchForceUpdateCanvas)
        {
            BatchForceUpdate();
        }
    }

    // NOTE - ONLY EXCLUDE CAN BE UNDONE (nothing is different with materials and you can't undo a swap, only set to a new one)
    private bool UndoMenuOption( MenuOptionView menuOption )
    {
        // Null means there was no earlier selection, so there is nothing to undo.
        if (menuOption == null) { return false; }

        bool batchForceUpdateCanvas = false;

        foreach (CustomizationAction action in menuOption.Data.CustomizationActions)
        {
            switch (action.Type)
            {
                case CustomizationAction.eType.CHANGE_MATERIAL_PROPERTIES:
                    //nothing
                    break;

                case CustomizationAction.eType.EXCLUDE_OPTIONS:
                    batchForceUpdateCanvas = true;
                    ShowMenuOption(action.ExcludedMenuOptionId);
                    break;

                case CustomizationAction.eType.SWAP_MESH:
                    //nothing
                    break;

                case CustomizationAction.eType.TOGGLE_MESH:
                    //nothing
                    break;
            }
        }

        return batchForceUpdateCanvas;
    }

    public void ChangeMesh(string meshName)
    {
        if (string.IsNullOrEmpty(meshName))
        {
            Debug.LogError("Cannot swap a mesh if the MeshName is null");
            return;
        }

        GameObject shownModel = FormViewer3D.Instance.ShownEntity.GameObject;

        Transform meshToShow = Helper.FindChildByName(shownModel.transform, meshName, eSearchMode.AllChildren, false);

        if (meshToShow == null)
        {
            Debug.LogError("Cannot find mesh to swap with name '" + meshName + "'"); 
            return;
        }

        // Acts as a swap: every direct child of the found mesh's parent except the one named
        // meshName is hidden.
        Helper.HideAllChildrenExcept(meshToShow.parent, meshName, eSearchMode.FirstLevel, false);
    }

    public void ToggleMesh(string meshName)
    {
        GameObject shownModel = FormViewer3D.Instance.ShownEntity.GameObject;

        Helper.ToggleMesh(shownModel, meshName);
    }

    public void UpdateScrollRect()
    {
        _scrollRectExtension.RecalculateIsActive();
    }

    #endregion // General

    #region GUI

    public void GuiExit()
    {
        Hide();
    }

    #endregion // GUI

    #region BaseForm
    /// <summary>
    /// Calls the base DoHide directly, so this class's DoHide override and its ReturnFromCustomizer
    /// call do not run on this path.
    /// </summary>
    protected override void OnStartDoHide()
    {
        base.DoHide();
    }

    protected override void DoShow()
    {
        // Presses are ignored while each view turns its active item back on, so restoring the
        // selection is not treated as a change.
        _ignoreMenuPresses = true;
        base.DoShow();

        _didChangeCustomization = false;
        FormViewer3D.Instance.SetPivotPoint(Pivot.position);

        foreach (CustomizerMenuView customMenu in _menuViews)
        {
            customMenu.TurnOnActiveMenuItem();
        }

        // A value of 1 puts the vertical scrollbar at the top.
        ScrollRect.verticalScrollbar.value = 1f;

        _ignoreMenuPresses = false;

        UIMenuItem bttnShare = new UIMenuItem( prefabShareBttn, null );
        UIMenuItem bttnExit = new UIMenuItem( prefabExitBttn, GuiExit );

        FormHeader.Instance.Initialize( new[] { bttnShare, bttnExit } );
    }

    #endregion // BaseForm

    #region Private
    /// <summary>
    /// Old views are destroyed before new ones are made. The canvas is laid out before the scroll
    /// extension updates, so the extension works from the new content.
    /// </summary>
    protected void DoInitialize(List<Menu> menus)
    {
        _ignoreMenuPresses = true;
        DestroyComponents();
        _menus = menus;
        CreateCustomizerComponents();
        CanvasHelper.ForceUpdate();
        _scrollRectExtension.ForceUpdate();
        _ignoreMenuPresses = false;
    }

    protected override void DoHide()
    {
        FormMainGUI.Instance.ReturnFromCustomizer(_didChangeCustomization);

        base.DoHide();
    }

    protected void CreateCustomizerComponents()
    {
        foreach (Menu customMenu in _menus)
        {
            _menuViews.Add( CustomizerManager.Instance.CreateMenu( customMenu, MenuRoot ) );
        }
    }

    /// <summary>
    /// Several requests in one frame produce one coroutine. Example: three exclusion presses in a
    /// frame give a single refresh at end of frame.
    /// </summary>
    private void BatchForceUpdate()
    {
        if (!_isBatchForceUpdating)
        {
            _isBatchForceUpdating = true;
            StaticCoroutine.Instance.StartCoroutine(IEBatchForceUpdate());
        }
    }

    private IEnumerator IEBatchForceUpdate()
    {
        // Waiting until end of frame lets every press in the current frame be handled before the
        // refresh.
        yield return new WaitForEndOfFrame();

        foreach (CustomizerMenuView view in _menuViews)
        {
            view.ForceUpdate();
        }

        CanvasHelper.ForceUpdate();
        _isBatchForceUpdating = false;
    }

    private void HideMenuOption(long menuOptionId)
    {
        SetMenuOptionIsShown(menuOptionId, false);
    }

    private void ShowMenuOption(long menuOptionId)
    {
        SetMenuOptionIsShown(menuOptionId, true);
    }

    /// <summary>
    /// Sent to every view, since the option id may belong to any menu.
    /// </summary>
    private void SetMenuOptionIsShown(long menuOptionId, bool isShown)
    {
        foreach (CustomizerMenuView menu in _menuViews)
        {
            menu.SetIsMenuOptionsShown(menuOptionId, isShown);
        }
    }


    /// <summary>
    /// Both lists are replaced and MenuRoot's children destroyed, so no old views remain.
    /// </summary>
    private void DestroyComponents()
    {
        _menuViews = new List<CustomizerMenuView>();
        _menus = new List<Menu>();

        Helper.DestroyAllChildren( MenuRoot );
    }

    #endregion //Private
}
