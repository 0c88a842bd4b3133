/*
 * Runs one on-screen hotspot icon tied to a mesh of the shown model. CreateHotspot checks the
 * target and data, instantiates FormHotspot's prefab, picks a HotspotAction by hotspot type,
 * points FollowOnCanvas at the mesh and registers the icon with FormHotspot. Pressing the icon
 * runs that action. Transparency is set at once or faded by a coroutine, and a fade requested
 * while the icon is hidden is applied when it is next shown.
 */
using UnityEngine;
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine.UI;

public class HotspotController : MonoBase
{
	#region Fields

	private const float _fadeSpeed = 0.3f;
	
	private Hotspot		_data;
	private Transform	_parentTrans;
	private GameObject	_parentGO;
	private Button		_button;
	private HotspotAction _hotspotAction;
	private Image[]		_hotspotImages;
	private float _currentAlphaLevel;
	/// <summary>
	/// Alpha the last fade aimed at; SetIsShown reapplies it so a fade requested while hidden still
	/// takes effect.
	/// </summary>
	private float _targetAlphaLevel;

	#endregion // Fields

	#region Properties
	public bool IsShown
	{
		get
		{
			if( _parentGO == null ) { return false; }
			return _parentGO.activeSelf;
		}
	}
	
	#endregion // Properties


	void Awake()
	{
		_parentTrans = transform;
		_parentGO = gameObject;
		_button = GetComponent<Button>();
		_hotspotImages = _parentTrans.GetComponentsInChildren<Image>();
	}



	#region Creation

	public static HotspotController CreateHotspot( Transform parentToFollow, Hotspot hotspotData )
	{
		// Parents without a Renderer, and data failing IsDataValid, give null, which callers must
		// check.
		if( parentToFollow.GetComponent<Renderer>() == null )
		{
			Debug.LogError("Cannot create hotspot '" + hotspotData.Title + "' with parent '" +
						   parentToFollow.name + "' because it has no renderer");
		    return null;
		}

		if (!hotspotData.IsDataValid())
		{
			return null;
		}


		GameObject prefab = FormHotspot.Instance.HotspotPrefab;

		GameObject _new = Instantiate(prefab);
		// Adds a random suffix from 0 to 999, since integer Random.Range excludes the upper bound.
		_new.name = _new.name + UnityEngine.Random.Range(0, 1000);

		HotspotController _newHotspot = _new.GetComponent<HotspotController>();

		hotspotData.ParentToFollow = parentToFollow;
		_newHotspot._data = hotspotData;

		_newHotspot.CreateHotspotAction();
		_newHotspot.SetupHotspotIcon();

		_newHotspot.SetIsShown(FormHotspot.Instance.IsHotspotsShown);

		return _newHotspot;
	}


	protected void CreateHotspotAction()
	{
		// Types not listed here leave _hotspotAction null.
		switch( _data.Type )
		{
		case Hotspot.eType.HotspotAlbum:	_hotspotAction = new HotspotActionPictures( (HotspotAlbum) _data ); break;
		case Hotspot.eType.HotspotVideo:	_hotspotAction = new HotspotActionVideo(	(HotspotVideo)_data ); break;
		case Hotspot.eType.HotspotUrl:		_hotspotAction = new HotspotActionUrl(	(HotspotUrl)_data ); break;
		case Hotspot.eType.HotspotPopup:	_hotspotAction = new HotspotActionPopUp((HotspotPopUp)_data); break;
		}
	}

	#endregion // Creation

	public void SetIsShown( bool isShown )
	{
		SetIsActive(isShown);
		if( isShown )
		{
			ForceUpdateAlpha( _targetAlphaLevel );
		}
	}

	[UsedImplicitly] // Hooked up via the GUI
	public void GuiOnPressed()
	{
		_hotspotAction.RunEvent();
	}

	public Vector3 GetHotspotWorldPosition()
	{
		return _data.WorldspacePosition();
	}


	#region Alpha Fading

	public void SetTransparency( float alpha )
	{
		_currentAlphaLevel = alpha;
		ForceUpdateAlpha( _currentAlphaLevel );
	}

	public void FadeOut()
	{
		// The button is disabled before fading out and enabled again only when FadeIn runs, so a
		// faded-out icon cannot be pressed.
		_button.enabled = false;

		Fade( 0.0f );
	}

	public void FadeIn()
	{
		// Fades back to the level last set by SetTransparency, not to full opacity.
		Fade( _currentAlphaLevel );

		_button.enabled = true;
	}

	protected void Fade(float alphaLevel)
	{
		_targetAlphaLevel = alphaLevel;

		if( IsShown )
		{
			// Stopping by name first keeps two fades from running at once; string-based
			// StopCoroutine only stops coroutines that were started by name.
			StopCoroutine("IEAlphaFade");
			StartCoroutine("IEAlphaFade", _targetAlphaLevel);
		}
	}

	[UsedImplicitly] // Private coroutine hooks are frequently unused
	private IEnumerator IEAlphaFade(float alpha)
	{
		float start = Time.time;
		bool isLerping = true;

		while (isLerping)
		{
			foreach (Image image in _hotspotImages)
			{
				float elapsed = Time.time - start;
				// The step fraction grows with elapsed time and is scaled by frame time. Example:
				// 0.15 s into the fade at 0.016 s per frame gives 0.5 × 0.016 = 0.008 of the
				// remaining gap for that frame.
				float normalizedTime = Mathf.Clamp(( elapsed / _fadeSpeed ) * Time.deltaTime, 0.0f, 1.0f );

				UpdateImageAlpha( Mathf.Lerp(image.color.a, alpha, normalizedTime), image );

				// Within 0.01 of the target the image snaps to it, and the loop ends after this
				// frame even if other images are still further off.
				if (Mathf.Abs(image.color.a - alpha) < 0.01f)
				{
					UpdateImageAlpha( alpha, image );
					isLerping = false;
				}
			}
			yield return 0;
		}
		yield return true;
	}

	#endregion // Alpha Fading

	#region Updating

	private void SetIsActive( bool isShown )
	{
		if( _parentGO != null )
		{
			_parentGO.SetActive( isShown );
		}
	}

	private void ForceUpdateAlpha( float alpha )
	{
		foreach (Image image in _hotspotImages)
		{
			UpdateImageAlpha(alpha, image);
		}
	}

	private static void UpdateImageAlpha(float alpha, Image image)
	{
		Color newColor = image.color;
		newColor.a = alpha;
		image.color = newColor;
	}

	#endregion // Updating

	#region Other
	private void SetupHotspotIcon()
	{
		// Points the prefab's FollowOnCanvas at the hotspot's mesh with the data's offset and the
		// 3D camera; the prefab must carry this component.
		FollowOnCanvas follower = _parentTrans.GetComponent<FollowOnCanvas>();
		follower.Parent = _data.ParentToFollow;
		follower.PositionFollowOffset = _data.Offset;
		follower.ParentCamera = ScreenHelper.Instance.Camera3D;

		FormHotspot.Instance.AddHotspot(_parentTrans);
	}

	#endregion
}
