using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class line_placement_class
{
	public image_class preimage = new image_class();
	public List<line_list_class> line_list = new List<line_list_class>() {new line_list_class()};
}



/// <summary>
/// One line of line placement: pixels whose red matches color store their point at the index
/// their blue channel gives (blue × 255).
/// </summary>
[Serializable]
public class line_list_class
{
	public Color color;
	// Blue × 255 indexes 0..255, so 256 points.
	public int point_length = 256;
	public List<Vector3> points = new List<Vector3>();
}
