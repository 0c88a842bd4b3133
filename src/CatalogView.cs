/*
 * Each call flips the product catalog menu between shown and hidden, starting with show, and
 * copies the new state into the main GUI's ShowProductCatalog flag.
 */
using JetBrains.Annotations;

public class CatalogView : MonoBase
{
    private bool _toggled;

    [UsedImplicitly]
    public void ToggleView()
    {
        if (!_toggled)
        {
            FormProductCatalog.Instance.GuiShowMenu();
        }
        else
        {
            FormProductCatalog.Instance.GuiHideMenu();
        }

        _toggled = !_toggled;
        FormMainGUI.Instance.ShowProductCatalog = _toggled;
    }
}
