/*
 * Keeps one reachable instance that builds customizer menu views from a single prefab and finds
 * the prefab for each menu option type. Awake copies the inspector list into a dictionary, so
 * GetMenuOptionPrefab only finds entries after Awake has run. CreateMenu instantiates the view,
 * initializes it with the menu, then places it under the parent.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Creates customizer menus and maps menu option types to their prefabs.
/// </summary>
public class CustomizerManager : MonoBase
{
    private static CustomizerManager _instance;

    public GameObject CustomizerMenuViewPrefab;

    public List<MenuOptionMapper> MenuOptionPrefabs = new List<MenuOptionMapper>();

    private Dictionary<MenuOption.eType, GameObject> _menuOptionPrefabMap = new Dictionary<MenuOption.eType, GameObject>();

    public static CustomizerManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        // The instance is whichever CustomizerManager awoke last.
        _instance = this;

        foreach (MenuOptionMapper mapper in MenuOptionPrefabs)
        {
            // Indexer assignment overwrites, so if two mappers share a type the later one in the
            // list wins.
            _menuOptionPrefabMap[mapper.MenuOptionType] = mapper.Prefab;
        }
    }

    public CustomizerMenuView CreateMenu(Menu menu, Transform parent)
    {
        GameObject menuObject = Instantiate(CustomizerMenuViewPrefab);
        CustomizerMenuView menuView = menuObject.GetComponent<CustomizerMenuView>();
        menuView.Initialize(menu);
        Helper.SetParentAndResetScale(menuObject.transform, parent);
        return menuView;
    }

    public GameObject GetMenuOptionPrefab(MenuOption.eType type)
    {
        GameObject prefab;
        _menuOptionPrefabMap.TryGetValue(type, out prefab);
        // This catches both a type with no mapper and a mapper whose Prefab was left empty; either
        // way null is returned after the log.
        if (prefab == null)
        {
            Debug.LogError("No prefab set for MenuOption of type '" + type + "'");
        }
        return prefab;
    }

    [System.Serializable]
    public class MenuOptionMapper
    {
        public MenuOption.eType MenuOptionType;
        [UsedImplicitly]
        public GameObject Prefab;
    }
}
