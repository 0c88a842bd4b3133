/*
 * Drives the product viewer end to end through the scene the headless player builds, typing the
 * commands a user would and reading back the text that `show` prints. Each test begins with
 * OpenCatalog, which starts a new engine, backend and app statics through TestSupport.StartScene,
 * logs in and opens a catalog tile, so no test inherits another's state. Assertions match object
 * names, toggle states and quoted labels in `show` output, the 3D part cut out by View3D and
 * PivotLine, and Device.Log lines such as "play movie" or "web view".
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Headless;
using Xunit;
using static TestSupport;

/// <summary>
/// The viewer's jobs, each driven through the scene the player
/// builds with the commands a user types, against the backend stand-in.
/// </summary>
public class ViewerJobsTests
{
	/// <summary>The `show` output from its "3D:" line on: what the 3D view holds.</summary>
	private static string View3D()
	{
		string shown = Do("show");
		// IndexOf gives -1 when there is no "3D:" line, and Substring(-1) throws, so a view
		// without a 3D section fails the test here.
		return shown.Substring(shown.IndexOf("3D:", StringComparison.Ordinal));
	}

	/// <summary>The 3D line of the viewer's pivot, which carries the model's rotation and zoom.</summary>
	private static string PivotLine()
	{
		// Trimming ignores leading whitespace before the name; First throws when no line starts
		// with "Pivot", which fails the test.
		return View3D().Split('\n').Select(line => line.Trim()).First(line => line.StartsWith("Pivot", StringComparison.Ordinal));
	}

	/// <summary>Logs in as alice with her password and opens the n-th catalog tile: the viewer with its first product.</summary>
	private static void OpenCatalog(int tile)
	{
		// Every call gets a new data folder, PlayerPrefs and statics, so the login below always
		// starts from a first launch.
		TestSupport.StartScene();
		Do("type Email alice@example.com");
		Do("type Password trail-runner");
		Do("click Submit");
		Do("click CatalogTile(Clone)#" + tile);
		// MainMenu(Clone) belongs to the viewer, so seeing it shows the tile opened the viewer.
		Assert.Contains("MainMenu(Clone)", Do("show"));
	}

	[Fact]
	public void ChoosingAnotherProductReplacesTheModel()
	{
		OpenCatalog(1);
		Assert.Contains("TrailRunner(Clone)", View3D());

		Do("click ShowMenu");
		// Product 2 is toggled off because the viewer opened on product 1.
		Assert.Contains("Product(Clone)#2  [toggle off] \"Court Classic\"", Do("show"));
		Do("click Product(Clone)#2");
		Do("click HideMenu");

		string shown = Do("show");
		Assert.Contains("Title  \"Court Classic\"", shown);
		// HideMenu no longer being listed shows the product menu closed.
		Assert.DoesNotContain("HideMenu", shown);
		Assert.Contains("CourtClassic(Clone)", View3D());
		Assert.DoesNotContain("TrailRunner", View3D());
	}

	[Fact]
	public void DragTurnsScrollZoomsAutoRotateTurnsAndResetRestoresThePose()
	{
		OpenCatalog(1);
		// The pivot line gains "rot" and "scale" only after a turn or zoom, so a bare "Pivot"
		// means the starting pose.
		Assert.Equal("Pivot", PivotLine());

		// A purely horizontal drag turns about the vertical axis only, so the first rotation
		// component stays 0.
		Do("drag FormViewer3D 100 0");
		string turned = PivotLine();
		Assert.StartsWith("Pivot rot (0, ", turned);
		Do("scroll FormViewer3D 5");
		Assert.Contains("scale (", PivotLine());

		Do("click Reset");
		Assert.Equal("Pivot", PivotLine());

		// Two readings taken 1 s apart must differ, which shows auto-rotate keeps turning rather
		// than taking a single step.
		Do("click AutoRotate");
		Do("wait 2");
		string first = PivotLine();
		Do("wait 1");
		Assert.StartsWith("Pivot rot (0, ", first);
		Assert.NotEqual(first, PivotLine());
		// Auto-rotate is switched off first so the pose cannot change again after Reset.
		Do("click AutoRotate");
		Do("click Reset");
		Assert.Equal("Pivot", PivotLine());
	}

	[Fact]
	public void SeveralClipsGiveAMenuAndTheChosenOnePlays()
	{
		OpenCatalog(1);
		// The model is shown a second time, as a new copy that shares its clips with the first.
		Do("click ShowMenu");
		Do("click Product(Clone)#2");
		Do("click Product(Clone)#1");
		Do("click Product(Clone)#2");
		Do("click HideMenu");
		// A model that has just been shown plays no clip until Animate is chosen.
		Assert.DoesNotContain(" playing ", View3D());

		Do("click Animate");
		string menu = Do("show");
		Assert.Contains("MenuItem(Clone)#1  [button] \"Lace Up\"", menu);
		Assert.Contains("MenuItem(Clone)#2  [button] \"Flex Sole\"", menu);
		Assert.Contains("MenuItem(Clone)#3  [button] \"Spin\"", menu);

		// "Spin" is the model's clip animation4 (metadata Id 4, 2 s long), played twice: still
		// playing after 3.5 s.
		Do("click MenuItem(Clone)#3");
		Assert.DoesNotContain("\"Lace Up\"", Do("show"));
		// Thirty frames let the clip start; the later 5 s wait is longer than two 2 s plays, so by
		// then it must have stopped.
		Do("frames 30");
		Assert.Contains("playing animation4", View3D());
		Do("wait 5");
		Assert.DoesNotContain(" playing ", View3D());
	}

	[Fact]
	public void HotspotsShowTextOpenAnAlbumPlayAVideoOpenALinkAndHide()
	{
		OpenCatalog(1);
		// Hotspot objects get a random number in their name; the user reads them off `show`,
		// in the order of the product's hotspots: pop-up, album, video, URL.
		string[] hotspots = Regex.Matches(Do("show"), @"^(Hotspot\(Clone\)\d+) ", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
		// The product has exactly four hotspots, so the indexes below stay in range.
		Assert.Equal(4, hotspots.Length);

		Do("click " + hotspots[0]);
		Assert.Contains("\"A padded tongue keeps laces from pressing on the foot.\"", Do("show"));
		Do("click Close");
		// The album hotspot, hotspots[1], is clicked only after hiding and showing again, which
		// shows the hotspots still work after returning.
		Do("click " + hotspots[2]);
		Assert.Contains("play movie http://localhost:8090/media/videos/5003-heel-support.mp4", Device.Log);
		Do("click " + hotspots[3]);
		Assert.Contains("web view https://www.example.com/lacing-guide", Device.Log);

		// Hotspots is a toggle: the first click removes every hotspot object, the second brings
		// them back.
		Do("click Hotspots");
		Assert.DoesNotContain("Hotspot(Clone)", Do("show"));
		Do("click Hotspots");
		Do("click " + hotspots[1]);
		string album = Do("show");
		Assert.Contains("Title  \"Trail Runner // Upper details\"", album);
		Assert.Contains("\"Breathable mesh\"", album);
		Assert.Contains("\"Toe cap\"", album);
	}

	[Fact]
	public void MediaLibraryPagesImagesWithTitlesOpensThePdfPlaysTheVideoAndExits()
	{
		OpenCatalog(1);
		Do("click Media");
		string pages = Do("show");
		Assert.Contains("MenuItem(Clone)#1  [button] \"Photos\"", pages);
		Assert.Contains("MenuItem(Clone)#2  [button] \"Documents\"", pages);

		Do("click MenuItem(Clone)#1");
		string tiles = Do("show");
		Assert.Contains("Title  \"Trail Runner // Photos\"", tiles);
		Assert.Contains("MediaTile(Clone)#3  [button] \"Outsole\"", tiles);
		Do("click MediaTile(Clone)#2");
		Assert.Contains("Description  \"Top view\"", Do("show"));
		Do("click Right");
		Assert.Contains("Description  \"Outsole\"", Do("show"));
		Do("click Left");
		Do("click Left");
		Assert.Contains("Description  \"Side view\"", Do("show"));
		// A swipe past half a page goes one page on.
		Do("drag Pages -1100 0");
		Assert.Contains("Description  \"Top view\"", Do("show"));
		// The first Back leaves the pager for the tile grid, and the second leaves the library.
		Do("click Back(Clone)");
		Assert.Contains("Title  \"Trail Runner // Photos\"", Do("show"));
		Do("click Back(Clone)");

		Do("click Media");
		Do("click MenuItem(Clone)#2");
		// Without an index this path matches only when the page holds a single tile; otherwise Do
		// fails on "ambiguous path".
		Do("click MediaTile(Clone)");
		Assert.Contains(Device.Log, line => line.StartsWith("open pdf ") && line.Contains("4002.pdf (598 bytes)"));
		Do("click Back(Clone)");
		Do("click Media");
		Do("click MenuItem(Clone)#3");
		Do("click MediaTile(Clone)");
		Assert.Contains(Device.Log, line => line.StartsWith("play movie ") && line.Contains("5002.mp4 (24 bytes)"));
		Do("click Back(Clone)");
		// The Media toggle showing as off again confirms the library has closed.
		Assert.Contains("Media  [toggle off] \"Media\"", Do("show"));
	}

	[Fact]
	public void CustomizerSwapsTheSoleKeepsTheChoiceForTheProductAndResetAsksFirst()
	{
		OpenCatalog(1);
		Do("click Customize");
		Do("click CustomizerMenu(Clone)#2/Collapse");
		Assert.Contains("TextOption(Clone)#2  [toggle off] \"Trail Grip\"", Do("show"));
		Do("click TextOption(Clone)#2");
		// The 3D line shows the mesh and material of the sole that is now shown.
		Assert.Contains("Sole_Grip mesh Sole_Grip materials Rubber", View3D());
		Assert.DoesNotContain("Sole_Classic", View3D());
		Do("click Done(Clone)");

		// Another product and back: the choice comes back with the model.
		Do("click ShowMenu");
		Do("click Product(Clone)#2");
		Do("click Product(Clone)#1");
		Do("click HideMenu");
		Assert.Contains("Sole_Grip", View3D());

		Do("click Reset");
		Assert.Contains("\"Resetting the model will cause you to lose any customization.\"", Do("show"));
		// The sole goes back to Sole_Classic only after Button1 confirms the dialog.
		Do("click Button1");
		Assert.Contains("Sole_Classic", View3D());
		Assert.DoesNotContain("Sole_Grip", View3D());
	}

	[Fact]
	public void ShareMailsTheScreenshotAndExportsItToTheGallery()
	{
		OpenCatalog(1);
		Do("click Customize");
		Do("click Share(Clone)");
		Do("click Email");
		// The product name, space included, becomes part of the attachment's file name.
		Assert.Contains(Device.Log, line => line.StartsWith("mail composer ") && line.Contains("attachment ") && line.Contains("Customized_Trail Runner.png"));

		Do("click Share(Clone)");
		Do("click Export");
		Assert.Contains(Device.Log, line => line.StartsWith("saved to gallery ") && line.Contains("Customized_Trail Runner.png"));
		Assert.Contains("Title  \"Customization Exported\"", Do("show"));
	}

	[Fact]
	public void SoloViewIsolatesPartsAndNormalViewRestoresThem()
	{
		OpenCatalog(1);
		Do("click SoloView");
		Assert.Contains("Part(Clone)#1  [toggle on] \"Chords\"", Do("show"));
		Do("click Part(Clone)#1");
		Do("click Part(Clone)#2");
		// Toggling the first two parts must leave Soul_Group in the view and remove the lace and
		// upper groups.
		string solo = View3D();
		Assert.Contains("Soul_Group", solo);
		Assert.DoesNotContain("Laces_Group", solo);
		Assert.DoesNotContain("FabricUpper_Group", solo);

		Do("click NormalView(Clone)");
		Assert.Contains("SoloView  [button] \"Solo View\"", Do("show"));
		string normal = View3D();
		Assert.Contains("Laces_Group", normal);
		Assert.Contains("FabricUpper_Group", normal);
	}

	[Fact]
	public void MainMenuLeavesTheCatalogForCatalogSelect()
	{
		OpenCatalog(1);
		Do("click MainMenu(Clone)");
		string shown = Do("show");
		Assert.Contains("CatalogTile(Clone)#2  [button] \"Outdoor Gear\"", shown);
		Assert.Contains("Title  \"Main Menu\"", shown);
		Assert.DoesNotContain("SoloView", shown);
		// The model is also removed from the 3D view once the catalog is left.
		Assert.DoesNotContain("TrailRunner", View3D());
	}

	[Fact]
	public void TheLogoOpensTheProductsLink()
	{
		OpenCatalog(1);
		// The log is empty after the catalog opens, so the Equal check below proves the logo click
		// is the only device call.
		Assert.Empty(Device.Log);
		Do("click Logo");
		Assert.Equal(new[] { "web view https://www.example.com/trail-runner" }, Device.Log);
	}
}
