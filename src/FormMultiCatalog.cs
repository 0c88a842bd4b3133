/*
 * Drives the post-login screen that lists catalog tiles and media tiles. ShowAndInitialize picks a
 * load type from airplane mode. It then either asks the server for landing-page JSON or reads the
 * copy cached under the login username. DeserializeCatalogData parses that JSON, caches fresh
 * server data, splits components into catalog and media lists, and starts a media loading sequence
 * whose completion builds the tile views. Clicking a catalog loads it online or offline through
 * ModelManager. CacheAllCatalogs downloads catalogs one after another, with the download callbacks
 * advancing a shared index. Failures either return the user to login or show popups offering
 * offline mode or a retry.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class FormMultiCatalog : FormBase
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static FormMultiCatalog Instance;

	public CatalogTileScrollerView CatalogSelectView;
	public MediaTileScrollerView MediaSelectView;
	public GameObject SettingsBttn;
		
	Page _landingPage = new Page();
	List<PageComponent> _catalogComponents = new List<PageComponent>();
	List<PageComponent> _mediaComponents = new List<PageComponent>();
	
	/// <summary>
	/// Position in _catalogComponents of the catalog being cached; CacheCatalogAtIndex sets it and
	/// the success and error callbacks read it.
	/// </summary>
	int _catalogCacheIndex = 0;
	/// <summary>
	/// Handed to LoadScreenManager so that in airplane mode the media loading sequence uses the
	/// cache only.
	/// </summary>
	protected DownloadManager.eDownloadType _loadType;

	Catalog _currentCatalog;
	/// <summary>
	/// Landing-page JSON stored per username; DeserializeCatalogData writes it only for data that
	/// came from the server.
	/// </summary>
	OfflineJsonData _landingPageMediaOfflineData = new OfflineJsonData("LANDING_PAGE_MEDIA_PREFS_KEY");
	ServerErrorMessages _serverErrorMessages = new ServerErrorMessages();

	public Catalog CurrentCatalog => _currentCatalog;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;

		_serverErrorMessages.AddDefaultServerErrorMessages();
	}
	
	public void ShowAndInitialize()
	{
		// Clears tiles from any earlier load before they are rebuilt.
		CatalogSelectView.Destroy();
		MediaSelectView.Destroy();

		if (InternetManager.Instance.IsInAirplaneMode)
		{
			_loadType = DownloadManager.eDownloadType.UseCacheOnly;
			// A null error means an empty cache ends in the generic "No offline data" message on
			// the login form.
			DownloadCatalogButtonsFromCache(null);
		}
		else
		{
			_loadType = DownloadManager.eDownloadType.Normal;
			ServerAPI.Instance.GetLandingPageData(OnCatalogDataRecieved, OnCatalogDataError);
		}
	}

	public void PromptForGoingOfflineToViewCatalog(HttpError error)
	{
		HideLoadScreen();

		string title;
		string message = "Would you like to go offline to view this catalog using cached data?";
		
		Debug.Log(error.ErrorCode);
		// A not-authorized error offers Login instead of Retry and returns early; every other code
		// falls through to the shared Go Offline / Retry popup.
		switch (error.ErrorCode)
		{
			case ServerErrorMessages.NotAuthorizedErrorCode:
				title = "Login Authorization Lost";
				BaseFormPopUpText.Settings newSessionSettings = new BaseFormPopUpText.Settings(title, message);
				newSessionSettings.InitTwoButtons("Go Offline", ReloadCatalogInOffline, "Login", ReturnToLogin);
				PopUpManager.Instance.ShowTextPopUp(newSessionSettings);
				return;
			default:
				if (!InternetManager.Instance.HasInternetConnection || WWWHelper.IsErrorFromNoInternet(error))
				{
					title = "No Internet Detected";
				}
				else
				{
					title = "Server Error";
					// Codes of 100 or less are left out of the title; for example 500 gives
					// "Server Error 500".
					if(error.ErrorCode > 100) { title += " " + error.ErrorCode; }
				}
				break;
		}
		
		BaseFormPopUpText.Settings settings = new BaseFormPopUpText.Settings(title, message);
		settings.InitTwoButtons("Go Offline", ReloadCatalogInOffline, "Retry", ReloadCatalogInOnline);
		PopUpManager.Instance.ShowTextPopUp(settings);
	}

	public bool DoesCatalogSelectDataExistInCache()
	{
		return _landingPageMediaOfflineData.DoesDataExistInCache(GetUsernameFieldText());
	}
		
	public void OnFailedToShowCatalog(HttpError error)
	{
		ShowErrorMessage(error);
	}

	public void ShowErrorMessage(HttpError error)
	{
		// A null error is logged and looked up as code -1 instead of being dereferenced.
		int errorCode = error == null ? -1 : error.ErrorCode;
		Debug.Log(errorCode);
		
		ServerErrorData serverErrorData = _serverErrorMessages.GetServerErrorData(errorCode);

		string message = string.Empty;
		switch (errorCode)
		{
			case ServerErrorMessages.NotAuthorizedErrorCode:
				message = "Your authorization has expired or your account has logged in from a separate session. Please login again to access this catalog.";
				break;
			case ServerErrorMessages.ForbiddenErrorCode:
			case ServerErrorMessages.ServerErrorCode:
			case ServerErrorMessages.BadServerErrorCode:
				message = serverErrorData.FriendlyErrorMessage;
				break;
			case ServerErrorMessages.NoDataErrorCode:
				if (error != null)
				{
					message = error.CustomMessage;
				}
				break;
			default:
				message = "No internet connection or downloaded data. Please connect to the internet and retry";
				break;
		}
		ShowErrorMessage(message);
	}

	public void ShowErrorMessage(string message)
	{
		HideLoadScreen();
		ShowModalErrorMessage(message);
	}

	public void LoadCatalog(Catalog catalog)
	{
		LoadCatalog(catalog.Id);
	}

	public void Logout()
	{
		TitleScreenManager.Instance.ShowLogin();
		EventManager.Instance.SignalOnLogout();
	}

	public void CacheAllCatalogs()
	{
		// With no catalog tiles nothing happens; otherwise index 0 starts a chain that
		// OnCatalogDownloadSuccess continues.
		if(_catalogComponents.Count > 0)
		{
			MemoryManager.Instance.FreeUpMemory();
			FormLoadScreen.Instance.Show(true);
		
			CacheCatalogAtIndex(0);
		}
	}
	
	/// <summary>
	/// Go Offline button: switches to airplane mode, then reloads the catalog id that ModelManager
	/// last held.
	/// </summary>
	void ReloadCatalogInOffline()
	{
		GoOffline();
		LoadCatalog(ModelManager.Instance.CatalogId);
	}

	void ReloadCatalogInOnline()
	{
		LoadCatalog(ModelManager.Instance.CatalogId);
	}

	[UsedImplicitly]
	private void OnCatalogDownloadSuccess()
	{
		MemoryManager.Instance.ClearOutModelMemory();
		
		// Moves to the next catalog; with 3 catalogs, index 3 ends the chain, hides the load
		// screen and shows thumbnails again.
		_catalogCacheIndex++;
		if (_catalogCacheIndex < _catalogComponents.Count)
		{	
			CacheCatalogAtIndex(_catalogCacheIndex);
		}
		else
		{
			HideLoadScreen();
			SetThumbnailsIsShown(true);
		}
	}
	
	[UsedImplicitly]
	private void OnCatalogDownloadError(HttpError error)
	{
		// The index is not advanced here, so the chain stops and later catalogs stay uncached.
		Debug.LogError("Failed to cache catalog '" + _catalogComponents[_catalogCacheIndex].GetTitle() + "'");
		ShowErrorMessage(error);
	}

	[UsedImplicitly]
	private void OnCatalogFullyDownloaded()
	{
		SetThumbnailsIsShown(false);
		
		HideLoadScreen();
		Hide();
	}

	private void SetThumbnailsIsShown(bool isShown)
	{
		foreach (var pageComponent in _landingPage.Components)
		{
			if (pageComponent.Thumbnail != null)
			{
				pageComponent.Thumbnail.SetIsShown(isShown);
			}
		}
	}

	private void OnCatalogDataRecieved(string landingPageData)
	{
		// An empty reply falls back to the cache; its NoData error is shown only if the cache is
		// empty too.
		if (JsonHelper.IsEmptyJsonOrString(landingPageData))
		{
			HttpError warnError = new HttpError("You have no catalogs. Please add some in the ONU dashboard.", ServerErrorMessages.NoDataErrorCode);
			DownloadCatalogButtonsFromCache(warnError);
			return;
		}

		// true writes this server data to the offline cache once it parses.
		DeserializeCatalogData(landingPageData, true);
	}

	private void OnLandingPageMediaDownloaded()
	{
		SetupCatalogButtons();
	}

	private void OnCatalogDataError(HttpError error)
	{
		// if there is no internet, load data from cache
		if (InternetManager.Instance.IsInAirplaneMode || WWWHelper.IsErrorFromNoInternet(error))
		{
			DownloadCatalogButtonsFromCache(error);
		}
		else
		{
			SignalErrorLoadingCatalogSelect(error);
		}
	}

	void OnCatalogClicked(PageComponent component)
	{
		if (MediaManager.Instance.IsPageComponentInvalid(component))
		{
			return;
		}

		// The cast relies on the catalog view being built from _catalogComponents only.
		CatalogComponent catalogComponent = (CatalogComponent)component;
		LoadCatalog(catalogComponent.Catalog);
		_currentCatalog = catalogComponent.Catalog;
	}

	void OnMediaClicked(PageComponent component)
	{
		if (MediaManager.Instance.IsPageComponentInvalid(component))
		{
			return;
		}

		MediaComponent mediaComponent = (MediaComponent)component;
		
		// Images open in the fullscreen viewer with the whole media list and this form as the
		// return target; other types display themselves.
		switch (mediaComponent.Media.Type)
		{
			case MediaData.eType.Image:
				Hide();
				FormFullscreenMedia.Instance.Show(_mediaComponents, mediaComponent, this);
				break;
			default:
				mediaComponent.Media.Display();
				break;
		}
	}
	
	protected override void DoShow()
	{
		base.DoShow();

		SetThumbnailsIsShown(true);
        
		// An invalid API version forces offline mode each time the form is shown.
		if (InternetManager.Instance.IsApiVersionInvalid)
		{
			InternetManager.Instance.ForceInOfflineMode();
		}
        
		FormHeader.Instance.Initialize(
			"Main Menu", 
			BuildSettings.Instance.Settings.DefaultLogo.Sprite, 
			new [] {new UIMenuItem(SettingsBttn, null)});
	}

	/// <summary>
	/// Depending on online status, loads data from the web or from local cache
	/// </summary>
	void LoadCatalog(int id)
	{
		// Closes any open popup, such as the Retry or Go Offline prompt, before the load screen
		// covers the form.
		PopUpManager.Instance.HideAllPopUps();

		ShowLoadScreen();
		
		if (InternetManager.Instance.IsInAirplaneMode)
		{
			ModelManager.Instance.LoadCatalogOfflineMode(id);
		}
		else
		{
			ModelManager.Instance.LoadCatalogOnlineMode(id);
		}
	}

	/// <summary>
	/// Storing the index lets the callbacks name and advance from the catalog that just finished.
	/// </summary>
	void CacheCatalogAtIndex(int index)
	{
		string statusText = "Downloading Catalog - " + _catalogComponents[index].GetTitle();
		FormLoadScreen.Instance.ShowMessage(statusText);
		
		_catalogCacheIndex = index;
		ModelManager.Instance.DownloadCatalogIntoCache(((CatalogComponent)_catalogComponents[_catalogCacheIndex]).Catalog.Id);
	}
	
	void ShowLoadScreen()
	{
		MemoryManager.Instance.FreeUpMemory();
		FormLoadScreen.Instance.Show(true);
	}

	void DownloadCatalogButtonsFromCache(HttpError error)
	{
		// Reads by active login username, while DoesCatalogSelectDataExistInCache checks the
		// username field text.
		string landingPageData = _landingPageMediaOfflineData.GetJsonData(GetActiveLoginUsername());
		if (JsonHelper.IsEmptyJsonOrString(landingPageData))
		{
			Debug.LogError("No Internet connection and no catalog data available in cache!");
            
			// if no cache data exist, kick user back to login page
			SignalErrorLoadingCatalogSelect(error);
		}
		else
		{
			// setup catalog data from cache
			DeserializeCatalogData(landingPageData, false);
		}
	}

	private void SignalErrorLoadingCatalogSelect(HttpError error)
	{
		HideLoadScreen();
		Logout();
        
		if (error == null)
		{
			FormLogin.Instance.ShowSimpleErrorMessage(
				"No offline data for this email. Please login using online mode or enter an email with previously downloaded data");
		}
		else
		{
			FormLogin.Instance.ShowErrorMessage(error);
		}
	}

	private void DeserializeCatalogData(string landingPageData, bool saveData)
	{
		// Any exception here, including one from OnDeserializedCatalogData, sends the user back to
		// login with a NoData error.
		try
		{
			JsonSerializerSettings serializerSettings = new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore
			};
			// The custom converters handle the polymorphic media and component data and lenient
			// enum parsing.
			serializerSettings.Converters.Add(new MediaDataConverter());
			serializerSettings.Converters.Add(new PageComponentDataConverter());
			serializerSettings.Converters.Add(new TolerantEnumConverter());
    
			List<Page> landingPages = JsonConvert.DeserializeObject<List<Page>>(landingPageData, serializerSettings);

			// Saving follows parsing, so JSON that fails to parse is never cached.
			if (saveData)
			{
				_landingPageMediaOfflineData.SaveJsonData(GetActiveLoginUsername(), landingPageData);
			}
    
			OnDeserializedCatalogData(landingPages);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			SignalErrorLoadingCatalogSelect(new HttpError("Unrecoverable data error.", ServerErrorMessages.NoDataErrorCode));
		}
	}
	
	void OnDeserializedCatalogData(List<Page> landingPages)
	{
		// Only the first page is used; an empty list throws and is caught by
		// DeserializeCatalogData.
		_landingPage = landingPages[0];
        
		LocalUserDataManager.Instance.ResetUserData();
        
		ActionRequestBase onFinish = new ActionRequestBasic(OnLandingPageMediaDownloaded);
		LoadScreenPartition pictureLoadScreenPartition = new LoadScreenPartition(PictureManager.Instance);
		LoadScreenPartition documentLoadScreenPartition = new LoadScreenPartition(DocumentManager.Instance);
		LoadScreenPartition videoLoadScreenPartition = new LoadScreenPartition(VideoManager.Instance);
		// The picture, document and video managers each load as one partition; onFinish builds the
		// tile buttons when the sequence ends.
		LoadScreenManager.Instance.BeginLoadingSequence(onFinish, _loadType, pictureLoadScreenPartition, documentLoadScreenPartition, videoLoadScreenPartition);

		// New lists drop tiles from any earlier load; components of any type other than Catalog or
		// Media go into neither list.
		_catalogComponents = new List<PageComponent>();
		_mediaComponents = new List<PageComponent>();        
		foreach (var pageComponent in _landingPage.Components)
		{
			if (pageComponent.Thumbnail != null)
			{
				// Thumbnails stay unloaded until a tile actually shows them.
				pageComponent.Thumbnail.KeepUnloadedUnlessShown = true;
				pageComponent.Thumbnail.OnShown();
			}

			switch (pageComponent.Type)
			{
				case PageComponent.eType.Catalog:
					_catalogComponents.Add(pageComponent);
					break;
				case PageComponent.eType.Media:
					_mediaComponents.Add(pageComponent);
					break;
			}
		}
	}
	
	void SetupCatalogButtons()
	{
		CatalogSelectView.Initialize(_catalogComponents, OnCatalogClicked, TileButtonView.eSize.Size2x1);
		MediaSelectView.Initialize(_mediaComponents, OnMediaClicked, TileButtonView.eSize.Size1x1);
        
		TitleScreenManager.Instance.ShowCatalogSelect();
		
		// In airplane mode, tiles whose content is not cached are disabled.
		if (InternetManager.Instance.IsInAirplaneMode)
		{
			DisableNotCachedTiles();
		}
		
		// Sets the catalog row's horizontal snap with 0.
		CatalogSelectView.GetComponent<ObderexHorizontalSnap>().Initialize(0);
	}

	void ShowModalErrorMessage(string message)
	{
		BaseFormPopUpText.Settings settings = new BaseFormPopUpText.Settings("Error", message);
		settings.InitConfirmation(null);
		PopUpManager.Instance.ShowTextPopUp(settings);
	}
	
	
	void HideLoadScreen()
	{
		FormLoadScreen.Instance.Hide();
	}

	string GetActiveLoginUsername()
	{
		return FormLogin.Instance.GetActiveLoginUsername();
	}

	string GetUsernameFieldText()
	{
		return FormLogin.Instance.GetUsernameFieldText();
	}

	void ReturnToLogin()
	{
		// Airplane mode is cleared first so the login form starts online.
		InternetManager.Instance.DisableAirplaneMode();
		Logout();
	}

	void GoOffline()
	{
		InternetManager.Instance.SetInAirplaneMode();
		// The tiles already exist, so uncached ones are disabled right away instead of waiting for
		// a rebuild.
		DisableNotCachedTiles();
		
		EventManager.Instance.SignalEvent("OnGoOffline");
	}

	void DisableNotCachedTiles()
	{
		CatalogSelectView.DisableNotCachedTiles();
		MediaSelectView.DisableNotCachedTiles();
	}
}
