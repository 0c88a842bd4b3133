/*
 * Shows a list of products as toggles in a button group and opens the 3D viewer when a toggle is
 * switched on. Show stores the list, hides the side menu, creates one catalog item per product
 * wired to OnCatalogItemOn, and scrolls to the top. The scroll extension reports which item index
 * range is visible, and each product's thumbnail is told whether it is shown or hidden. Hiding the
 * menu marks every thumbnail hidden. OnExitCatalog destroys the group and clears the list and the
 * shown product.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class FormProductCatalog : FormBase
{
    private static FormProductCatalog _instance;

    public ButtonGroupView GroupView;
    public GameObject CatalogItemPrefab;
    public GameObject SideMenuRoot;
    public ScrollRect ScrollRect;
    public RectTransform RightSideAnchor;

    protected ScrollRectExtension _scrollRectExtension;
    protected List<Product> _products = new List<Product>();
    protected Product _shownProduct;

    public static FormProductCatalog Instance { get { return _instance; } }
    public List<Product> Products { get { return _products; } }
    public Product ShownProduct { get { return _shownProduct; } }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
        _scrollRectExtension = ScrollRect.GetComponent<ScrollRectExtension>();
        // The listener is registered once here. GetComponent returns null if the ScrollRect has no
        // ScrollRectExtension, so this line needs that component.
        _scrollRectExtension.SetOnShownChildrenChangedListener(OnShownChildrenChanged);
    }

    public void Show(List<Product> products)
    {
        DoShow(products);
    }

    public void GuiShowMenu()
    {
        SetSideMenuShown(true);
    }

    public void GuiHideMenu()
    {
        SetSideMenuShown(false);
    }

    public override void OnExitCatalog()
    {
        GroupView.Destroy();
        _products = new List<Product>();
        _shownProduct = null;

        base.OnExitCatalog();
    }

    protected void DoShow(List<Product> products)
    {
        DoShow();

        _products = products;
        // Hiding the menu also calls OnHidden on every thumbnail in the new list.
        GuiHideMenu();
        SetUpScroller();
    }

    protected override void DoShow()
    {
        base.DoShow();
        EnableShownProductToggle();
    }

    private void EnableShownProductToggle()
    {
        // IndexOf returns -1 when nothing is shown yet (null) or the shown product is not in the
        // current list, so no toggle is switched on.
        Int32 shownIndex = _products.IndexOf(ShownProduct);
        if (shownIndex >= 0)
        {
            GroupView.SetItemIsOn(shownIndex, true);
        }
    }

    private void SetUpScroller()
    {
        for (Int32 i = 0; i < _products.Count; ++i)
        {
            Product product = _products[i];

            GameObject catalogRecord = Instantiate(CatalogItemPrefab);
            ToggleView catalogItemToggle = catalogRecord.GetComponent<ToggleView>();

            // The toggle is redrawn when the thumbnail's sprite arrives later.
            product.Thumbnail.SetOnSpriteUpdatedCallback(catalogItemToggle.OnSpriteUpdated);

            ActionRequestData<bool, Product> actionData = new ActionRequestData<bool, Product>(OnCatalogItemOn, product);
            catalogItemToggle.Initialize(product.Thumbnail, Color.white, product.Name, actionData);

            GroupView.AddItemToGroup(catalogRecord);

            // Only the first record is marked selected.
            if (i == 0)
            {
                catalogItemToggle.SetIsSelected(true);
            }
        }

        // Visibility is recalculated only when at least one item exists.
        if (_products.Count > 0)
        {
            _scrollRectExtension.RecalculateIsActive();
        }

        //Setting this to 1f will put the first record at the top of the scrollview.
        ScrollRect.verticalNormalizedPosition = 1f;
    }

    private void OnCatalogItemOn(bool isOn, Product product)
    {
        // Switching a toggle off, or on for the product already shown, returns early, so the same
        // model is not spawned again.
        if (!isOn || _shownProduct == product)
        {
            return;
        }

        _shownProduct = product;

        // Pop-ups are hidden and the viewer is shown before the model is requested by id and model
        // version.
        PopUpManager.Instance.HideAllPopUps();
        FormViewer3D.Instance.Show();
        ModelManager.Instance.SpawnModel(product.Id, product.ModelVersion);
    }

    private void SetSideMenuShown(Boolean isShown)
    {
        SideMenuRoot.SetActive(isShown);
        if (isShown)
        {
            EnableShownProductToggle();
            // The anchor min and max are set to the same point, the top-left corner (0,1) while
            // the menu is open and the top-right corner (1,1) while it is closed.
            RightSideAnchor.anchorMax = new Vector2(0.0f, 1.0f);
            RightSideAnchor.anchorMin = new Vector2(0.0f, 1.0f);
        }
        else
        {
            RightSideAnchor.anchorMax = new Vector2(1.0f, 1.0f);
            RightSideAnchor.anchorMin = new Vector2(1.0f, 1.0f);
        }
        if (!isShown)
        {
            foreach (Product product in _products)
            {
                product.Thumbnail.OnHidden();
            }
        }
    }

    /// <summary>
    /// The range is inclusive at both ends. For example, bottomIndex 2 and topIndex 5 call OnShown
    /// on products 2 to 5 on every call. Any other product whose thumbnail is still shown gets
    /// OnHidden.
    /// </summary>
    private void OnShownChildrenChanged(Int32 bottomIndex, Int32 topIndex)
    {
        for(Int32 i = 0; i < _products.Count; i ++)
        {
            if (i >= bottomIndex && i <= topIndex)
            {
                _products[i].Thumbnail.OnShown();
            }
            else
            {
                if (_products[i].Thumbnail.IsShown)
                {
                    _products[i].Thumbnail.OnHidden();
                }
            }
        }
    }
}
