/*
 * Holds local user data lazily: reads return null until the first UpdateCustomization creates it,
 * and ResetUserData drops it so reads return null again.
 */
using UnityEngine;

public class LocalUserDataManager : MonoBase
{
    private static LocalUserDataManager _instance;

    public static LocalUserDataManager Instance { get { return _instance; } }

    private LocalUserData _userData;

    private void Awake()
    {
        _instance = this;
    }

    public LocalCatalogData GetCatalogData(Catalog catalog)
    {
        if (_userData == null)
        {
            return null;
        }

        // Looked up by the catalog's Id, so catalog must not be null here.
        return _userData.GetCatalogData(catalog.Id);
    }

    public SavedCustomization GetSavedCustomization(Catalog catalog, Product product)
    {
        LocalCatalogData catalogData = GetCatalogData(catalog);
        if (catalogData == null)
        {
            return null;
        }

        // A null from GetCatalogData is passed on rather than creating data, so reads never
        // allocate.
        return catalogData.GetCustomization(product);
    }

    public void UpdateCustomization(Catalog catalog, Product product)
    {
        InitUserData();
        _userData.UpdateCustomization(catalog, product);
    }

    public void ResetUserData()
    {
        _userData = null;
    }

    private void InitUserData()
    {
        if (_userData == null)
        {
            _userData = new LocalUserData();
        }
    }
}
