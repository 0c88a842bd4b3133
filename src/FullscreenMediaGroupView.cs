/*
 * Builds a horizontally snapping gallery with one media tile per page component, and each tile's
 * click passes back its component. Once the tiles exist, the snap component starts at the shown
 * component's position and reports index changes, which update the fullscreen title and
 * description. The arrow methods step the snap and update the header title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FullscreenMediaGroupView : ButtonGroupView
{
	public GameObject MediaTilePrefab;
	public ScrollRect ScrollRect;

	private ObderexHorizontalSnap _scrollSnap;

	private List<PageComponent> _components;

	public void Initialize(List<PageComponent> components, PageComponent shownComponent, Action<PageComponent> onComponentClicked)
	{
		_components = components;

		foreach (PageComponent component in components)
		{
			CreateComponentView(component, onComponentClicked);
		}

		_scrollSnap = GetComponent<ObderexHorizontalSnap>();

		// IndexOf returns -1 when shownComponent is not in the list, and that value is passed to
		// the snap as is.
		int index = components.IndexOf(shownComponent);
		_scrollSnap.Initialize(index, IndexChanged);

		ScrollRect.verticalNormalizedPosition = 0.0f;
	}

	private void IndexChanged(int i)
	{
		FormFullscreenMedia.Instance.SetTitleDescription(_components[i]);
	}

	/// <summary>
	/// Reads the screen after stepping back and shows the title of the component one before it. If
	/// GetCurrentScreen returns 3, component 2's title is shown. At 0, the header is left
	/// unchanged.
	/// </summary>
	public void GuiLeftArrow()
	{
		_scrollSnap.PreviousScreen();
	    int index = _scrollSnap.GetCurrentScreen();
	    if (index > 0)
	    {
	        FormHeader.Instance.Initialize(_components[index - 1].GetTitle());
	    }
	}

	/// <summary>
	/// Mirrors GuiLeftArrow. With 5 components and current screen 2, component 3's title is shown.
	/// On the last screen, the header is unchanged.
	/// </summary>
	public void GuiRightArrow()
	{
		_scrollSnap.NextScreen();
        int index = _scrollSnap.GetCurrentScreen();
        if (index < _components.Count - 1)
        {
            FormHeader.Instance.Initialize(_components[index + 1].GetTitle());
        }
    }

	private void CreateComponentView(PageComponent component, Action<PageComponent> onComponentClicked)
	{
		GameObject newTile = Instantiate(MediaTilePrefab);
		ButtonView viewScript = newTile.GetComponent<ButtonView>();

		var tileCallback = new ActionRequest<PageComponent>(onComponentClicked, component);

	    // A missing thumbnail stays null, so the tile shows the component's default icon instead.
	    Sprite thumbnail = null;
        if (component.Thumbnail != null)
        {
            thumbnail = component.Thumbnail.GetSprite();    
        }

	    Sprite defaultIcon = MediaManager.Instance.GetDefaultIcon(component);

		viewScript.Initialize(thumbnail, defaultIcon, string.Empty, tileCallback);

		AddItemToGroup(newTile);
	}
}
