/*
 * Opens a hotspot's picture album as a media gallery page, using each image as both media and
 * thumbnail; an empty album only logs an error.
 */
using System;
using System.Collections.Generic;

public class HotspotActionPictures : HotspotAction
{
	public HotspotActionPictures()
	{
	}

	public HotspotActionPictures(HotspotAlbum data)
	{
		Data = data;
	}

	#region Properties

	public HotspotAlbum Data { get; private set; }

	#endregion  // Properties

	public override void RunEvent()
	{
		if(Data.Images.Count > 0)
		{
			Page page = new Page()
			{
				Name = Data.Title,
				Type = Page.eType.Media_Gallery,
				Components = new List<PageComponent>()
			};

			foreach(ImageMedia image in Data.Images)
			{
				MediaComponent mc = new MediaComponent()
				{
					Media = image
				};
				mc.Media.Name = image.Name;
				mc.Thumbnail = image;
				mc.Type = PageComponent.eType.Media;
				page.Components.Add(mc);
			}

			// Open the image gallery
			FormMainGUI.Instance.Hide();
			FormMediaLibrary.Instance.Show(page, FormMainGUI.Instance);
		}
		else
		{
			UnityEngine.Debug.LogError("Empty Picture Album");
		}
	}
} // HotspotActionPictures
