/*
 * Logo made of an image and a link; show and hide calls are passed on to the image.
 */
using JetBrains.Annotations;

public class Logo
{
	[UsedImplicitly]
	public ImageMedia Image = new ImageMedia();

	[UsedImplicitly]
	public Link Link = new Link();

	public void OnShown()
	{
		Image.OnShown();
	}

	public void OnHidden()
	{
		Image.OnHidden();
	}

}
