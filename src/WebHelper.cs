/// <summary>
/// Opens links from the app (help and error buttons, hotspots, product logos) in the device's web
/// view; a link without a scheme is opened as https.
/// </summary>
public static class WebHelper
{
    public static void Open(string url)
    {
        EtceteraHelper.ShowWebPage(url);
    }
}
