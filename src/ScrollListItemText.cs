/*
 * Plain data for one list entry: a label, an optional icon, and a tint that stays white when only
 * the label is given.
 */
using UnityEngine;

public class ScrollListItemText {

    public string Label;
    public Sprite Icon;
    public Color Color = Color.white;

    public ScrollListItemText(string label) {
        Label = label;
    }

    public ScrollListItemText(string label, Sprite icon, Color color) {
        Label = label;
        Icon = icon;
        Color = color;
    }
}
