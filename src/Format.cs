/*
 * Describes a file format by type, extension, binary version and file size. When unset, these keep
 * the defaults null, 1 and 0.
 */
using JetBrains.Annotations;

public class Format
{
  public enum eType
  {
    UNKNOWN,
    ASSET_BUNDLE_IOS,
    ASSET_BUNDLE_ANDROID,
    ASSET_BUNDLE_WEBGL,

    PDF,

    VIDEO_MP4,
    VIDEO_OGG,
    VIDEO_3GP,
    VIDEO_MOV
  }

  [UsedImplicitly]
  public eType Type;
  [UsedImplicitly]
  public string DotExtension = null;
  [UsedImplicitly]
  public int BinaryVersion = 1;
  [UsedImplicitly]
  public int FileSize = 0;
}
