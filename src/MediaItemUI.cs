/*
 * Maps a media type to the icon shown for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JetBrains.Annotations;

[Serializable]
public class MediaItemUI
{
  [UsedImplicitly]
  public MediaData.eType Type;
  [UsedImplicitly] 
  public Sprite Icon;

  /// <summary>
  /// Returns the first matching item's icon, or null when media is null or no item matches.
  /// </summary>
  public static Sprite GetIconForMedia(MediaData media, List<MediaItemUI> mediaUIItems)
  {
    if (media == null) return null;
    foreach (var item in mediaUIItems)
    {
      if (item.Type == media.Type)
        return item.Icon;
    }

    return null;
  }
}
