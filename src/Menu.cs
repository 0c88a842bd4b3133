/*
 * Describes a menu by id, type, headings and option groups. SelectedIndex holds the position of
 * the chosen option at runtime.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

public class Menu
{
  public enum eType
  {
    UNKNOWN,
    CUSTOMIZER,
    ISOLATOR
  }

  public long Id;
  public eType Type;
  public string Header;
  public string Subheader;
  public List<MenuGroup> MenuGroups = new List<MenuGroup>();

  public int SelectedIndex { get; set; }

}
