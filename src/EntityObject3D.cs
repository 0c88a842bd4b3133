/*
 * Holds one displayed 3D model's Product data and builds its runtime parts. SetModelData stores
 * the product and calls its OnShown, then creates hotspot icons for named meshes and, when the
 * model has animation clips, an AnimationController. Animation calls go through that controller
 * and tell FormHotspot when playback starts and stops. Every animation method does nothing or
 * returns an empty value when no controller was made. Destroy calls the product's OnHidden before
 * destroying the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityObject3D : Entity
{
	public Transform PivotOffsetParent;
	public Transform ScaleOffsetParent;

	private AnimationController _animator;
	/// <summary>
	/// Replaced by SetModelData; until then it is a newly constructed Product.
	/// </summary>
	private Product _product = new Product();
	private List<HotspotController> _hotspots = new List<HotspotController>();

	#region Properties

	public Vector3   DefaultPosition    { get { return _product.Model.Position;    } }
	public Vector3   DefaultRotation    { get { return _product.Model.Rotation;    } }
	public Vector3   DefaultScale       { get { return _product.Model.Scale;       } }
	public Vector3   PivotOffset        { get { return _product.Model.PivotOffset; } }
	public HashSet<ModelAnimation> Animations    { get { return _product.Model.Animations;    } }

	public Product Product { get { return _product; } }
	public string Title { get { return Product.Name; } }

    public List<HotspotController> Hotspots { get { return _hotspots; } }

    #endregion

	public void Destroy()
	{
		_product.OnHidden();
		Destroy( _gameObject );
	}

	#region Animation 

	/// <summary>
	/// Reset the animations on the model before it is redisplayed by the viewer so its even state when the user
	/// sees it
	/// </summary>
	public void ResetAnimation()
	{
		if( _animator == null ) { return; }
		// Tells FormHotspot that animation has ended, as OnAnimationStopped does, before resetting
		// the clips.
		FormHotspot.Instance.OnModelStoppedAnimating();
		_animator.ResetAnimations(true);
	}

	public List<string> GetAnimationNames()
	{
		if( _animator == null ) { return new List<string>(); }
		return _animator.AnimationNames;
	}

	public void PlayAnimation( int animationNumber )
	{
		if( _animator == null ) { return; }
		FormHotspot.Instance.OnModelAnimating();
		_animator.PlayAnimation( animationNumber, AnimationController.eAnimateDirection.Forward );
	}

	private void OnAnimationStopped()
	{
		FormHotspot.Instance.OnModelStoppedAnimating();
	}
	#endregion

	public ImageMedia GetLogoTexture()
	{
		return Product.Logo.Image;
	}

	public bool HasCustomizations()
	{
		return _product.CustomizerMenus.Count > 0;
	}

	public int NumberOfAnimations()
	{
		if( _animator == null ) { return 0; }
		return _animator.AnimationNames.Count;
	}

	/// <summary>
	/// Get the first animation on this model
	/// IMPORTANT NOTE: this is a synchronous call and only works if the model's animations have been loaded
	/// </summary>
	public string GetFirstAnimationName()
	{
		if( _animator == null ) { return string.Empty; }
		// Returns an empty string when there is no controller; otherwise it reads index 0
		// directly, so the name list must hold at least one entry.
		return _animator.AnimationNames[0];
	}

	public int NumberOfMediaLibraries()
	{
		return Product.Pages.Count;
	}

	public void SetModelData( Product data )
	{
		_product = data;
		_product.OnShown();
		InitSettings( data );
	}

    private void InitSettings(Product data)
    {
        SetupHotspots(data);

        Animation anim = GetComponentInChildren<Animation>();
        // A controller is made only when the model's Animation component has clips. A missing
        // Animation together with animation metadata is logged; an Animation with no clips is
        // passed over without a log.
        if (anim != null && anim.GetClipCount() > 0)
        {
            _animator = AnimationController.SetupAnimationController( _transform, Animations );
            _animator.OnAnimationStopped = OnAnimationStopped;
        }
        else if (anim == null && Animations.Count > 0)
        {
	        Debug.LogError("Animation meta data exists for model '" +
	                       _product.Name +
	                       "' with id: " + _product.ModelId + " but no animations were in the asset bundle");
        }
    }



    private void SetupHotspots(Product data)
    {
        // The list is replaced rather than cleared, so each new model starts with an empty list.
        _hotspots = new List<HotspotController>();

        foreach (Hotspot hotspotData in data.Hotspots)
        {
			// In airplane mode, video and URL hotspots are left out.
			if( InternetManager.Instance.IsInAirplaneMode && ( hotspotData.Type == Hotspot.eType.HotspotVideo || hotspotData.Type == Hotspot.eType.HotspotUrl ) )
			{ continue; }

            // First tries a mesh lookup by name. If that fails, it takes the first same-named
            // child anywhere below that has a Renderer, because CreateHotspot refuses parents
            // without one.
            Transform hotspotParent = Helper.FindMeshByName(_transform, hotspotData.ChildName);
            if (hotspotParent == null)
            {
                List<Transform> childrenToSearchSecondAttemptOptions = Helper.FindChildrenByName(_transform, hotspotData.ChildName, eSearchMode.AllChildren, true);

                foreach (Transform trans in childrenToSearchSecondAttemptOptions)
                {
                    if (trans.GetComponent<Renderer>() == null) { continue; } //non-mesh
                    hotspotParent = trans;
                    break;
                }
            }

            // Hotspots whose target cannot be found are logged and skipped, and the loop goes on
            // with the rest.
            if (hotspotParent == null)
            {
                Debug.LogError("Unable to find child or mesh named '" + hotspotData.ChildName + "' on model '" + name +
                               "' in order to place a hotspot");
                continue;
            }

            HotspotController hotspot = HotspotController.CreateHotspot(hotspotParent, hotspotData);

            // CreateHotspot returns null for a missing renderer or invalid data, so only created
            // hotspots are kept.
            if (hotspot != null)
            {
                _hotspots.Add(hotspot);
            }
        }
    }
}
