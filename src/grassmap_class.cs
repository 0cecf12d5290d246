/*
 * A texture with a load flag, kept in the settings' grassmap list.
 */
using System;
using UnityEngine;

[Serializable]
public class grassmap_class
{
	public Texture2D map;
	public bool load;
}
