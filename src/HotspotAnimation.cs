/*
 * Hotspot variant that carries the model animation it refers to.
 */
using JetBrains.Annotations;

public class HotspotAnimation : Hotspot
{
	[UsedImplicitly]
	public ModelAnimation Animation;
}
