using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings of the terrain component shared by all terrains and prelayers.
/// </summary>
[Serializable]
public class settings_class
{
	public Rect area_max;
	public bool runtime_create_terrain;
	public bool triplanar;

	public bool colormap;
	public bool colormap_auto_assign;
	public bool normalmap_auto_assign;
	public bool direct_colormap;
	public splatPrototype_class[] color_splatPrototypes = new splatPrototype_class[0];

	// Height and angle samples are scaled by the strength and then the level is added.
	public float global_height_strength = 1;
	public float global_height_level;
	public float global_degree_strength = 1;
	public float global_degree_level;
	// Samples either side of a point that its angle reads; at 0 it would compare the point with itself.
	public int smooth_angle = 1;
	public int round_angle;

	public bool resolution_density;
	public int resolution_density_min;
	public float resolution_density_conversion;
	public float grass_density = 1;

	public int editor_basemap_distance_max;
	public int runtime_basemap_distance_max;

	// Links counted by the database passes of loop_prelayer: prelayers in "(inf)", filters and subfilters in "(inf)" and "(fix)".
	public int prelayers_linked;
	public int filters_linked;
	public int subfilters_linked;

	public List<treemap_class> treemap = new List<treemap_class>();
	public List<grassmap_class> grassmap = new List<grassmap_class>();
}
