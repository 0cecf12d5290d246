using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Serialized by integer value, so append new members only.
/// </summary>
[Serializable]
public enum export_mode_enum
{
	Image,
	Raw
}


/// <summary>
/// The raw heightmap setting of a RawHeightmap subfilter: file_index points into the component's
/// raw_files, raw_number picks one of them.
/// </summary>
[Serializable]
public class raw_class
{
	public List<int> file_index = new List<int>();
	public int raw_number;
	public list_condition_enum raw_list_mode;
	public image_mode_enum raw_mode;
	public Vector2 conversion_step = new Vector2(1, 1);
	public float tile_x = 1;
	public float tile_y = 1;
	public float tile_offset_x;
	public float tile_offset_y;
	public bool flip_x;
	public bool flip_y;
	public bool rotation;
	public float rotation_value;
	// Result of the last calc_raw_value, 0..1.
	public float output_pos;
}



[Serializable]
public enum image_mode_enum
{
	Terrain,
	MultiTerrain,
	Area
}
