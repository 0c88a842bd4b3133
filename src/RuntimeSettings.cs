/*
 * Serialized runtime settings for login and display, plus one organization id for each
 * environment, each defaulting to 1.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using JetBrains.Annotations;

[Serializable]
public class RuntimeSettings
{
	[UsedImplicitly] public FormLogin.eLoginType DefaultLoginType;
	[UsedImplicitly] public TextureSwapData DefaultLogo;
	[UsedImplicitly] public bool ShowCreateAccount;
	[UsedImplicitly] public int OrganizationIdDev = 1;
	[UsedImplicitly] public int OrganizationIdStage = 1;
	[UsedImplicitly] public int OrganizationIdProd = 1;
	[UsedImplicitly] public string LoginHeaderTitle = "Interactive Product Guide";
	[UsedImplicitly] public bool ShowCustomization = true;
	
	/// <summary>
	/// Development and Test use the dev id and Stage uses the stage id. Every other build type,
	/// such as ProductionStore or ProductionWeblink, falls to the default case and gets the
	/// production id.
	/// </summary>
	public int GetOrgId()
	{
		switch(BuildSettings.Instance.BuildType)
		{
			case BuildSettings.eBuildType.Development:
			case BuildSettings.eBuildType.Test:
				return OrganizationIdDev;
			case BuildSettings.eBuildType.Stage:
				return OrganizationIdStage;

			default:
				return OrganizationIdProd;
		}
	}
}
