/// <summary>
/// Page component that wraps one media item and takes its title from the media's name.
/// </summary>
public class MediaComponent : PageComponent
{
	public MediaData Media;

	public override string GetTitle()
	{
		if(Media == null)
		{
			return string.Empty;
		}
		return Media.Name;
	}

	/// <summary>
	/// Falls back to the media's own default only when no thumbnail is set: an image returns itself
	/// and the base media returns null.
	/// </summary>
	public ImageMedia GetThumbnail()
	{
		if(Thumbnail == null && Media != null)
		{
			return Media.GetDefaultThumbnail();
		}
		return Thumbnail;
	}
}
