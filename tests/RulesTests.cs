/*
 * Each rule is tested through the app's own classes, one test at a time. Tests that need the
 * player begin with FreshEngine or StartScene, and those that reach the backend also call
 * StartServer. Time moves only when a test pumps it with Engine.RunFrames, RunSeconds or RunUntil,
 * so queued requests, load-screen frames and animations advance only between those calls.
 * EventRecorder receives InternetManager's connection events through EventManager, and the
 * internet test compares them as one joined string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths the jobs rest on, through the app's own classes.
/// </summary>
public class RulesTests
{
	// The app's enum converter is internal to it.
	private static JsonConverter TolerantEnums()
	{
		// The converter type is looked up by name in the app's assembly and built through its
		// non-public constructor (the true argument), so each call gives a new instance.
		return (JsonConverter)Activator.CreateInstance(typeof(ServerAPI).Assembly.GetType("TolerantEnumConverter"), true);
	}

	[Fact]
	public void HttpErrorTakesTheCodeFromTheMessageAndOtherwiseFromTheStatusHeader()
	{
		Assert.Equal(404, new HttpError("404 Not Found").ErrorCode);
		// A code inside a longer number is no code.
		Assert.Equal(0, new HttpError("Error 14040: refused").ErrorCode);

		// When the message holds no code, the code comes from the status line in the headers:
		// "HTTP/1.1 401 Unauthorized" gives 401.
		var unauthorized = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 401 Unauthorized" } };
		Assert.Equal(401, new HttpError("Network Connection Error.", "Request failed", unauthorized).ErrorCode);
		// The message's code wins over the header's.
		Assert.Equal(500, new HttpError("Network Connection Error.", "500 Internal Server Error", unauthorized).ErrorCode);
		// Some platforms give the status line under the key "NULL".
		var forbidden = new Dictionary<string, string> { { "NULL", "HTTP/1.1 403 Forbidden" } };
		Assert.Equal(403, new HttpError("Network Connection Error.", "Request failed", forbidden).ErrorCode);
		// A status value without a code gives 0, the same as having no code at all.
		var garbled = new Dictionary<string, string> { { "STATUS", "garbled" } };
		Assert.Equal(0, new HttpError("Network Connection Error.", "Request failed", garbled).ErrorCode);
	}

	[Fact]
	public void ServerErrorMessagesGiveTheMessageForKnownCodesTheDefaultOtherwiseAndTheLastAddedWins()
	{
		// A table with no entries answers every code with the shared DefaultError instance.
		var messages = new ServerErrorMessages();
		Assert.Same(ServerErrorMessages.DefaultError, messages.GetServerErrorData(401));

		// After the default messages are added, 401 has the wrong-password message and its help
		// URL, while 404 is not among them and still gets DefaultError.
		messages.AddDefaultServerErrorMessages();
		ServerErrorData wrongPassword = messages.GetServerErrorData(401);
		Assert.Equal("Email/Password is incorrect.", wrongPassword.FriendlyErrorMessage);
		Assert.Equal("https://dashboard.viewer-service.example/forgot-password", wrongPassword.ButtonUrl);
		Assert.Same(ServerErrorMessages.DefaultError, messages.GetServerErrorData(404));

		var wrongPasscode = new ServerErrorData(401, "Passcode is incorrect.", "Need Help?", "https://help.example/passcode");
		messages.AddErrorData(wrongPasscode);
		Assert.Same(wrongPasscode, messages.GetServerErrorData(401));
	}

	[Fact]
	public void OfflineJsonDataKeepsOneEntryPerUserAndKeyAndReadsEmptyJsonAsNoData()
	{
		TestSupport.FreshEngine();
		// The username has capitals and surrounding spaces. Before anything is saved, the entry
		// reads as the empty string.
		var catalog = new OfflineJsonData("catalog") { Username = " Alice@Example.com ", SecondaryKey = "101" };
		Assert.Equal(string.Empty, catalog.GetJsonData());

		catalog.SaveJsonData("[{\"Id\":1}]");
		// The same user in another case or with spaces reads the same entry.
		Assert.Equal("[{\"Id\":1}]", OfflineJsonData.GetJsonData("catalog", "101", "alice@example.com"));
		Assert.True(catalog.DoesDataExistInCache("ALICE@example.com"));
		Assert.False(catalog.DoesDataExistInCache("bob@example.com"));
		// A different secondary key is a different entry, even for the same user.
		Assert.False(catalog.DoesDataExistInCache("alice@example.com", "102"));

		// An empty list is kept but read back as no data.
		catalog.SaveJsonData("bob@example.com", "[]");
		Assert.True(catalog.DoesDataExistInCache("bob@example.com"));
		Assert.Equal(string.Empty, catalog.GetJsonData("bob@example.com"));
		// null counts as empty, while a list holding one empty object does not.
		Assert.True(JsonHelper.IsEmptyJsonOrString(null));
		Assert.False(JsonHelper.IsEmptyJsonOrString("[{}]"));
	}

	[Fact]
	public void TolerantEnumConverterReadsNamesInAnyCaseAndFallsBackToUnknownOrTheFirstName()
	{
		var settings = new JsonSerializerSettings();
		settings.Converters.Add(TolerantEnums());

		// Names match in any case, and a number is read as the enum's value: 1 gives
		// Media_Gallery.
		Assert.Equal(Page.eType.Landing, JsonConvert.DeserializeObject<Page>("{\"Type\":\"LANDING\"}", settings).Type);
		Assert.Equal(Page.eType.Media_Gallery, JsonConvert.DeserializeObject<Page>("{\"Type\":1}", settings).Type);
		// A name or number the enum lacks becomes Unknown instead of failing.
		Assert.Equal(Page.eType.Unknown, JsonConvert.DeserializeObject<Page>("{\"Type\":\"Brochure\"}", settings).Type);
		Assert.Equal(Page.eType.Unknown, JsonConvert.DeserializeObject<Page>("{\"Type\":7}", settings).Type);
		// An enum without "Unknown" falls back to its first name.
		var animation = JsonConvert.DeserializeObject<ModelAnimation>("{\"AnimateBehavior\":\"PING_PONG\"}", settings);
		Assert.Equal(ModelAnimation.eBehaviour.FORWARD, animation.AnimateBehavior);
	}

	[Fact]
	public void TypeConvertersPickTheClassByTypeInAnyCaseAndRejectUnknownTypes()
	{
		TestSupport.FreshEngine();
		var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
		settings.Converters.Add(new HotspotDataConverter());
		settings.Converters.Add(new MediaDataConverter());
		settings.Converters.Add(new PageComponentDataConverter());
		settings.Converters.Add(TolerantEnums());

		// Each converter picks the subclass from the object's type field, read under "type" or
		// "Type" and in any case.
		var media = JsonConvert.DeserializeObject<List<MediaData>>(
			"[{\"type\":\"IMAGE\"},{\"Type\":\"pdf\"},{\"type\":\"Document\"}]", settings);
		Assert.IsType<ImageMedia>(media[0]);
		Assert.IsType<PDFMedia>(media[1]);
		// "pdf" and "Document" both give PDFMedia.
		Assert.IsType<PDFMedia>(media[2]);

		var components = JsonConvert.DeserializeObject<List<PageComponent>>(
			"[{\"type\":\"CATALOG\"},{\"type\":\"Media\",\"Media\":{\"type\":\"image\"}}]", settings);
		Assert.IsType<CatalogComponent>(components[0]);
		Assert.IsType<ImageMedia>(Assert.IsType<MediaComponent>(components[1]).Media);

		var hotspots = JsonConvert.DeserializeObject<List<Hotspot>>("[{\"type\":\"HotspotPopUp\"},{\"Type\":\"hotspoturl\"}]", settings);
		Assert.IsType<HotspotPopUp>(hotspots[0]);
		Assert.IsType<HotspotUrl>(hotspots[1]);

		// A type no converter knows throws ApplicationException.
		Assert.Throws<ApplicationException>(() => JsonConvert.DeserializeObject<List<MediaData>>("[{\"type\":\"audio\"}]", settings));
		Assert.Throws<ApplicationException>(() => JsonConvert.DeserializeObject<List<PageComponent>>("[{\"type\":\"banner\"}]", settings));
		Assert.Throws<ApplicationException>(() => JsonConvert.DeserializeObject<List<Hotspot>>("[{\"type\":\"HotspotSound\"}]", settings));
	}

	[Fact]
	public void ServerUrlsFollowTheBuildTypeUntilACompleteServerConfigOverridesThem()
	{
		TestSupport.FreshEngine();
		TestSupport.StartServer();
		BuildSettings build = new GameObject("BuildSettings").AddComponent<BuildSettings>();
		// ChangeBuildType sets both the server URL and the API's service config URL. The host
		// follows the build type and the path holds the API version.
		build.ChangeBuildType(BuildSettings.eBuildType.Stage);
		ServerAPI api = ServerAPI.Instance;
		Assert.Equal("https://stage-api.gameservice.example/", build.ServerUrl);
		Assert.Equal("https://stage-static.viewer-service.example/app/2.1/service-config.json", api.ServerConfigUrl);
		build.ChangeBuildType(BuildSettings.eBuildType.ProductionStore);
		Assert.Equal("https://api.gameservice.example/", build.ServerUrl);
		Assert.Equal("https://static.viewer-service.example/app/2.1/service-config.json", api.ServerConfigUrl);

		// A config without a version changes nothing.
		build.SetupServerConfig(new ServerConfig { APIUrl = "http://localhost:8090/" });
		Assert.Equal("https://api.gameservice.example/", build.ServerUrl);

		// A config with a version takes over: its APIUrl stays the server URL even after the build
		// type changes, and its version replaces 2.1 in the config URL.
		build.SetupServerConfig(new ServerConfig { APIUrl = "http://localhost:8090/", APIVersion = "9.9" });
		build.ChangeBuildType(BuildSettings.eBuildType.Test);
		Assert.Equal("http://localhost:8090/", build.ServerUrl);
		Assert.Equal("https://test-static.viewer-service.example/app/9.9/service-config.json", api.ServerConfigUrl);

		// The API's URLs were rebuilt: the version check reaches the backend stand-in, which
		// supports 2.1 only. The request container, destroyed meanwhile, is made again.
		UnityEngine.Object.DestroyImmediate(HttpRequest.HttpContainer);
		string result = null;
		// The three callbacks each set result, so "invalid" means the check reached the backend
		// without an error and 9.9 was refused.
		api.RunAPICheck(new ActionRequestBasic(() => result = "valid"), new ActionRequestBasic(() => result = "invalid"),
			error => result = "error " + error.ServerErrorMessage);
		Engine.RunUntil(() => result != null);
		Assert.Equal("invalid", result);
	}

	[Fact]
	public void LoadScreenHoldsAtZeroWaitsForEveryDownloadAndHoldsAt100BeforeItsCallback()
	{
		TestSupport.StartScene();
		LoadScreenManager loader = LoadScreenManager.Instance;
		DownloadManager downloads = new GameObject("downloads").AddComponent<DownloadManager>();
		// Progress before any sequence changes nothing and keeps later updates coming.
		EventManager.Instance.SignalDownloadProgress(1, 0.5f);
		Engine.RunFrames(2);
		int completed = 0;
		// The partition follows the downloads the DownloadManager reports. Two downloads of 100
		// bytes each start after the sequence begins.
		loader.BeginLoadingSequence(new ActionRequestBasic(() => completed++), DownloadManager.eDownloadType.Normal,
			new LoadScreenPartition(downloads));
		downloads.OnDownloadStarted(1, "http://localhost:8090/a", 100);
		downloads.OnDownloadStarted(2, "http://localhost:8090/b", 100);
		Engine.RunFrames(10);
		Assert.True(loader.IsLoadingInProgress);
		Text percent = FormLoadScreen.Instance.PercentText;
		// Until these downloads report progress, the bar holds at 0%.
		Assert.Equal("0%", percent.text);

		// Half of download 1 is 50 of the 200 bytes, which gives 25%.
		EventManager.Instance.SignalDownloadProgress(1, 0.5f);
		Engine.RunFrames(2);
		Assert.Equal("25%", percent.text);
		// The bar never moves back.
		EventManager.Instance.SignalDownloadProgress(1, 0.2f);
		Engine.RunFrames(2);
		Assert.Equal("25%", percent.text);

		// With download 1 finished, 100 of 200 bytes gives 50%, and the callback waits for
		// download 2.
		downloads.OnDownloadFinished();
		EventManager.Instance.SignalDownloadProgress(1, 1f);
		Engine.RunFrames(10);
		Assert.Equal("50%", percent.text);
		Assert.Equal(0, completed);

		// A failed download counts as finished; the screen then holds at 100% for a few frames.
		downloads.OnDownloadFailed("http://localhost:8090/b");
		EventManager.Instance.SignalDownloadProgress(2, 1f);
		Engine.RunFrames(3);
		Assert.Equal("100%", percent.text);
		Assert.Equal(0, completed);
		// Twenty more frames pass the hold, so the callback runs once and loading ends.
		Engine.RunFrames(20);
		Assert.Equal(1, completed);
		Assert.False(loader.IsLoadingInProgress);

		// A sequence begun while the last one holds on 100% replaces its callback and waits for
		// its own download.
		loader.BeginLoadingSequence(new ActionRequestBasic(() => completed++), DownloadManager.eDownloadType.Normal,
			new LoadScreenPartition(downloads));
		// A sequence with no downloads of its own also reaches 100%. Seven frames in, it is still
		// holding when the next one begins.
		Engine.RunFrames(7);
		Assert.Equal("100%", percent.text);
		int next = 0;
		loader.BeginLoadingSequence(new ActionRequestBasic(() => next++), DownloadManager.eDownloadType.Normal,
			new LoadScreenPartition(downloads));
		downloads.OnDownloadStarted(3, "http://localhost:8090/c", 100);
		Engine.RunFrames(20);
		// Download 3 keeps the sequence open: twenty frames pass and its callback has not run.
		Assert.Equal(0, next);
		Assert.True(loader.IsLoadingInProgress);
		downloads.OnDownloadFinished();
		EventManager.Instance.SignalDownloadProgress(3, 1f);
		Engine.RunFrames(20);
		Assert.Equal(1, next);
		// completed stays 1 because the replaced callback never runs.
		Assert.Equal(1, completed);
	}

	[Fact]
	public void DownloaderRetriesAFailedDownloadTheGivenNumberOfTimesThenReportsOnce()
	{
		TestSupport.FreshEngine();
		TestSupport.StartServer();
		var calls = new List<DownloadTaskArgs>();
		// TotalNumberOfRetrys of 2 allows two retries after the first failure. The file does not
		// exist, so every attempt gets 404.
		var missing = new DownloadTaskArgs(1, "http://localhost:8090/media/no-such-file.png", ".png", "1") { TotalNumberOfRetrys = 2 };
		// The count is taken before the call, so the assertion that follows shows that
		// DownloadBytes sends no request by itself.
		int requests = Engine.PendingRequests;
		Downloader.DownloadBytes(new DownloadBytesTask((bytes, args) => calls.Add(args), missing));
		// The request goes out when the queue starts it, in a later frame.
		Assert.Equal(requests, Engine.PendingRequests);
		Engine.RunUntil(() => calls.Count > 0);
		// Extra frames give any further retry or second report time to show up, so Single proves
		// there is one report.
		Engine.RunFrames(30);

		Assert.Single(calls);
		Assert.False(missing.WasSuccessful);
		Assert.Equal(2, missing.NumberOfRetrys);
		Assert.Equal(404, missing.Error.ErrorCode);

		// No URL fails at once, without a request or a retry.
		var noUrl = new DownloadTaskArgs(2, string.Empty, ".png", "2");
		Downloader.DownloadBytes(new DownloadBytesTask((bytes, args) => calls.Add(args), noUrl));
		// The callback has already run by the time DownloadBytes returns, with no frames pumped.
		Assert.Same(noUrl, calls[1]);
		Assert.False(noUrl.WasSuccessful);
		Assert.Equal(0, noUrl.NumberOfRetrys);
	}

	[Fact]
	public void InternetManagerReportsTheFirstResultThenOnlyFlipsAndNothingInAirplaneMode()
	{
		TestSupport.FreshEngine();
		// The verifier supplies reachability. Later, setting its status drives InternetManager at
		// once, without any frames.
		var verifier = new GameObject("verifier").AddComponent<InternetReachabilityVerifier>();
		// Nothing serves this, so the first check says Offline.
		verifier.CheckUrl = "http://127.0.0.1:9/no-such-check";
		InternetManager internet = new GameObject("InternetManager").AddComponent<InternetManager>();
		EventRecorder events = new GameObject("recorder").AddComponent<EventRecorder>();
		// The recorder receives events through its OnInternetLost and OnInternetGained methods.
		EventManager.Instance.RegisterForEvents(events);
		Engine.RunUntil(() => verifier.status == InternetReachabilityVerifier.Status.Offline);
		Assert.Equal("lost", string.Join(" ", events.Names));

		// NetVerified counts as online, and Error and Mismatch as offline. Going from Error to
		// Mismatch is no flip, so it sends nothing, and the names read lost, gained, lost.
		verifier.status = InternetReachabilityVerifier.Status.NetVerified;
		verifier.status = InternetReachabilityVerifier.Status.Error;
		verifier.status = InternetReachabilityVerifier.Status.Mismatch;
		Assert.Equal("lost gained lost", string.Join(" ", events.Names));

		// In airplane mode no event is sent, but the state still follows the network.
		internet.SetInAirplaneMode();
		// NetVerified in airplane mode sends nothing but is still taken in, so Offline after
		// airplane mode ends is a flip and sends a fourth "lost".
		verifier.status = InternetReachabilityVerifier.Status.NetVerified;
		internet.DisableAirplaneMode();
		verifier.status = InternetReachabilityVerifier.Status.Offline;
		Assert.Equal("lost gained lost lost", string.Join(" ", events.Names));

		// An invalid API version forces offline mode for good.
		internet.ForceInOfflineMode();
		// Going online after the forced offline mode sends nothing, and the API version stays
		// marked invalid.
		verifier.status = InternetReachabilityVerifier.Status.NetVerified;
		Assert.Equal("lost gained lost lost", string.Join(" ", events.Names));
		Assert.True(internet.IsApiVersionInvalid);
	}

	[Fact]
	public void AnimationsPlayOneAtATimeLoopTheirCountAndAForwardReverseOneRewindsBeforeTheNext()
	{
		TestSupport.FreshEngine();
		// Each of the three clips lasts one second. Animation3 has no ModelAnimation with Id 3
		// below.
		const string model = "{\"name\":\"Model\",\"animations\":[{\"name\":\"Animation1\",\"length\":1},"
			+ "{\"name\":\"animation2\",\"length\":1},{\"name\":\"Animation3\",\"length\":1}]}";
		var prefab = (GameObject)AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes(model)).mainAsset;
		var product = new GameObject("Product");
		Animation clips = UnityEngine.Object.Instantiate(prefab, product.transform).GetComponent<Animation>();
		AnimationController controller = AnimationController.SetupAnimationController(product.transform, new[]
		{
			new ModelAnimation { Id = 1, DisplayName = "Spin", AnimateBehavior = ModelAnimation.eBehaviour.FORWARD, TimesToAnimate = 2 },
			new ModelAnimation { Id = 2, DisplayName = "Open", AnimateBehavior = ModelAnimation.eBehaviour.FORWARD_REVERSE, TimesToAnimate = 1 },
		});
		int stops = 0;
		controller.OnAnimationStopped = () => stops++;
		// Clips match "animation" + Id in any case; a clip without data is dropped.
		Assert.Equal(new[] { "Spin", "Open" }, controller.AnimationNames);

		// Spin plays twice, so at 1.5 seconds it is in its second loop.
		controller.PlayAnimation(1);
		Engine.RunSeconds(1.5f);
		Assert.True(clips.IsPlaying("Animation1"));
		// Asked while another plays, it is dropped.
		controller.PlayAnimation(2);
		// At 2.5 seconds both loops of Spin are done, so nothing plays and the stop callback has
		// run once.
		Engine.RunSeconds(1f);
		Assert.False(clips.isPlaying);
		Assert.Equal(1, stops);

		// Open plays forward once and stays open, so it has stopped after its one-second clip.
		controller.PlayAnimation(2);
		Engine.RunSeconds(1.5f);
		Assert.False(clips.isPlaying);
		Assert.Equal(2, stops);

		// The open one is played back to its start before the next one plays.
		controller.PlayAnimation(1);
		Assert.True(clips.IsPlaying("animation2"));
		// A negative speed means the clip is running backwards.
		Assert.True(clips["animation2"].speed < 0);
		// Once the one-second rewind is over, Spin starts.
		Engine.RunSeconds(1.5f);
		Assert.True(clips.IsPlaying("Animation1"));

		// A name not among the clips is refused and leaves the controller working.
		Engine.RunSeconds(2f);
		Assert.Throws<ArgumentException>(() => controller.PlayAnimation("animation9"));
		controller.PlayAnimation(2);
		Engine.RunSeconds(1.5f);
		// Reset without snapping plays the open one back, then forgets it.
		controller.ResetAnimations(false);
		Engine.RunSeconds(1.5f);
		Assert.False(clips.isPlaying);
		Assert.Empty(Engine.Errors);
		// 0 times to animate loops until reset.
		var other = new GameObject("Other");
		Animation otherClips = UnityEngine.Object.Instantiate(prefab, other.transform).GetComponent<Animation>();
		AnimationController.SetupAnimationController(other.transform, new[]
		{
			new ModelAnimation { Id = 1, DisplayName = "Spin", AnimateBehavior = ModelAnimation.eBehaviour.FORWARD, TimesToAnimate = 0 },
		}).PlayAnimation(1);
		// 3.5 seconds is past three lengths of the clip, and it still plays.
		Engine.RunSeconds(3.5f);
		Assert.True(otherClips.IsPlaying("Animation1"));
	}

	[Fact]
	public void ABundleRequestedAgainFromItsCallbackIsDownloadedAgainAndAnEmptyBundleHasNoMainAsset()
	{
		TestSupport.StartScene();
		const string url = "http://localhost:8090/media/no-such-bundle";
		var results = new List<bool>();
		// The first request fails and its callback asks for the same URL again. A
		// TotalNumberOfRetrys of 0 makes each request fail after one attempt.
		AssetBundleCache.Instance.ForceCacheAndLoad(new DownloadAssetBundleTask((bundle, args) =>
		{
			results.Add(args.WasSuccessful);
			// A retry from the failed download's callback.
			AssetBundleCache.Instance.ForceCacheAndLoad(new DownloadAssetBundleTask((retried, retryArgs) => results.Add(retryArgs.WasSuccessful),
				new DownloadTaskArgs(2, url, ".png", "2") { TotalNumberOfRetrys = 0 }));
		}, new DownloadTaskArgs(1, url, ".png", "1") { TotalNumberOfRetrys = 0 }));
		Engine.RunUntil(() => results.Count == 2, 5);
		// Both requests report failure, so the request made from inside the callback was carried
		// out and not dropped.
		Assert.Equal(new[] { false, false }, results);

		// A bundle without animations, once unloaded along with its objects, makes GetMainAsset
		// return null.
		AssetBundle unloaded = AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes("{\"name\":\"Model\"}"));
		unloaded.Unload(true);
		Assert.Null(AssetBundleHelper.GetMainAsset(unloaded));
	}

	[Fact]
	public void TilesKeepTheThumbnailsProportionsAndALockedZKeepsTheStartingZ()
	{
		TestSupport.FreshEngine();
		var tile = new GameObject("Tile").AddComponent<CatalogTileView>();
		tile.Image = new GameObject("Image").AddComponent<Image>();
		// A 4 by 2 sprite gives the image's AspectRatioFitter a ratio of 4 / 2 = 2.
		tile.OnSpriteUpdated(Sprite.Create(new Texture2D(4, 2), new Rect(0, 0, 4, 2), new Vector2(0.5f, 0.5f)));
		Assert.Equal(2f, tile.Image.GetComponent<AspectRatioFitter>().aspectRatio);

		// The lock is set before the object is first enabled, as in a scene.
		var locked = new GameObject("Locked");
		locked.SetActive(false);
		locked.transform.position = new Vector3(1, 2, 5);
		locked.AddComponent<IgnoreParentTransform>().LockPositionZ = true;
		locked.SetActive(true);
		Engine.RunFrames(2);
		// After two frames, z is still 5, its value when the object was first enabled.
		Assert.Equal(5f, locked.transform.position.z);
	}

	[Fact]
	public void OfflineLoginIsAllowedOnlyWithin48HoursOfTheLastOnlineLogin()
	{
		TestSupport.StartScene();
		HeadlessPlayer.Execute("type FormLogin/Email alice@example.com");
		HeadlessPlayer.Execute("type FormLogin/Password trail-runner");
		HeadlessPlayer.Execute("click FormLogin/Submit");
		HeadlessPlayer.Execute("click Settings(Clone)");
		HeadlessPlayer.Execute("click Settings(Clone)/SettingsMenu/Logout");
		HeadlessPlayer.Execute("click FormLogin/OnlineOffline");

		// 49 hours is past the 48-hour window and 47 hours is within it. The time is written
		// straight into PlayerPrefs, so no real waiting is needed.
		SetLastOnlineLogin("alice@example.com", DateTime.UtcNow.AddHours(-49));
		HeadlessPlayer.Execute("click FormLogin/Submit");
		Assert.Contains("Offline mode permissions expired for this email.", HeadlessPlayer.Execute("show"));

		SetLastOnlineLogin("alice@example.com", DateTime.UtcNow.AddHours(-47));
		HeadlessPlayer.Execute("click FormLogin/Submit");
		string screen = HeadlessPlayer.Execute("show");
		Assert.Contains("Footwear", screen);
		Assert.DoesNotContain("expired", screen);
	}

	/// <summary>
	/// The login screen keeps each email's last online login in PlayerPrefs under this key.
	/// </summary>
	private static void SetLastOnlineLogin(string email, DateTime time)
	{
		PlayerPrefs.SetString("LAST_LOGIN_META_DATA_KEY_" + email, JsonConvert.SerializeObject(new LastLoginMetaData { Time = time }));
	}
}

/// <summary>
/// Records the connection events EventManager delivers.
/// </summary>
public class EventRecorder : MonoBase
{
	/// <summary>
	/// Names grow in the order the events arrive.
	/// </summary>
	public List<string> Names = new List<string>();

	public void OnInternetLost()
	{
		Names.Add("lost");
	}

	public void OnInternetGained()
	{
		Names.Add("gained");
	}
}
