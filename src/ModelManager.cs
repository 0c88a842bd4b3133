/*
 * Loads a product catalog in one of three modes kept in _loadType: online, cache only, or download
 * into the cache only. DownloadDataForCatalog either asks the server or reads the stored JSON, and
 * OnCatalogDataRecieved and OnCatalogDataError then decide, per mode, whether to parse, fall back
 * to the cache, prompt the user or report an error. Parsed products go into _modelData keyed by Id
 * while a load screen sequence runs this manager together with the picture, document and video
 * managers. When that sequence ends, OnCatalogReady reports partition failures and raises the
 * mode's completion event. Afterwards SpawnModel looks a product up by id, destroys the models
 * already in the scene and places the new one from the asset bundle cache.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ModelManager : DownloadManager
{
    /// <summary>
    /// Set in Awake, so Instance is null until this component has woken.
    /// </summary>
    private static ModelManager    _instance;
    /// <summary>
    /// Products of the loaded catalog keyed by Product.Id; filled in OnDeserializedCatalogData,
    /// read by SpawnModel and OnCatalogFullyDownloaded, and emptied by ClearAllModelMemory.
    /// </summary>
    private Dictionary<long, Product> _modelData          = new Dictionary<long, Product>();
    /// <summary>
    /// Entities placed in the scene by SetupModelInScene; ClearLoadedModels destroys them before a
    /// new model is spawned.
    /// </summary>
    private List<EntityObject3D>      _loadedModels       = new List<EntityObject3D>();
    private int                        _catalogId;
    /// <summary>
    /// One store serves every catalog: DownloadDataForCatalog sets its Username and SecondaryKey
    /// before each load, so SaveJsonData and GetJsonData address the active user's current catalog.
    /// </summary>
    private OfflineJsonData            _catalogOfflineData = new OfflineJsonData("MODEL_MANAGER_CATALOG_KEY_");
    /// <summary>
    /// Replaced by the load screen's partitions on each parse; OnCatalogReady counts their failed
    /// downloads.
    /// </summary>
    private List<LoadScreenPartition>  _partitions         = new List<LoadScreenPartition>();

    public static ModelManager Instance { get { return _instance; } }
    public int               CatalogId { get { return _catalogId; } }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
        // Set after base.Awake has run.
        _mediaName = "models";
    }

    public void SpawnModel(long id, int version)
    {
        // The Dictionary indexer throws KeyNotFoundException when the id is not in the loaded
        // catalog.
        Product product = _modelData[id];
        // The old entities go first and the destroyed signal is raised before the new model is
        // requested, because the new one only appears later, in the asset bundle callback.
        ClearLoadedModels();
        EventManager.Instance.SignalModelDestroyed();
        SpawnModelFromCache(product, product.ModelUrl, version);
    }

	public void LoadCatalogOnlineMode(int catalogID)
	{
        // Every callback of this load reads the mode again, so it must be set before
        // DownloadDataForCatalog starts the load.
        _loadType = eDownloadType.Normal;
		DownloadDataForCatalog(catalogID);
	}

    public void LoadCatalogOfflineMode(int catalogID)
    {
        _loadType = eDownloadType.UseCacheOnly;
        DownloadDataForCatalog(catalogID);
    }

    public void DownloadCatalogIntoCache(int catalogID)
    {
        // Download-only mode ends with the OnCatalogDownloadSuccess or OnCatalogDownloadError
        // event instead of showing the catalog.
        _loadType = eDownloadType.DownloadOnly;
        DownloadDataForCatalog(catalogID);
    }

    public void ClearAllModelMemory()
    {
        ClearLoadedModels();
        _modelData.Clear();
    }

    public bool DoesCatalogDataExistInCache(int catalogID) 
    {
        // Uses the active username and the given id directly and leaves the store's own keys
        // alone, unlike DoesCacheDataExist.
        return _catalogOfflineData.DoesDataExistInCache(FormLogin.Instance.GetActiveLoginUsername(),catalogID.ToString());
    }

    public void SignalErrorLoadingCatalog(HttpError error) 
    {
        FormMultiCatalog.Instance.OnFailedToShowCatalog(error);
    }

    public override void OnExitCatalog() 
    {
         ClearAllModelMemory();
    }

    //Private

    private void OnCatalogReady()
    {
        // Runs as the completion of the load screen sequence started in OnDeserializedCatalogData.
        // The messages of failing partitions are joined by line breaks; for example, failures in
        // the picture and video managers give their two messages on two lines, under one title
        // chosen by airplane mode.
        string errorMessage = string.Empty;

        foreach( LoadScreenPartition partition in _partitions )
        {
            int failedDownloads = partition.Manager.FailedDownloads.Count;

            if(failedDownloads > 0)
            {
                if(!string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage += "\n";
                }
                errorMessage += partition.Manager.GetErrorMessage();
                Debug.LogWarning("Failed to download '" + failedDownloads + "' items for partition " + partition.Manager.GetType());
            }
        }

        if(!string.IsNullOrEmpty(errorMessage))
        {
            string title = string.Empty;
            if (InternetManager.Instance.IsInAirplaneMode)
            {
                title = "Error Loading Cached Files.";
                errorMessage = "Exit catalog and enter online mode to retry.\n" + errorMessage;
            }
            else
            {
                title = "Error Downloading Files.";
                errorMessage = "Exit and re-enter catalog to retry.\n" + errorMessage;
            }

            BaseFormPopUpText.Settings settings = new BaseFormPopUpText.Settings(title, errorMessage);
            PopUpManager.Instance.ShowTextPopUp(settings);
        }

        // The pop-up does not stop the load: the mode's completion event is raised even when some
        // files failed.
        switch (_loadType)
        {
            case eDownloadType.Normal:
            case eDownloadType.UseCacheOnly:
                MemoryManager.Instance.FreeUpMemory();
                // The event name matches the OnCatalogFullyDownloaded method below, which shows
                // the catalog.
                EventManager.Instance.SignalEvent("OnCatalogFullyDownloaded");
                break;
            case eDownloadType.DownloadOnly:
                SignalDownloadCatalogSuccess();
                break;
        }
    }

    private void OnCatalogDataRecieved(string data)
    {
        // An empty body means something different in each mode.
        if (JsonHelper.IsEmptyJsonOrString(data))
        {
            switch(_loadType)
            {
                case eDownloadType.Normal:
                    HttpError error = new HttpError("This catalog contains no products. Please add some in the MELVARIO dashboard.", ServerErrorMessages.NoDataErrorCode);
                    SignalErrorLoadingCatalog(error);
                    break;
                case eDownloadType.DownloadOnly:
                    // A well-formed empty JSON value counts as an empty catalog that was cached
                    // correctly, while an empty string counts as a failed download.
                    if( JsonHelper.IsEmptyJson(data) )
                    {
                        SignalDownloadCatalogSuccess();
                    }
                    else
                    {
                        error = new HttpError("Failed to cache catalog. Please check your internet connection.", "Failed to cache catalog. Please check your internet connection.", 1);
                        SignalDownloadCatalogError(error);
                    }
                    break;
                case eDownloadType.UseCacheOnly:
                    // Cache-only mode falls back to the stored JSON and reports this error only if
                    // none is stored.
                    error = new HttpError("No downloaded data for this catalog. Please retry in online mode.", ServerErrorMessages.NoDataErrorCode);
                    DownloadCatalogDataFromCache(error);
                    break;
            }
        }
        else
        {
            // Server data is saved to the cache once it has parsed.
            DeserializeCatalogData(data, true);
        }
    }

    private void OnCatalogDataError(HttpError error)
    {
        // In online mode the user is offered the offline view only when JSON for this user and
        // catalog is already stored; otherwise the error goes to the catalog form.
        switch(_loadType)
        {
            case eDownloadType.Normal:
                if (DoesCacheDataExist())
                {
                    FormMultiCatalog.Instance.PromptForGoingOfflineToViewCatalog(error);
                }
                else
                {
                    SignalErrorLoadingCatalog(error);
                }
                break;
            case eDownloadType.DownloadOnly:
                SignalDownloadCatalogError(error);
                break;
            case eDownloadType.UseCacheOnly:
                // Cache-only mode reads the stored JSON whatever the server error was.
                DownloadCatalogDataFromCache(null);
                break;
        }
    }

    private void SetupModelInScene(Product product, string url, GameObject prefab)
    {
        // The prefab is null when the asset bundle could not be read; the entity is still set up
        // and tracked.
        EntityObject3D entityObject = FormViewer3D.SetupEntity(url, prefab);
        _loadedModels.Add(entityObject);

        // A missing product is replaced by an empty one, so SetModelData always receives an
        // object.
        if(product == null)
            product = new Product();

        entityObject.SetModelData(product);

        FormLoadScreen.Instance.Hide();

        EventManager.Instance.SignalModelLoaded(entityObject);
    }

    /// <summary>
    /// The attribute marks a method called without a direct reference; its name matches the event
    /// raised in OnCatalogReady.
    /// </summary>
    [JetBrains.Annotations.UsedImplicitly]
    private void OnCatalogFullyDownloaded()
    {
        List<Product> products = new List<Product>();
        // The products are copied into a new list in the dictionary's enumeration order.
        products.AddRange(_modelData.Values);

        FormProductCatalog.Instance.Show(products);
        FormMainGUI.Instance.Show();
    }

    [JetBrains.Annotations.UsedImplicitly]
    private void OnInternetLost()
    {
        // Stops every running download when the connection drops.
        Downloader.StopAllDownloads();
    }

    private void SignalDownloadCatalogSuccess()
    {
        EventManager.Instance.SignalEvent("OnCatalogDownloadSuccess");
    }

    private void SignalDownloadCatalogError(HttpError error)
    {
        EventManager.Instance.SignalEvent("OnCatalogDownloadError", error);
    }

    private void ClearLoadedModels()
    {
        foreach (EntityObject3D objectData in _loadedModels)
            objectData.Destroy();

        _loadedModels.Clear();
    }

    private void DownloadDataForCatalog(int catalogID)
    {
        // The id and the store keys are set before any branch, so a later save or cache read uses
        // this catalog and this user.
        _catalogId = catalogID;

        _catalogOfflineData.SecondaryKey = catalogID.ToString();
        _catalogOfflineData.Username = FormLogin.Instance.GetActiveLoginUsername();

        switch (_loadType)
        {
            case eDownloadType.Normal:
            case eDownloadType.DownloadOnly:
                // Without a connection the error is routed through OnCatalogDataError, so online
                // mode can still offer stored data.
                if (InternetManager.Instance.HasConnectionOrIsPending)
                {
                    ServerAPI.Instance.GetCatalogData(_catalogId, OnCatalogDataRecieved, OnCatalogDataError);
                }
                else
                {
                    HttpError error = new HttpError("No internet connection or downloaded data. Please connect to the internet and retry", ServerErrorMessages.NoDataErrorCode);
                    OnCatalogDataError(error);
                }
                break;
            case eDownloadType.UseCacheOnly:
                HttpError cacheError = new HttpError("No downloaded data for this catalog. Please retry in online mode.", ServerErrorMessages.NoDataErrorCode);
                DownloadCatalogDataFromCache(cacheError);
                break;
        }

    }

    private void DeserializeCatalogData(string json, bool saveData)
    {
        try
        {
            // Ignoring nulls leaves fields whose JSON value is null at their default values.
            JsonSerializerSettings settings = new JsonSerializerSettings() 
            { 
                NullValueHandling = NullValueHandling.Ignore, 
            };
            settings.Converters.Add(new HotspotDataConverter());
            settings.Converters.Add(new MediaDataConverter());
            settings.Converters.Add(new PageComponentDataConverter());
            settings.Converters.Add(new TolerantEnumConverter());


            List<Product> productList = JsonConvert.DeserializeObject<List<Product>>(json, settings);

            // The JSON is stored only after it has parsed, and never when it came from the cache.
            if(saveData)
                _catalogOfflineData.SaveJsonData(json);

            // This call is inside the try, so an exception while setting up the load also ends in
            // the "Unrecoverable data error." report; a body of JSON null yields a null list,
            // whose loop throws and is reported the same way.
            OnDeserializedCatalogData(productList);
        }
        catch(Exception e)
        {
            Debug.LogException(e);
            SignalErrorLoadingCatalog(new HttpError("Unrecoverable data error.", ServerErrorMessages.NoDataErrorCode));
        }
    }

    private void OnDeserializedCatalogData(List<Product> products)
    {
        // OnCatalogReady is handed to the load screen as its completion callback.
        ActionRequestBasic request = new ActionRequestBasic(OnCatalogReady);

        LoadScreenPartition modelPartition = new LoadScreenPartition(this);
        LoadScreenPartition picturePartition = new LoadScreenPartition(PictureManager.Instance);
        LoadScreenPartition documentPartition = new LoadScreenPartition(DocumentManager.Instance);
        LoadScreenPartition videoPartition = new LoadScreenPartition(VideoManager.Instance);

        // The current mode is passed along with four partitions, one per media manager, this one
        // first.
        LoadScreenManager.Instance.BeginLoadingSequence(request, _loadType, modelPartition, picturePartition, documentPartition, videoPartition);

        _partitions = LoadScreenManager.Instance.Partitions;

        foreach(Product product in products)
        {
            // Existing entries are not removed here: a repeated Id replaces the earlier product,
            // and products of a catalog loaded before stay until ClearAllModelMemory.
            _modelData[product.Id] = product; 
        }

        MemoryManager.Instance.FreeUpMemory();
    }

    private void DownloadCatalogDataFromCache(HttpError error)
    {
        // GetJsonData reads under the Username and SecondaryKey set in DownloadDataForCatalog.
        string json = _catalogOfflineData.GetJsonData();

        if (string.IsNullOrEmpty(json))
        {
            Debug.LogError("Failed to download Catalog data and data was not in Player Prefs");
            // Reports the error supplied by the caller, so the message depends on which path fell
            // back to the cache.
            SignalErrorLoadingCatalog(error);
            return;
        }
        else
        {
            // Cached JSON is parsed without being saved again.
            DeserializeCatalogData(json,false);
        }
    }

    private bool DoesCacheDataExist()
    {
        // Uses the store's current keys, so it answers for the catalog last passed to
        // DownloadDataForCatalog.
        string json = _catalogOfflineData.GetJsonData();

        if (string.IsNullOrEmpty(json))
            return false;

        return true;
    }

    private void SpawnModelFromCache(Product modelData, string url, int version)
    {
        // The download is described by the product's model id, extension and file name, and the
        // caller's version is attached to it.
        DownloadTaskArgs args = new DownloadTaskArgs(modelData.ModelId, url, modelData.ModelExtension, modelData.ModelFilename);
        args.Version = version;

        DownloadAssetBundleTask task = new DownloadAssetBundleTask((bundle, returnArgs) =>
            {
                GameObject prefab = null;

                // A missing bundle is logged, but the model is still set up, with a null prefab.
                if (bundle == null)
                {
                    Debug.LogError("Asset bundle was null from cache for url '" + url + "'");
                }
                else
                {
                    // The explicit cast throws InvalidCastException when the main asset is not a
                    // GameObject.
                    prefab = (GameObject)AssetBundleHelper.GetMainAsset(bundle);
                }

                SetupModelInScene(modelData, url, prefab);
            }, args);

        // Nothing is placed in the scene until the cache invokes the callback above.
        AssetBundleCache.Instance.GetFromCache(task);
    }
}
