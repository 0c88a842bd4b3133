/*
 * Keeps saved customizations per catalog Id and creates a catalog's entry on its first update.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocalUserData
{
  private Dictionary<long, LocalCatalogData> Catalogs = new Dictionary<long, LocalCatalogData>();

  public void UpdateCustomization(Catalog catalog, Product product)
  {
    LocalCatalogData localCatalogData;
    if (!Catalogs.TryGetValue(catalog.Id, out localCatalogData))
    {
      localCatalogData = new LocalCatalogData();
      Catalogs[catalog.Id] = localCatalogData;
    }

    localCatalogData.AddCustomization(product);
  }

  /// <summary>
  /// Returns null for a catalog with no saved data.
  /// </summary>
  public LocalCatalogData GetCatalogData(long catalogId)
  {
    if (Catalogs.ContainsKey(catalogId))
      return Catalogs[catalogId];

    return null;
  }
}
