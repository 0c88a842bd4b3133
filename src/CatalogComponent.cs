/// <summary>
/// Titles a page component with its catalog's name, or empty without one.
/// </summary>
public class CatalogComponent : PageComponent
{
	public Catalog Catalog;

	public override string GetTitle()
	{
		if(Catalog == null)
		{
			return string.Empty;
		}
		return Catalog.Name;
	}
}
