/*
 * A named group of options inside a menu.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

public class MenuGroup
{
  public string Name;
  public List<MenuOption> MenuOptions = new List<MenuOption>();
}
