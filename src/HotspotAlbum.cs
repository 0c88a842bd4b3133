/*
 * Album hotspot holding images. After deserialization it logs an error if there are no images and
 * marks each image to stay unloaded until shown.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using UnityEngine;

public class HotspotAlbum : Hotspot
{
	[UsedImplicitly]
	public List<ImageMedia> Images = new List<ImageMedia>();

	protected override void OnBaseDeserialized()
	{
		base.OnBaseDeserialized();
		if (this.Images.Count == 0)
		{
			Debug.LogError("HotspotAlbum for child " + this.ChildName + " has no images");
		}
		foreach (ImageMedia current in this.Images)
		{
			current.KeepUnloadedUnlessShown = true;
		}
	}

	public override bool IsDataValid()
	{
		return this.Images.Count > 0;
	}
}
