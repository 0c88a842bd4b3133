/*
 * Top-level product data holding an id, name, thumbnail, logo, pages and model. The model and menu
 * properties read straight through to Model and its media, so both must be set. Showing or hiding
 * the product affects only the logo. After deserialization, the logo image and the thumbnail are
 * marked to stay unloaded until shown.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class Product
{
    [UsedImplicitly]
	public long Id = -1;

    [UsedImplicitly]
	public string Name	= string.Empty;

    [UsedImplicitly]
	public ImageMedia Thumbnail = new ImageMedia();

    [UsedImplicitly]
	public Logo Logo = new Logo();

    [UsedImplicitly]
    public List<Page> Pages = new List<Page>();
    
    [UsedImplicitly]
    public Model Model = new Model();

    public long  ModelId            { get { return Model.Media.Id;                                  } }

    public string ModelUrl          { get { return Model.Media.Url;                                 } }

    public string ModelExtension    { get { return Model.Media.Extension;                           } }

    public string ModelFilename     { get { return Model.Media.Filename;                            } }

    /// <summary>
    /// Falls back to 1 when the model media has no format.
    /// </summary>
    public int ModelVersion         { get { return Model.Media.Version;                             } }

    public List<Menu> CustomizerMenus
    {
        get
        {
            return Model.CustomizerMenus;
        }
    }

    public List<Menu> IsolatorMenus
    {
        get
        {
            return Model.IsolatorMenus;
        }
    }

    public List<Hotspot> Hotspots
    {
        get
        {
            return Model.Hotspots;
        }
    }

    private ImageMedia LogoMedia
    {
        get
        {
            if(Logo == null)
            {
                return null;
            }
            return Logo.Image;
        }
    }

    public void OnShown()
    {
        Logo.OnShown();
    }

    public void OnHidden()
    {
        Logo.OnHidden();
    }

    [OnDeserialized]
    protected void OnDeserialized(StreamingContext context)
    {
        // Expects both Logo and Thumbnail to be non-null once deserialization finishes.
        LogoMedia.KeepUnloadedUnlessShown = true;
        Thumbnail.KeepUnloadedUnlessShown = true;
    }
}
