/*
 * The login and catalog-select jobs run here as a user would run them, through typed player
 * commands, and each test checks substrings of the text dump that "show" returns. Each test begins
 * with StartScene, and some then call RestartApp or RestartServer to check what survives a
 * restart. LogIn and AssertLoginScreen hold the steps and checks that several tests share.
 */
using System;
using System.IO;
using BackendServer;
using UnityEngine.Headless;
using Xunit;
using static TestSupport;

/// <summary>
/// The login screen's and the catalog select screen's jobs, each
/// driven through the scene the player builds with the commands a user types, against the backend
/// stand-in.
/// </summary>
public class LoginJobsTests
{
	/// <summary>
	/// Submit must come last: as the password test shows, it checks the email first, then the
	/// password, then asks the backend.
	/// </summary>
	private static void LogIn(string email, string password)
	{
		Do("type Email " + email);
		Do("type Password " + password);
		Do("click Submit");
	}

	/// <summary>
	/// The login screen is recognised by its Submit button labelled "Login" and by having no
	/// catalog tiles, which appear only after a login.
	/// </summary>
	private static void AssertLoginScreen(string shown)
	{
		Assert.Contains("Submit  [button] \"Login\"", shown);
		Assert.DoesNotContain("CatalogTile", shown);
	}

	[Fact]
	public void AServiceConfigWithAnUnsupportedApiVersionForcesOfflineMode()
	{
		// The backend's service config moves the app to API 2.0, which its version list lacks:
		// the app checks the version the config gave it, so both the config and the check show.
		string ownData = Path.Combine(Path.GetDirectoryName(typeof(Backend).Assembly.Location), "data");
		// A throwaway data folder gets the backend's users and version list, plus a service config
		// under app/2.1 that names API version 2.0.
		string data = Directory.CreateTempSubdirectory("backend-data-").FullName;
		Directory.CreateDirectory(Path.Combine(data, "app", "2.1"));
		File.Copy(Path.Combine(ownData, "users.json"), Path.Combine(data, "users.json"));
		File.Copy(Path.Combine(ownData, "version.json"), Path.Combine(data, "version.json"));
		File.WriteAllText(Path.Combine(data, "app", "2.1", "service-config.json"), "{\"APIUrl\": \"{base}\", \"APIVersion\": \"2.0\"}");
		try
		{
			// The scene starts against a backend that reads this folder.
			TestSupport.StartScene(data);

			string shown = Do("show");
			AssertLoginScreen(shown);
			// With the version unsupported, offline mode is forced: the toggle is left off and
			// disabled, and the password field is absent from the dump.
			Assert.Contains("OnlineOffline  [toggle off] \"Offline Mode\" (disabled)", shown);
			Assert.Contains("Login Error: This version of the app is no longer supported.", shown);
			Assert.DoesNotContain("Password", shown);

			// A version list the app cannot read is an error, each time it is asked.
			File.WriteAllText(Path.Combine(data, "version.json"), "{\"versions\": [\"2.1\"]}");
			for (int i = 0; i < 2; i++)
			{
				// result is reset each round, so each round's assertion rests on that round's own
				// callback only.
				string result = null;
				ServerAPI.Instance.RunAPICheck(new ActionRequestBasic(() => result = "valid"), new ActionRequestBasic(() => result = "invalid"),
					error => result = "error");
				Engine.RunUntil(() => result != null, 5);
				Assert.Equal("error", result);
			}
		}
		finally
		{
			// The temporary folder is removed even when an assertion fails.
			Directory.Delete(data, true);
		}
	}

	[Fact]
	public void PasswordLoginShowsTheCatalogSelectAndEachMistakeItsMessage()
	{
		TestSupport.StartScene();

		// Each empty or wrong field gets its own message, in order: missing email, missing
		// password, then the backend's rejection of a wrong password.
		Do("click Submit");
		Assert.Contains("Login Error: Please enter an email", Do("show FormLogin"));
		Do("type Email alice@example.com");
		Do("click Submit");
		Assert.Contains("Login Error: Please enter a password", Do("show FormLogin"));
		Do("type Password runner");
		Do("click Submit");
		Assert.Contains("Login Error: Email/Password is incorrect.", Do("show FormLogin"));

		Do("type Password trail-runner");
		Do("click Submit");
		// After the right password, the catalog select shows both catalog tiles and a media tile,
		// and the Submit button is gone.
		string shown = Do("show");
		Assert.Contains("CatalogTile(Clone)#1  [button] \"Footwear\"", shown);
		Assert.Contains("CatalogTile(Clone)#2  [button] \"Outdoor Gear\"", shown);
		Assert.Contains("MediaTile(Clone)#1  [button] \"Spring Lookbook\"", shown);
		Assert.Contains("Title  \"Main Menu\"", shown);
		Assert.DoesNotContain("Submit", shown);
	}

