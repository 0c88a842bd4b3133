/*
 * A menu group whose items are placed by a flexible grid layout on GroupParent. Adding an item
 * registers its toggle and hands the option view to the layout instead of calling the base
 * reparenting. Awake must run first so the layout is found.
 */
using UnityEngine;

public class MenuGroupView : ButtonGroupView
{
    private UIFlexibleGridLayout _layout;
    private MenuGroup _data;

    protected override void Awake()
    {
        base.Awake();
        _layout = GroupParent.GetComponent<UIFlexibleGridLayout>();
    }

    public override void ForceUpdate()
    {
        _layout.ForceUpdatePositionOfElements();
    }

    public override void AddItemToGroup(GameObject go)
    {
        RegisterToggle(go);
        _layout.AddView(go.GetComponent<MenuOptionView>());
    }

    public void Initialize(MenuGroup data)
    {
        _data = data;
        Initialize(_data.Name);
    }
}
