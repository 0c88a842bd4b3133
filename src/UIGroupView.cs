/*
 * Base for views that hold child items under GroupParent. GroupParent falls back to the view's own
 * RectTransform when none is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGroupView : BaseView
{
    public RectTransform GroupParent;

    protected override void Awake()
    {
        base.Awake();

        if (GroupParent == null)
        {
            GroupParent = RectTransform;
        }
    }

    /// <summary>
    /// Reparents the item and resets its scale. Subclasses may override this without calling it.
    /// </summary>
    public virtual void AddItemToGroup(GameObject go)
    {
        Helper.SetParentAndResetScale(go.transform, GroupParent);
    }

    public List<Transform> GetChildren()
    {
        return Helper.GetAllChildren(GroupParent, eSearchMode.FirstLevel, false);
    }

    /// <summary>
    /// Returns null for any index outside 0 to childCount - 1.
    /// </summary>
    protected Transform GetItemAtIndex(int index)
    {
        if (index < 0 || index >= GroupParent.childCount)
        {
            return null;
        }

        return GroupParent.GetChild(index);
    }

    /// <summary>
    /// Removes all children first, then calls Reset so subclasses can clear their own state.
    /// </summary>
    public void Destroy()
    {
        Helper.DestroyAllChildren(GroupParent);
        Reset();
    }

    public virtual void Reset()
    {
    }
}
