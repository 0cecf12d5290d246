using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pattern of the pattern tool: input_texture cut into count_x by count_y tiles, of which
/// generate_pattern stamps place_max randomly picked, rotated and scaled copies.
/// </summary>
[Serializable]
public class pattern_class
{
	public bool active = true;
	public Texture2D input_texture;
	public int count_x = 1;
	public int count_y = 1;
	public int place_max;
	public bool placed_max;
	public List<Vector2> pattern_placed = new List<Vector2>();

	public Color color = Color.white;
	public float strength = 1;
	public condition_output_enum output;
	public precolor_range_class precolor_range = new precolor_range_class();

	public float rotation_start;
	public float rotation_end;
	public Vector2 scale_start = new Vector2(1, 1);
	public Vector2 scale_end = new Vector2(1, 1);

	// Set by generate_pattern_start and pick_pattern for the current stamp.
	public int width;
	public int height;
	public int width2;
	public int height2;
	public int current_x;
	public int current_y;
	public int start_x;
	public int start_y;
	public float rotation;
	public Vector2 scale;
}
