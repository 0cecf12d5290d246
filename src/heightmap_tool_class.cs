/*
 * Heightmap tool state: Perlin settings, preview and output textures, and a raw save file.
 */
using System;
using UnityEngine;

[Serializable]
public class heightmap_tool_class
{
	public perlin_class perlin = new perlin_class();
	public Texture2D preview_texture;
	public Texture2D output_texture;
	public raw_file_class raw_save_file = new raw_file_class();
}
