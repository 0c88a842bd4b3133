/*
 * Holds a model's media, transform values, animations, hotspots and menus. After deserialization
 * it sorts the Menus entries by type into the customizer and isolator lists, which other code then
 * reads.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

public class Model
{
	public ModelMedia Media = new ModelMedia();


	public Vector3 PivotOffset = Vector3.zero;

	public Vector3 Rotation = Vector3.zero;

	public Vector3 Scale = Vector3.one;

	public Vector3 Position = Vector3.zero;

	public HashSet<ModelAnimation> Animations = new HashSet<ModelAnimation>();

	public List<Hotspot> Hotspots = new List<Hotspot>();

	[UsedImplicitly]
	public List<Menu> Menus = new List<Menu>();

	public List<Menu> CustomizerMenus = new List<Menu>();

	public List<Menu> IsolatorMenus = new List<Menu>();

	[OnDeserialized]
	protected void OnDeserialized(StreamingContext context)
	{
		// Menus of any other type stay only in Menus and are added to neither list.
		foreach(Menu menu in Menus)
		{
			switch(menu.Type)
			{
				case Menu.eType.CUSTOMIZER:
					CustomizerMenus.Add(menu);
					break;
				case Menu.eType.ISOLATOR:
					IsolatorMenus.Add(menu);
					break;
			}
		}
	}
}