	[Fact]
	public void APasscodeLogsInAgainAtTheNextStartUntilLogout()
	{
		TestSupport.StartScene();
		// SwitchLoginType turns the second field into a passcode, so it takes 1234 and then 4321.
		Do("click SwitchLoginType");
		LogIn("bob@example.com", "1234");
		Assert.Contains("Login Error: Passcode is invalid", Do("show FormLogin"));
		Do("type Password 4321");
		Do("click Submit");
		Assert.Contains("CatalogTile(Clone)  [button] \"Outdoor Gear\"", Do("show"));

		// After a restart the catalog select shows again without a new login, until Logout.
		TestSupport.RestartApp();
		Assert.Contains("CatalogTile(Clone)  [button] \"Outdoor Gear\"", Do("show"));

		Do("click Settings(Clone)");
		Do("click Logout");
		AssertLoginScreen(Do("show"));
		TestSupport.RestartApp();
		AssertLoginScreen(Do("show"));
	}

	[Fact]
	public void OfflineLoginNeedsAnEarlierOnlineLoginAndShowsItsCachedCatalogs()
	{
		TestSupport.StartScene();
		// Offline mode, before any online login, has no data for this email.
		Do("click OnlineOffline");
		Do("type Email alice@example.com");
		Do("click Submit");
		Assert.Contains("Login Error: No offline data for this email.", Do("show FormLogin"));

		Do("click OnlineOffline");
		// One online login followed by a logout stores alice's data. Submit is then clicked
		// without typing, so it uses the email the field still holds.
		LogIn("alice@example.com", "trail-runner");
		Do("click Settings(Clone)");
		Do("click Logout");
		Do("click OnlineOffline");
		Do("click Submit");

		// Catalogs never opened have nothing cached, so their tiles cannot be opened offline.
		string shown = Do("show");
		Assert.Contains("CatalogTile(Clone)#1  [button] \"Footwear\" | \"Running and court shoes\" (disabled)", shown);
		Assert.Contains("MediaTile(Clone)#3  [button] \"Brand Film\"", shown);
		Assert.Contains("Title  \"Main Menu\"", shown);
	}

	[Fact]
	public void HelpShowsItsTextAndTheErrorButtonOpensItsPage()
	{
		TestSupport.StartScene();
		Do("click FormLogin/Help");
		string help = Do("show HelpModal");
		Assert.Contains("Subheader1  \"Login With A Password:\"", help);
		Assert.Contains("This is the default (and most common) way to log in.", help);

		// A wrong password shows an error with a help button, and clicking it returns a device
		// line opening the forgot-password page in a web view.
		LogIn("alice@example.com", "runner");
		Assert.Contains("Error/Help  [button] \"Need Help?\"", Do("show FormLogin"));
		Assert.Contains("[device] web view https://dashboard.viewer-service.example/forgot-password", Do("click Error/Help"));
	}

	[Fact]
	public void OpeningACatalogShowsTheViewerWithItsProductsAndTheFirstModel()
	{
		TestSupport.StartScene();
		LogIn("alice@example.com", "trail-runner");
		Do("click CatalogTile(Clone)#1");

		string shown = Do("show");
		Assert.Contains("Title  \"Trail Runner\"", shown);
		Assert.Contains("MainMenu(Clone)  [button] \"Main Menu\"", shown);
		// The model is looked for only after the "3D:" marker in the dump, so a match elsewhere in
		// it does not count.
		Assert.Contains("TrailRunner(Clone)", shown.Substring(shown.IndexOf("3D:", StringComparison.Ordinal)));
		Assert.DoesNotContain("CatalogTile", shown);
		// ShowMenu opens the product list, where the first product's toggle is on because that
		// product is the one shown.
		Do("click ShowMenu");
		string products = Do("show FormProductCatalog");
		Assert.Contains("Product(Clone)#1  [toggle on] \"Trail Runner\"", products);
		Assert.Contains("Product(Clone)#2  [toggle off] \"Court Classic\"", products);
	}

