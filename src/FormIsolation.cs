/*
 * Lists the entries of an IsolationCollection as toggle views, and turning one off or on hides or
 * shows the matching named child of the entity shown in FormViewer3D. Initialize rebuilds the
 * views, Show marks every view selected, and Reset reactivates every child before hiding the form.
 * While these run, _ignoreMenuOptionPresses is raised so that the selection callbacks they trigger
 * do not reach the scene; only user presses in between toggle children. Each view's MenuOption
 * carries exactly one CustomizationAction whose MeshName is the child to toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using P31RestKit;

public class FormIsolation : FormBase
{
    public GameObject IsolationOptionPrefab;
    public Transform MenuRoot;
    public ScrollRect ScrollRect;

    private static FormIsolation _instance;
    private ScrollRectExtension _scrollRectExtension;
    private IsolationCollection _isolationCollection;
    private List<MenuOptionView> _menuOptionViews = new List<MenuOptionView>();
    /// <summary>
    /// Stays true only for the duration of Initialize, Show and Reset, so GuiOnIsolationOptionOn
    /// drops callbacks raised by those calls.
    /// </summary>
    private bool _ignoreMenuOptionPresses;

    public static FormIsolation Instance
    {
        get { return _instance; }
    }

    protected override void Awake()
    {
        // The instance is assigned before base.Awake, so it is already set while base.Awake runs.
        _instance = this;
        _scrollRectExtension = ScrollRect.GetComponent<ScrollRectExtension>();
        base.Awake();
    }

    /// <summary>
    /// Initializes the form with the passed IsolationCollection.
    /// </summary>
    /// <param name="isolationCollection">The IsolationCollection.</param>
    public void Initialize(IsolationCollection isolationCollection)
    {
        _ignoreMenuOptionPresses = true;

        DoInitialize(isolationCollection);

        _ignoreMenuOptionPresses = false;
    }

    /// <summary>
    /// Shows all of the Menu Options as Selected, which has the effect of isolating
    /// all of the assigned CustomizeActions.
    /// </summary>
    public override void Show()
    {
        // Without a collection there is nothing to show, and the form stays as it is.
        if (_isolationCollection == null)
        {
            return;
        }

        _ignoreMenuOptionPresses = true;

        DoShow();

        // Selecting every view matches the scene state after Reset, in which all children are
        // active.
        foreach (MenuOptionView menuOptionView in _menuOptionViews)
        {
            menuOptionView.SetIsSelected(true);
        }

        _ignoreMenuOptionPresses = false;
    }

    /// <summary>
    /// Resets the Form to show all of the options isolated.
    /// </summary>
    public void Reset()
    {
        _ignoreMenuOptionPresses = true;
        foreach (MenuOptionView menuOptionView in _menuOptionViews)
        {
            // Uses each view's Data to reach the child name, so every child listed in the
            // collection is reactivated even while presses are ignored.
            SetChildrenActiveForMenuOption(true, menuOptionView.Data);
        }

        Hide();
        _ignoreMenuOptionPresses = false;
    }

    protected override void OnStartDoHide()
    {
        base.DoHide();
    }

    protected void DoInitialize(IsolationCollection isolationCollection)
    {
        // Old views and children of MenuRoot are removed first, so passing null leaves the form
        // empty.
        DestroyComponents();
        _isolationCollection = isolationCollection;
        if (_isolationCollection == null)
        {
            return;
        }
        CreateIsolationOptions();

        // The canvas layout is refreshed before the scroll extension so that it works from the new
        // content size.
        CanvasHelper.ForceUpdate();
        _scrollRectExtension.ForceUpdate();
    }

    protected void CreateIsolationOptions()
    {
        for(int i = 0;i < _isolationCollection.Isolations.Count;i++)
        {
            CreateIsolationOption(_isolationCollection.Isolations[i], MenuRoot, i);
        }

    }

    private void CreateIsolationOption(Isolation isolation, Transform parent, int id)
    {
        GameObject isolationOptionGameObject = Instantiate(IsolationOptionPrefab);
        // The id is the entry's index in Isolations, and the label is its display name.
        MenuOption menuOption = new MenuOption()
        {Id=id, Label = isolation.DisplayName};
        menuOption.CustomizationActions.Add(new CustomizationAction(){MeshName = isolation.ChildName});
        // Binds the toggle callback to this MenuOption, so each callback knows which child it
        // refers to.
        ActionRequestData<bool,MenuOption> actionData = new ActionRequestData<bool, MenuOption>(GuiOnIsolationOptionOn,menuOption);
        MenuOptionView menuOptionView = isolationOptionGameObject.GetComponent<MenuOptionView>();
        menuOptionView.Initialize(menuOption,actionData);
        Helper.SetParentAndResetScale(isolationOptionGameObject.transform,parent);
        _menuOptionViews.Add(menuOptionView);
    }

    private void GuiOnIsolationOptionOn(bool isOn, MenuOption menuOption)
    {
        if (_ignoreMenuOptionPresses)
        {
            return;
        }
        
        SetChildrenActiveForMenuOption(isOn, menuOption);
    }
    private void SetChildrenActiveForMenuOption(bool isActive, MenuOption menuOption)
    {
        // Only the first action is read, which matches the single action that
        // CreateIsolationOption adds.
        SetChildIsActive(isActive, menuOption.CustomizationActions[0].MeshName);
    }

    private void SetChildIsActive(bool isActive, string childName)
    {
        // The child is looked up by name each time, so it tracks whichever entity is shown at the
        // moment of the press.
        Transform childToIsolate = FormViewer3D.Instance.ShownEntity.Transform.FindChildByName(childName);

        if (childToIsolate == null)
        {
            Debug.LogError("Could not find child with name '" + childName + "' in order to isolate");
            return;
        }

        childToIsolate.gameObject.SetActive(isActive);
    }

    void DestroyComponents()
    {
        // A new list replaces the old one, so views from earlier calls are no longer reached by
        // Show or Reset.
        _menuOptionViews = new List<MenuOptionView>();
        _isolationCollection = null;
        MenuRoot.DestroyAllChildren();
    }
}
