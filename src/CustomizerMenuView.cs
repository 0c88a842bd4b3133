/*
 * Builds a customizer menu from Menu data. Each group becomes a spawned group view under ListRoot,
 * and each option becomes a spawned option view whose toggle joins the ListRoot ToggleGroup. A
 * press runs through the option's callback into OnMenuOptionPressed, which updates the header and
 * passes the previous and new option to FormCustomizer before recording the new active option.
 * Separately, when a toggle turns on, its index is written to the Menu's SelectedIndex. Awake must
 * run before Initialize, because the toggle group it finds is used while options are built.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomizerMenuView : BaseView
{
	public GameObject SubgroupPrefab;

	public Text Header;
	public Text Header2;
	public Text Subheader;

	public RectTransform ListRoot;

	public MenuOptionView ActiveMenuOption
	{
		get { return _activeMenuOption; }
	}

	public Menu Data
	{
		get { return _data; }
	}

    public string ActiveMenuItemName
    {
        get { return ActiveMenuOption.Data.Label; }
    }

    public string HeaderText
    {
        get { return Header.text; }
    }

	protected MenuOptionView _activeMenuOption;
	protected Menu _data;

	protected List<MenuGroupView> _menuGroupViews = new List<MenuGroupView>();
	protected List<MenuOptionView> _menuOptionViews = new List<MenuOptionView>();

    /// <summary>
    /// Counts registered toggles so each gets a sequential index. It starts at -1 so the first
    /// toggle gets 0. Only options with a Toggle are counted, so the index can differ from the
    /// option's position in _menuOptionViews.
    /// </summary>
    private int _toggleIndex = -1;

	private ToggleGroup _toggleGroup;
	private CollapseToggleView _collapseView;

	protected override void Awake()
	{
		base.Awake();
		_toggleGroup = ListRoot.GetComponent<ToggleGroup>();
	}

	/// <summary>
	/// Resets the toggle counter but not the view lists, so a second Initialize appends to the
	/// groups and options already spawned. The default item is activated only after every group is
	/// built, and the collapse view is found last, so CollapseMenu needs Initialize to have run
	/// first.
	/// </summary>
	public void Initialize(Menu data)
	{
		_data = data;
		_toggleIndex = -1;

        SetHeaderText(null);

        Subheader.text = data.Subheader;

		foreach (MenuGroup menuGroup in data.MenuGroups)
		{
			InitializeMenuGroup(menuGroup);
		}

        ActivateDefaultMenuItem();
		_collapseView = GetComponentInChildren<CollapseToggleView>();
	}

    public void CollapseMenu()
    {
        _collapseView.HideMenu();
    }

    /// <summary>
    /// Selects the first active option in spawn order and runs its behavior with no previous
    /// option. If no option is active, nothing happens.
    /// </summary>
    public void ActivateDefaultMenuItem()
    {
        // Turn the item on and activate its behavior
        foreach (MenuOptionView menuOptionView in _menuOptionViews)
        {
            if (menuOptionView.IsActive())
            {
                menuOptionView.SetIsSelected(true);
                HandleMenuOptionPressed(null, menuOptionView);
                break;
            }
        }
    }

	/// <summary>
	/// Works like ActivateDefaultMenuItem but matches by option id. Returns false when no active
	/// option has that id.
	/// </summary>
	public bool ActivateMenuItem(long menuItemID)
	{
		// Turn the item on and activate its behavior
		foreach (MenuOptionView menuOptionView in _menuOptionViews)
		{
			if (menuOptionView.IsActive() && menuOptionView.OptionId == menuItemID)
			{
				menuOptionView.SetIsSelected(true);
				HandleMenuOptionPressed(null, menuOptionView);
				return true;
			}
		}

		return false;
	}

    public void TurnOnActiveMenuItem()
    {
        // Turn the item on in the UI, but do not activate its behavior
        _activeMenuOption.SetIsSelected(true);

        // Turns off any other active option still showing as on, so only the remembered option
        // looks selected. This needs _activeMenuOption to have been set by an earlier press.
        foreach (MenuOptionView menuOptionView in _menuOptionViews)
        {
            if (menuOptionView.IsOn() && menuOptionView != _activeMenuOption && menuOptionView.IsActive())
            {
                menuOptionView.SetIsSelected(false);
            }
        }
    }

    /// <summary>
    /// Every option with the id is affected, not just the first.
    /// </summary>
    public void SetIsMenuOptionsShown(long id, bool isShown)
    {
        foreach (MenuOptionView view in _menuOptionViews)
        {
            if (view.OptionId == id)
            {
                view.SetIsShown(isShown);
            }
        }
    }

    public override void ForceUpdate()
    {
        foreach (MenuGroupView view in _menuGroupViews)
        {
            view.ForceUpdate();
        }
    }

	public void ShowAllMenuOptions()
	{
		foreach (MenuOptionView menuOptionView in _menuOptionViews)
		{
			menuOptionView.Show();
		}
	}

    /// <summary>
    /// Reached through SendMessageUpwards from a child collapse toggle. While re-selecting,
    /// FormCustomizer's IgnoreMenuPresses is raised so the toggle changes made here are not treated
    /// as user presses. The scroll rect is refreshed whether the menu opened or closed.
    /// </summary>
    public override void OnChildSetActive(bool isOn)
    {
        if (isOn)
        {
            FormCustomizer.Instance.IgnoreMenuPresses = true;
            TurnOnActiveMenuItem();
            FormCustomizer.Instance.IgnoreMenuPresses = false;
        }

        FormCustomizer.Instance.UpdateScrollRect();
    }

	/// <summary>
	/// A toggle turning off is ignored, so within a toggle group each switch is handled once, by
	/// the option turning on. The previous option is passed along before _activeMenuOption is
	/// overwritten.
	/// </summary>
	private void OnMenuOptionPressed(bool isOn, MenuOptionView menuOptionView)
	{
        if (!isOn)
        {
            return;
        }

        HandleMenuOptionPressed(_activeMenuOption, menuOptionView);
        _activeMenuOption = menuOptionView;
    }

    private void HandleMenuOptionPressed(MenuOptionView previousMenuOption, MenuOptionView newMenuOption)
    {
        SetHeaderText(newMenuOption.Data);
        FormCustomizer.Instance.OnMenuOptionPressed(previousMenuOption, newMenuOption);
    }

	private void OnToggleChanged(Toggle toggle, int index)
	{
		if (toggle.isOn)
		{
			_data.SelectedIndex = index;
		}
	}

	/// <summary>
	/// Header always shows the menu header, and Header2 appends " - Label" when the option has a
	/// label. For example, menu header "Paint" with option "Red" reads "Paint" followed by " -
	/// Red". A null option clears Header2.
	/// </summary>
	private void SetHeaderText(MenuOption menuOption)
	{
		Header.text = _data.Header;

		if (menuOption != null && !string.IsNullOrEmpty(menuOption.Label))
		{
			Header2.text = " - " + menuOption.Label;
        }
        else
        {
            Header2.text = string.Empty;
        }
	}

	private MenuGroupView SpawnGroupView()
	{
		GameObject newSubgroup = GameObject.Instantiate(SubgroupPrefab);
		return newSubgroup.GetComponent<MenuGroupView>();
	}

	/// <summary>
	/// Null when the option's type has no prefab; GetMenuOptionPrefab has logged it.
	/// </summary>
	private GameObject SpawnMenuItem(MenuOption menuOption)
	{
		GameObject prefab = CustomizerManager.Instance.GetMenuOptionPrefab(menuOption.Type);
		return prefab == null ? null : GameObject.Instantiate(prefab);
	}

	/// <summary>
	/// Each group view is recorded, initialized with its group and parented under ListRoot before
	/// its options are added.
	/// </summary>
	private void InitializeMenuGroup(MenuGroup menuGroup)
	{
		MenuGroupView groupView = SpawnGroupView();
		_menuGroupViews.Add(groupView);
		groupView.Initialize(menuGroup);
		groupView.transform.SetParent(ListRoot);

		foreach (MenuOption menuOption in menuGroup.MenuOptions)
		{
			InitializeMenuOption(menuOption, groupView);
		}
	}

	/// <summary>
	/// An option whose type has no prefab is skipped entirely: it gets no view, no list entry and
	/// no toggle index.
	/// </summary>
	private void InitializeMenuOption(MenuOption menuOption, MenuGroupView groupView)
	{
		GameObject newMenuItem = SpawnMenuItem(menuOption);
		if (newMenuItem == null)
		{
			return;
		}
		groupView.AddItemToGroup(newMenuItem);

		var menuOptionView = newMenuItem.GetComponent<MenuOptionView>();
		var action = new ActionRequestData<bool, MenuOptionView>(OnMenuOptionPressed, menuOptionView);
		menuOptionView.Initialize(menuOption, action);
		_menuOptionViews.Add(menuOptionView);

		if (_toggleGroup != null && menuOptionView.Toggle != null)
		{
			_toggleGroup.RegisterToggle(menuOptionView.Toggle);
			menuOptionView.Toggle.group = _toggleGroup;

			_toggleIndex++;

			// Copies the counter into a local so each listener keeps its own index rather than the
			// counter's final value.
			int index = _toggleIndex;
			menuOptionView.Toggle.onValueChanged.AddListener((isOn) => 
			{
				OnToggleChanged(menuOptionView.Toggle, index);
			});
		}
	}
}
