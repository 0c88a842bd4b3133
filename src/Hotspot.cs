/*
 * Describes an interactive point on a model, filled in by deserialization with a title, colour,
 * type and local offset. After deserialization it calls a virtual hook that subclasses override to
 * check or prepare their own fields. Its world position is the offset carried through the
 * transform it follows.
 */
using JetBrains.Annotations;
using System;
using System.Runtime.Serialization;
using UnityEngine;

public class Hotspot
{
	public enum eInteraction
	{
		Unknown,
		Button,
		Zone
	}

	public enum eType
	{
		HotspotAlbum,
		HotspotVideo,
		HotspotUrl,
		HotspotPopup,
		HotspotAnimation
	}

	[UsedImplicitly]
	public string ChildName;

	[UsedImplicitly]
	public Hotspot.eInteraction Interaction = Hotspot.eInteraction.Button;

	[UsedImplicitly]
	public string Title;

	[UsedImplicitly]
	public Color Color = Color.white;

	[UsedImplicitly]
	public Vector3 Offset = Vector3.zero;

	[UsedImplicitly]
	public Hotspot.eType Type;

	private Transform _parentToFollow;

	public Transform ParentToFollow
	{
		get
		{
			return this._parentToFollow;
		}
		set
		{
			this._parentToFollow = value;
		}
	}

	[OnDeserialized]
	protected void OnDeserialized(StreamingContext context)
	{
		// Runs after deserialization completes and passes control to the overridable hook.
		this.OnBaseDeserialized();
	}

	protected virtual void OnBaseDeserialized()
	{
	}

	public virtual bool IsDataValid()
	{
		return true;
	}

	public Vector3 WorldspacePosition()
	{
		// Offset is treated as local to ParentToFollow, which has to be assigned before this is
		// called.
		return this._parentToFollow.TransformPoint(this.Offset);
	}
}
