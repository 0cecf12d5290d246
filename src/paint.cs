using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serialized by integer value, so keep the existing order.
/// </summary>
[Serializable]
public enum raw_mode_enum
{
	Windows,
	Mac
}


/// <summary>
/// A loaded raw heightmap: 16-bit samples, two bytes each, row by row.
/// </summary>
[Serializable]
public class raw_file_class
{
	public string file = string.Empty;
	public raw_mode_enum mode;
	public Vector2 resolution;
	public byte[] bytes;
}





[Serializable]
public enum select_mode_enum
{
	free,
	select
}



/// <summary>
/// The image list of an Image filter or subfilter. calc_image_value samples image[image_number];
/// local positions are divided by conversion_step to give pixels.
/// </summary>
[Serializable]
public class image_class
{
	// Starts with one empty slot: a missing image reads as black.
	public List<Texture2D> image = new List<Texture2D> { null };
	public int image_number;
	public list_condition_enum image_list_mode;
	public bool short_list;
	public image_mode_enum image_mode;
	public bool image_auto_scale = true;
	public Vector2 conversion_step = new Vector2(1, 1);
	public float tile_x = 1;
	public float tile_y = 1;
	public float tile_offset_x;
	public float tile_offset_y;
	public bool flip_x;
	public bool flip_y;
	public bool rotation;
	public float rotation_value;
	public bool clamp;
	public Color image_color = Color.white;
	public bool edge_blur;
	public int edge_blur_radius;
	public select_mode_enum select_mode;
	public precolor_range_class precolor_range = new precolor_range_class();

	// Results of the last calc_image_value.
	public bool output;
	public float output_pos;
	public float output_alpha;

	/// <summary>
	/// Sets conversion_step so that image[image_index] spans area; in MultiTerrain mode the image
	/// spans all tiles of preterrain's grid, so area gets width / tiles.x pixels. Example: area
	/// 1000 wide, image 512 wide, one tile, gives 1.953125. An empty slot changes nothing.
	/// </summary>
	public virtual void set_image_auto_scale(terrain_class preterrain, Rect area, int image_index)
	{
		if (image[image_index] == null) return;
		Vector2 tiles = (image_mode == image_mode_enum.MultiTerrain) ? preterrain.tiles : new Vector2(1, 1);
		conversion_step.x = area.width * tiles.x / image[image_index].width;
		conversion_step.y = area.height * tiles.y / image[image_index].height;
	}
}
