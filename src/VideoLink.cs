using JetBrains.Annotations;

/// <summary>
/// Wraps a single link, which starts out empty.
/// </summary>
public class VideoLink
{
	[UsedImplicitly]
	public Link Link = new Link();
}
