/*
 * Chooses the server URL and version string for the build, and lets a server config override both
 * at runtime. ServerUrl and Version return an override when one is set, otherwise the build type's
 * constant or the built-in version.
 */
using UnityEngine;

public class BuildSettings : MonoBase 
{
	public enum eBuildType
	{
		Development,
		Test,
		Stage,
		ProductionWeblink,
		ProductionStore,
	}


	public const string ServerUrlDev  			= "http://localhost:8090/";
	public const string ServerUrlTest 			= "https://test-api.gameservice.example/";
	public const string ServerUrlStage 			= "https://stage-api.gameservice.example/";
	public const string ServerUrlProd 			= "https://api.gameservice.example/";
	
	private const string _version = "2.1";

	public eBuildType BuildType = eBuildType.Test;
	public RuntimeSettings Settings;
	
	static BuildSettings _instance;
	
	public static BuildSettings Instance
	{
		get
		{
			// Falls back to a scene search when read before Awake has run, and stays null if no
			// instance exists.
			if(_instance == null)
			{
				_instance = FindObjectOfType<BuildSettings>();
			}
			return _instance;
		}
	}
	
	string _overrideServerUrl = null;
	string _overrideVersion = null;

	public string Version
	{
		get
		{
			if(!string.IsNullOrEmpty(_overrideVersion))
				return _overrideVersion;

			return _version;
		}
	}

	public string ServerUrl
	{
		get
		{
			if(!string.IsNullOrEmpty(_overrideServerUrl))
				return _overrideServerUrl;

			// Both production types share one URL, and any value outside the enum falls to the
			// test server.
			switch(BuildType)
			{
			case eBuildType.Development:
				return ServerUrlDev;
			case eBuildType.Test:
				return ServerUrlTest;
			case eBuildType.Stage:
				return ServerUrlStage;
			case eBuildType.ProductionWeblink:
			case eBuildType.ProductionStore:
				return ServerUrlProd;
			default:
				return ServerUrlTest;
			}
		}
	}
	
	void Awake()
	{
		_instance = this;
	}
	
	
	public void SetRuntimeSettings(RuntimeSettings settings)
	{
		Settings = settings;
	}
	
	public void ChangeBuildType(eBuildType buildType)
	{
		BuildType = buildType;
	}

	public void SetupServerConfig(ServerConfig serverConfig)
	{
		// Overrides apply only as a pair, so a config missing either field changes nothing;
		// ServerAPI is told to rebuild its URLs after both are stored.
		if(!string.IsNullOrEmpty(serverConfig.APIUrl) && !string.IsNullOrEmpty(serverConfig.APIVersion))
		{
			_overrideServerUrl = serverConfig.APIUrl;
			_overrideVersion = serverConfig.APIVersion;

			ServerAPI.Instance.SetupUrls();
		}
	}
}
