using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry of the component's terrain list: the Terrain, its stored settings and prototypes,
/// and the per-pixel buffers that generation fills.
/// </summary>
[Serializable]
public class terrain_class
{
	public Terrain terrain;
	public string name = string.Empty;
	public int index;
	public int index_old;
	public bool on_row;

	public Vector3 size;
	public Vector3 scale;
	public Rect rect;
	public area_class prearea = new area_class();

	// Grid position of this tile and the grid size, shared by all tiles.
	public int tile_x;
	public int tile_z;
	public Vector2 tiles = new Vector2(1, 1);

	public float heightmap_resolution;
	public float splatmap_resolution;
	public float detail_resolution;
	public float basemap_resolution;
	public int detail_resolution_per_patch;
	// Positions in the component's resolution lists.
	public int heightmap_resolution_list;
	public int splatmap_resolution_list;
	public int basemap_resolution_list;
	public int detail_resolution_per_patch_list;

	// World units per heightmap, splatmap and detailmap sample.
	public Vector2 heightmap_conversion;
	public Vector2 splatmap_conversion;
	public Vector2 detailmap_conversion;

	public List<splatPrototype_class> splatPrototypes = new List<splatPrototype_class>();
	public List<treePrototype_class> treePrototypes = new List<treePrototype_class>();
	public List<detailPrototype_class> detailPrototypes = new List<detailPrototype_class>();
	public float detail_scale = 1;

	public bool size_synchronous;
	public bool resolutions_synchronous;
	public bool splat_synchronous;
	public bool tree_synchronous;
	public bool detail_synchronous;

	public Texture2D[] splat_alpha;
	public Texture2D ColorGlobal;
	public Component rtp_script;
	public TriPlanarTerrainScript_TC script_triplanar;
	public Color color_terrain;

	public int splat_length;
	public float[] splat;
	public float[] splat_layer;
	public int color_length;
	public float[] color;
	public float[] color_layer;
	public float[] grass;
	public float[,,] map;
}
