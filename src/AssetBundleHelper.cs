using UnityEngine;
using System;

public static class AssetBundleHelper
{
	public static UnityEngine.Object GetMainAsset(AssetBundle bundle)
	{
		if (bundle.mainAsset != null) return bundle.mainAsset;

		// Without a main asset the first loaded asset is returned, after logging when there are
		// several; an empty bundle gives null.
		if (bundle.GetAllAssetNames().Length > 1)
		{
			Debug.LogError("Asset bundle has no main asset and contains more than one asset");
		}

		var assets = bundle.LoadAllAssets();
		return assets.Length > 0 ? assets[0] : null;
	}
}
