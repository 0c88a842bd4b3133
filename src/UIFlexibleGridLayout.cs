/*
 * Lays out MenuOptionView items in rows that wrap like text. Views are registered with AddView.
 * ForceUpdatePositionOfElements moves every view to the grid's parent and destroys the grid's
 * children. It then builds new UIHorizontalLayoutGroup rows under the grid, one per
 * GridLayoutGroup cell, and starts a new row whenever an active view would not fit the current
 * one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class UIFlexibleGridLayout : MonoBase {

	private const string GROUP_NAME = "HorizontalLayoutGroup";

	private GridLayoutGroup _grid;
	private Transform _tempViewParent;
	private RectTransform _gridTransform;

	private List<UIHorizontalLayoutGroup> _groups = new List<UIHorizontalLayoutGroup>();
	private List<MenuOptionView> _menuOptions = new List<MenuOptionView>();

	private void Awake() {
		_grid = GetComponent<GridLayoutGroup>();
		_gridTransform = _grid.GetComponent<RectTransform>();
		// Views are moved under this parent while the rows are rebuilt, so they are no longer
		// children of the rows being destroyed.
		_tempViewParent = _gridTransform.parent;

		UpdateGridSize();
	}

	public void AddView(MenuOptionView view) {
		UpdateGridSize();

		_menuOptions.Add(view);
	}

	public void ForceUpdatePositionOfElements() {
		ResetGroups();
		
		UIHorizontalLayoutGroup currentGroup = AddHorizontalGroup();
		foreach (MenuOptionView option in _menuOptions) {
			// An inactive view never starts a new row; it is added to the current row.
			if (option.IsActive() && !(currentGroup.WillViewFit(option))) {
				// add new group if option too large for current group
				currentGroup = AddHorizontalGroup();
			}
			currentGroup.AddView(option);
		}
	}

	private void ResetGroups() {
		foreach (MenuOptionView option in _menuOptions) {
			option.RectTransform.SetParent(_tempViewParent);
		}

		Helper.DestroyAllChildren(_gridTransform);
		_groups = new List<UIHorizontalLayoutGroup>();
	}

	private void UpdateGridSize() {
		// A cell width of zero is replaced by the grid's own width, so each row spans the whole
		// grid.
		if (_grid.cellSize.x == 0) {
			_grid.cellSize = new Vector2(_grid.GetComponent<RectTransform>().rect.width, _grid.cellSize.y);
		}
	}

	private UIHorizontalLayoutGroup AddHorizontalGroup() {
		UIHorizontalLayoutGroup group = SpawnNewHorizontalGroup();
		_groups.Add(group);

		return group;
	}

	private UIHorizontalLayoutGroup SpawnNewHorizontalGroup() {
		var go = new GameObject(GROUP_NAME);
		UIHorizontalLayoutGroup group = UIHorizontalLayoutGroup.Create(go);
		group.LayoutGroup.spacing = _grid.spacing.x;
		group.LayoutGroup.childForceExpandHeight = false;
		group.LayoutGroup.childForceExpandWidth = false;

		group.RectTransform.SetParentAndResetScale(_grid.transform);
		// Each row takes the cell size, and the GridLayoutGroup then places the rows as its cells.
		group.RectTransform.sizeDelta = new Vector2(_grid.cellSize.x, _grid.cellSize.y);

		return group;
	}
}
