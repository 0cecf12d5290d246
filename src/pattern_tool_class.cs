using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class pattern_tool_class
{
	public List<pattern_class> patterns = new List<pattern_class>();
	// The pattern pick_pattern chose last; one of patterns.
	[NonSerialized]
	public pattern_class current_pattern;
	public Texture2D output_texture;
	public Vector2 output_resolution;
	public bool clear;
	public int place_total;
}
