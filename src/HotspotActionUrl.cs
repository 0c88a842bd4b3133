/// <summary>
/// Hotspot action that passes its HotspotUrl data's Url to WebHelper.Open when run; the
/// parameterless constructor leaves Data null.
/// </summary>
public class HotspotActionUrl : HotspotAction
{
	public HotspotActionUrl()
	{
	}

	public HotspotActionUrl(HotspotUrl data)
	{
		Data = data;
	}

	#region Properties

	public HotspotUrl Data { get; private set; }
	public string Url { get { return Data.Url; } }

	#endregion  // Properties

	public override void RunEvent()
	{
		WebHelper.Open(Url);
	}
} // HotspotActionUrl
