/*
 * Options menu built on ToggleMenuView that offers catalog caching, logout and a confirmed wipe of
 * all downloaded data. It refreshes which entries are shown each time the pop-up opens or closes
 * and when OnGoOffline is called. The get-all-catalogs entry is hidden while in airplane mode.
 */
using System.Collections;
using UnityEngine;

public class OptionsView : ToggleMenuView
{
    public GameObject GetAllCatalogs;

    protected override void Awake()
    {
        base.Awake();
        EventManager.Instance.RegisterForEvents(this);
    }
    
    protected override void SetPopUpIsShown(bool isOn)
    {
        UpdateMenuOptions();

        base.SetPopUpIsShown(isOn);
    }

    public void OnGoOffline()
    {
        UpdateMenuOptions();
    }
    
    public void GuiGetAllCatalogs()
    {
        FormMultiCatalog.Instance.CacheAllCatalogs();
    }

    public void GuiLogout()
    {
        FormMultiCatalog.Instance.Logout();
    }

    public void GuiClearAllData()
    {
        HideMenu();

        const string title = "Clear all downloaded data?";
        const string message = "Clearing all downloaded data is not undoable. Are you sure you want to continue?";

        var settings = new BaseFormPopUpText.Settings(title, message);
        settings.InitYesNo(OnConfirmClearAllCache, null);

        PopUpManager.Instance.ShowTextPopUp(settings);
    }

    void OnConfirmClearAllCache()
    {
        StartCoroutine(IEClearAllCache());
    }

    private IEnumerator IEClearAllCache()
    {
        FormLoadScreen.Instance.Show(false);
        FormLoadScreen.Instance.ShowMessage("CLEARING DOWNLOADED DATA...");

        // Waiting one frame lets the load screen and its message draw before the blocking clear
        // work starts.
        yield return null;

        // Every PlayerPrefs key goes, including the JSON saved by OfflineJsonData. Then asset
        // bundles are unloaded, the file cache is deleted, memory is freed and Unity's Caching
        // store is cleaned before logout.
        PlayerPrefs.DeleteAll();

        AssetBundleCache.Instance.UnloadAllBundles();
        FileCacheHelper.ClearEntireFileCache();

        MemoryManager.Instance.FreeUpMemory();

        // A failed clean is only logged; the load screen is still hidden and the user is still
        // logged out.
        bool isSuccessfullyCleared = Caching.CleanCache();
        if (!isSuccessfullyCleared)
        {
            Debug.LogError("Failed to clear the cache!");
        }

        FormLoadScreen.Instance.Hide();

        FormMultiCatalog.Instance.Logout();
    }

    private void UpdateMenuOptions()
    {
        GetAllCatalogs.SetActive(!InternetManager.Instance.IsInAirplaneMode);
    }
}
