/*
 * Hotspot variant that carries a text message.
 */
using JetBrains.Annotations;

public class HotspotPopUp : Hotspot
{
	[UsedImplicitly]
	public string Message;
}
