/// <summary>
/// Base for hotspot behaviours; HotspotController calls RunEvent when its icon is pressed.
/// </summary>
public abstract class HotspotAction
{
	#region HotspotAction

	public abstract void RunEvent();

	#endregion // HotspotAction
}
