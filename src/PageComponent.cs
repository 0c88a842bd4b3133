/*
 * Base for items on a page: a type tag, a description and a thumbnail, with subclasses supplying
 * the title.
 */
using JetBrains.Annotations;
using System;

public abstract class PageComponent
{
	public enum eType
	{
		Catalog,
		Media
	}

	[UsedImplicitly]
	public PageComponent.eType Type;

	[UsedImplicitly]
	public string Description;

	[UsedImplicitly]
	public ImageMedia Thumbnail = new ImageMedia();

	public abstract string GetTitle();
}
