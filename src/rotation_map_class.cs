using System;
using UnityEngine;

[Serializable]
public class rotation_map_class
{
	public bool active;
	public image_class preimage = new image_class();

	/// <summary>
	/// The rotation in degrees that a pixel of the map gives: red 0..1 spans 0..360.
	/// </summary>
	public virtual float calc_rotation(Color color)
	{
		return color[0] * 360;
	}
}
