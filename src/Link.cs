/*
 * Pairs a title with a URL, both empty strings by default.
 */
using JetBrains.Annotations;

public class Link
{
	[UsedImplicitly]
	public string Title = string.Empty;

	[UsedImplicitly]
	public string Url = string.Empty;
}