	[Fact]
	public void LandingMediaTilesShowTheirImageDocumentAndVideoAndEmailThem()
	{
		TestSupport.StartScene();
		LogIn("alice@example.com", "trail-runner");

		Do("click MediaTile(Clone)#1");
		string shown = Do("show");
		Assert.Contains("FormFullscreenMedia/Title  \"Spring Lookbook\"", shown);
		Assert.DoesNotContain("CatalogTile", shown);
		// Back returns to the catalog select before the other tiles are clicked.
		Do("click Back(Clone)");

		// The document tile and the video tile each answer the click with a device line naming the
		// file and its size.
		Assert.Matches(@"\[device\] open pdf .*4001\.pdf \(585 bytes\)", Do("click MediaTile(Clone)#2"));
		Assert.Matches(@"\[device\] play movie .*5001\.mp4 \(24 bytes\)", Do("click MediaTile(Clone)#3"));
		Assert.Matches(@"\[device\] mail composer .*subject 'Check out this document about the Care Guide\.'.*attachment .*4001\.pdf",
			Do("click MediaTile(Clone)#2/Share"));
	}

	[Fact]
	public void SettingsCacheEveryCatalogClearAllDataAndLogOut()
	{
		TestSupport.StartScene();
		LogIn("alice@example.com", "trail-runner");
		Do("click Settings(Clone)");
		Do("click GetAllCatalogs");
		Do("click Logout");
		AssertLoginScreen(Do("show"));

		// Offline, every catalog can now be opened.
		Do("click OnlineOffline");
		Do("click Submit");
		string shown = Do("show");
		// The newline right after the description shows the line ends there, with no "(disabled)".
		Assert.Contains("CatalogTile(Clone)#1  [button] \"Footwear\" | \"Running and court shoes\"\n", shown);
		Assert.Contains("CatalogTile(Clone)#2  [button] \"Outdoor Gear\" | \"Lanterns and packs\"\n", shown);

		Do("click Settings(Clone)");
		Do("click ClearAllData");
		Assert.Contains("\"Clear all downloaded data?\"", Do("show"));
		// Button1 confirms the dialog. The app is then back on the login screen, and offline login
		// finds no data any more.
		Do("click Button1");
		AssertLoginScreen(Do("show"));
		Do("click Submit");
		Assert.Contains("Login Error: No offline data for this email.", Do("show FormLogin"));
	}

	[Fact]
	public void ACatalogThatFailsToLoadOpensFromItsCacheOffline()
	{
		TestSupport.StartScene();
		LogIn("alice@example.com", "trail-runner");
		// Opening the first catalog online and leaving it caches that catalog.
		Do("click CatalogTile(Clone)#1");
		Do("click MainMenu(Clone)");

		// The backend restarts and forgets the session, so the catalog request is refused.
		TestSupport.RestartServer();
		Do("click CatalogTile(Clone)#1");
		string popUp = Do("show");
		Assert.Contains("\"Login Authorization Lost\"", popUp);
		Assert.Contains("Button1  [button] \"Go Offline\"", popUp);
		// Going offline opens the cached catalog. Back on the catalog select, only the catalog
		// opened before is enabled.
		Do("click Button1");

		string shown = Do("show");
		Assert.Contains("Title  \"Trail Runner\"", shown);
		Assert.Contains("TrailRunner(Clone)", shown.Substring(shown.IndexOf("3D:", StringComparison.Ordinal)));
		Do("click MainMenu(Clone)");
		shown = Do("show");
		Assert.Contains("CatalogTile(Clone)#1  [button] \"Footwear\" | \"Running and court shoes\"\n", shown);
		Assert.Contains("CatalogTile(Clone)#2  [button] \"Outdoor Gear\" | \"Lanterns and packs\" (disabled)", shown);
	}
}
