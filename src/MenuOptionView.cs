/*
 * A toggle view for one menu option that keeps the option data and exposes its id. After
 * initializing, Frame is shown only when no sprite ended up on the image.
 */
using UnityEngine;

public class MenuOptionView : ToggleView
{
    public GameObject Frame;

    private MenuOption _data;

    public MenuOption Data
    {
        get { return _data; }
    }

    public long OptionId
    {
        get { return _data.Id; }
    }

    public void Initialize(MenuOption menuOption, ActionRequestDataBase<bool> callback)
    {
        _data = menuOption;
        Initialize(menuOption.Thumbnail, menuOption.Color, menuOption.Label, callback);

        if (Frame != null)
        {
            Frame.SetActive(Image.sprite == null);
        }
    }
}
