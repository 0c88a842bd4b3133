/*
 * Base for forms that show and hide their own GameObject together with a list of extra
 * GameObjects. Start sets the first state, and Show, Hide and SetIsShown change it later. The
 * catalog-exit callback hides the form when configured to, and subclasses can override DoShow and
 * DoHide.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class FormBase : MonoBase
{
	public bool HideOnStart = true;
	public bool HideOnCatalogExit = true;
	public List<GameObject> ExternalObjects = new List<GameObject>();
	
	protected virtual void Awake()
	{
		EventManager.Instance.RegisterForEvents(this);
	}
	
	protected virtual void Start()
	{
		if (HideOnStart)
		{
			OnStartDoHide();
		}
		else
		{
			OnStartDoShow();
		}
	}

	public void SetIsShown(bool isShown)
	{
		if (isShown)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	public virtual void Show()
	{
		DoShow();
	}
	
	public void Hide()
	{
		// DoHide runs only when the component is enabled and the object is active in the
		// hierarchy, so hiding an already hidden form does nothing.
		if (enabled && IsVisible())
		{
			DoHide();
		}
	}
	
	public bool IsVisible()
	{
		return gameObject.activeInHierarchy;
	}
	
	public override void OnExitCatalog()
	{
		if (HideOnCatalogExit)
		{
			Hide();
		}
	}
	
	protected void OnStartDoShow()
	{
		DoShow();
	}
	
	protected virtual void OnStartDoHide()
	{
		// Uses ForceHide rather than DoHide, so start-up hiding skips any subclass hide logic.
		ForceHide();
	}
	
	protected void SetExternalObjectVisibility(bool isVisible)
	{
		foreach(GameObject externalObject in ExternalObjects)
		{
			externalObject.SetActive(isVisible);
		}
	}
	
	protected void SetVisible(bool isVisible)
	{
		gameObject.SetActive(isVisible);
	}

	protected virtual void DoShow()
	{
		SetVisible(true);
		SetExternalObjectVisibility(true);
	}
	
	protected virtual void DoHide()
	{
		ForceHide();
	}
	
	protected void ForceHide()
	{
		SetVisible(false);
		SetExternalObjectVisibility(false);
	}
}
