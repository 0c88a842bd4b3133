using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;

public class Catalog 
{
  [UsedImplicitly]
  public int Id = -1;
  [UsedImplicitly]
  public string Name = string.Empty;
  [UsedImplicitly]
  public ImageMedia Thumbnail = new ImageMedia();

  [System.Runtime.Serialization.OnDeserialized]
  protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
  {
    StaticCoroutine.Instance.StartCoroutine(IEOnDeserialized());
  }

  /// <summary>
  /// Waits one frame after deserialization before rebuilding the thumbnail.
  /// </summary>
  private IEnumerator IEOnDeserialized()
  {
    // Hack to make sure thumbnails are rebuilt after deserialization since
    // the image collection are stored together but the class instance is
    // referenced individually in a thumbnail by index
    yield return null;
    Thumbnail.OnShown();
  }
}
