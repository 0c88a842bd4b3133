/*
 * Page with a name, type, thumbnail and components. For media gallery pages, deserialization marks
 * each component's thumbnail and media to stay unloaded until shown.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class Page
{
	public enum eType
	{
		Unknown,
		Media_Gallery,
		Landing
	}

	[UsedImplicitly]
	public string Name;

	[UsedImplicitly]
	public Page.eType Type;

	[UsedImplicitly]
	public ImageMedia Thumbnail;

	[UsedImplicitly]
	public List<PageComponent> Components = new List<PageComponent>();

	[OnDeserialized]
	protected void OnDeserialized(StreamingContext context)
	{
		if(Type == eType.Media_Gallery)
		{
			foreach(PageComponent component in Components)
			{
				if(component.Thumbnail != null)
				{
					component.Thumbnail.KeepUnloadedUnlessShown = true;
				}
				// Gallery pages must contain only MediaComponent entries for this cast to succeed.
				MediaData media = ((MediaComponent)component).Media;
				if(media != null)
				{
					media.KeepUnloadedUnlessShown = true;
				}
			}
		}
	}
}
