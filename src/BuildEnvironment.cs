/*
 * Serializable build settings holding the app name, bundle id and version fields. The build type
 * is set only by the four subclasses, each in its private constructor, so the type follows from
 * which subclass the object is.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using JetBrains.Annotations;

[Serializable]
public class BuildEnvironmentSettings
{
  [UsedImplicitly] public string AppName;
  [UsedImplicitly] public string BundleId;
  /// <summary>
  /// Not public, so code outside the subclasses can only read it through BuildType.
  /// </summary>
  protected BuildSettings.eBuildType _buildType;
  /// <summary>
  /// These defaults remain when the data doesn't set the fields.
  /// </summary>
  [UsedImplicitly] public string BundleVersion = "1.1.0";
  [UsedImplicitly] public int BundleVersionCode = 1;

  public BuildSettings.eBuildType BuildType
  {
    get { return _buildType; }
  }
}

[Serializable]
public class TestBuildEnvironment : BuildEnvironmentSettings
{
  private TestBuildEnvironment()
  {
    _buildType = BuildSettings.eBuildType.Test;
  }
}

[Serializable]
public class StageBuildEnvironment : BuildEnvironmentSettings
{
  private StageBuildEnvironment()
  {
    _buildType = BuildSettings.eBuildType.Stage;
  }
}

[Serializable]
public class ProductionWeblinkBuildEnvironment : BuildEnvironmentSettings
{
  private ProductionWeblinkBuildEnvironment()
  {
    _buildType = BuildSettings.eBuildType.ProductionWeblink;
  }
}

[Serializable]
public class ProductionStoreBuildEnvironment : BuildEnvironmentSettings
{
  private ProductionStoreBuildEnvironment()
  {
    _buildType = BuildSettings.eBuildType.ProductionStore;
  }
}
