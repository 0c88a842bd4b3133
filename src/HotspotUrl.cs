/*
 * Hotspot variant that carries a URL string.
 */
using JetBrains.Annotations;

public class HotspotUrl : Hotspot
{
	[UsedImplicitly]
	public string Url;
}
