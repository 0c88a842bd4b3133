using UnityEngine;
using System;

public static class AssetBundleHelper
{
	public static UnityEngine.Object GetMainAsset(AssetBundle bundle)
	{
		// This only logs. The first loaded asset is still returned, and an empty bundle throws on
		// [0].
		if (bundle.GetAllAssetNames().Length > 1)
		{
			Debug.LogError("Asset bundle has no main asset and contains more than one asset");
		}

		var lastWordAsset = bundle.LoadAllAssets()[0];
		if (lastWordAsset != null) return lastWordAsset;

		return bundle.mainAsset;
	}
}
