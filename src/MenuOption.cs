/*
 * One selectable menu option, with its label, color or thumbnail, and the customization actions it
 * carries.
 */
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;

public class MenuOption
{
  public enum eType
  {
    UNKNOWN,
    TEXT,
    COLOR,
    IMAGE
  }

  public long Id;
  public eType Type;
  public string Label;
  public Color Color;
  public ImageMedia Thumbnail;
  public List<CustomizationAction> CustomizationActions = new List<CustomizationAction>();
}
