using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

[Serializable]
public class SavedCustomization 
{
  private Product _product;
  private Dictionary<long, SavedMenuItem> SavedMenuItems = new Dictionary<long, SavedMenuItem>();

  private SavedCustomization() { }

  public SavedCustomization(Product product)
  {
    Update(product);
  }

  public SavedMenuItem GetCustomizationComponent(long componentId)
  {
    if (SavedMenuItems.ContainsKey(componentId))
      return SavedMenuItems[componentId];

    return null;
  }

  public void Update(Product product)
  {
    _product = product;
    Update();
  }

  /// <summary>
  /// The dictionary is rebuilt from scratch, so menus the product no longer has are dropped.
  /// </summary>
  private void Update()
  {
    SavedMenuItems = new Dictionary<long, SavedMenuItem>();
    foreach (var menu in _product.CustomizerMenus)
    {
      // Stores the Id of the option at the menu's SelectedIndex (options counted across its groups
      // in order), which CustomizerMenuView.ActivateMenuItem matches; a repeated menu Id keeps the
      // last value.
      SavedMenuItems[menu.Id] = new SavedMenuItem(menu.MenuGroups.SelectMany(group => group.MenuOptions).ElementAtOrDefault(menu.SelectedIndex)?.Id ?? 0);
    }
  }
}

[Serializable]
public class SavedMenuItem  
{
  [UsedImplicitly]
  public long SelectedMenuItemId = 0;
  public SavedMenuItem() { }

  public SavedMenuItem(long selectedMenuItemId)
  {
    SelectedMenuItemId = selectedMenuItemId;
  }
}
