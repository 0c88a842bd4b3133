/*
 * Hotspot variant that carries a video link, which starts out empty.
 */
using JetBrains.Annotations;

public class HotspotVideo : Hotspot
{
	[UsedImplicitly]
	public VideoLink Video = new VideoLink();
}
