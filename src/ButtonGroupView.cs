/*
 * Groups child items whose Toggles share one ToggleGroup, so the group coordinates which item is
 * on. The group also shows an optional header, which is hidden when there is no text. Items can be
 * switched on or off by their child index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonGroupView : UIGroupView
{
    public Text Header;
    public ToggleGroup ToggleGroup;

    /// <summary>
    /// A null or empty header hides the header object instead of showing a blank line. With no
    /// Header assigned, nothing happens.
    /// </summary>
    protected void Initialize(string headerText)
    {
        if (Header != null)
        {
            if (string.IsNullOrEmpty(headerText))
            {
                Header.gameObject.SetActive(false);
                return;
            }

            Header.gameObject.SetActive(true);
            Header.text = headerText;
        }
    }

    /// <summary>
    /// The index counts direct children of GroupParent. An out-of-range index, or a child without a
    /// Toggle, is ignored silently.
    /// </summary>
    public void SetItemIsOn(int index, bool isOn)
    {
        Transform item = GetItemAtIndex(index);

        if (item != null)
        {
            Toggle toggle = item.GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = isOn;
            }
        }
    }

    public override void AddItemToGroup(GameObject go)
    {
        base.AddItemToGroup(go);
        RegisterToggle(go);
    }

    /// <summary>
    /// Registers the toggle with the group and also sets toggle.group. Children without a Toggle,
    /// or a view with no ToggleGroup, stay plain items.
    /// </summary>
    protected void RegisterToggle(GameObject go)
    {
        Toggle toggle = go.GetComponent<Toggle>();
        if (ToggleGroup != null && toggle != null)
        {
            ToggleGroup.RegisterToggle(toggle);
            toggle.group = ToggleGroup;
        }
    }
}
