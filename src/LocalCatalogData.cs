/*
 * Stores one saved customization per product Id within a single catalog.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalCatalogData 
{
	private Dictionary<long, SavedCustomization> Customizations = new Dictionary<long, SavedCustomization>(); //weblink--whats selected

	public void RemoveCustomization(Product product)
	{
		Customizations.Remove(product.Id);
	}

  /// <summary>
  /// Returns null when the product has no saved entry.
  /// </summary>
  public SavedCustomization GetCustomization(Product product)
  {
    if (Customizations.ContainsKey(product.Id))
      return Customizations[product.Id];

    return null;
  }

  /// <summary>
  /// Creates an entry on the first save. Later saves update the existing object in place, so
  /// objects already returned by GetCustomization see the change.
  /// </summary>
  public void AddCustomization(Product product)
  {
    SavedCustomization savedCustomization;
    if(!Customizations.TryGetValue(product.Id, out savedCustomization))
    {
      savedCustomization = new SavedCustomization(product);
      Customizations[product.Id] = savedCustomization;
    }
    else
    {
      savedCustomization.Update(product);
    }
  }
}
