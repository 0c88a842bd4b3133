/// <summary>
/// Hotspot action that passes the link URL of its HotspotVideo data's Video to MobileMovie.PlayUrl
/// when the hotspot is pressed.
/// </summary>
public class HotspotActionVideo : HotspotAction
{
	public HotspotActionVideo( HotspotVideo data )
	{
		Data = data;
	}

	#region Properties

	public HotspotVideo Data { get; private set; }
	public string Url { get { return Data.Video.Link.Url; } }

	#endregion  // Properties

	public override void RunEvent()
	{
		MobileMovie.PlayUrl(Url);
	}
} // HotspotActionVideo
