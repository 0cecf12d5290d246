using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Saved by value, so append new members rather than insert.
/// </summary>
[Serializable]
public enum object_mode_enum
{
	SinglePlacement,
	LinePlacement
}



[Serializable]
public enum rotation_mode_enum
{
	Local,
	World
}



[Serializable]
public class object_output_class
{
	public List<object_class> @object = new List<object_class>();
	public value_class object_value = new value_class();
	public object_mode_enum object_mode;
	public line_placement_class line_placement = new line_placement_class();
	public rotation_map_class rotation_map = new rotation_map_class();
	public float scale = 1;
	public bool group_rotation;
	public bool group_rotation_steps;
	public Vector3 group_rotation_step;
	public float min_distance_x_rot;
	public float min_distance_z_rot;
	// Positions and rotations placed by this output, searched by group rotation.
	public List<Vector3> objects_placed = new List<Vector3>();
	public List<Vector3> objects_placed_rot = new List<Vector3>();
	public int placed;
	public bool foldout;
	[NonSerialized]
	public object_output_class placed_reference;
}



[Serializable]
public class object_class
{
	public GameObject object1;
	// The last instance placed, a run-time link.
	[NonSerialized]
	public GameObject object2;
	// Names kept so restore_references can find object1 and parent again.
	public string name = string.Empty;
	public Transform parent;
	public string parent_name = string.Empty;
	public bool parent_clear;
	public Vector3 parent_rotation;
	public bool look_at_parent;
	public bool prelayer_created;
	public int prelayer_index;

	public Vector3 position_start;
	public Vector3 position_end;
	public bool random_position = true;
	public bool terrain_height = true;
	public bool terrain_rotate;
	public bool pivot_center;
	public Vector3 rotation_start;
	public Vector3 rotation_end;
	public bool rotation_steps;
	public Vector3 rotation_step;
	public rotation_map_class rotation_map = new rotation_map_class();
	// A zero X range gives 0/0 in the scale calculation, so the default range is not empty.
	public Vector3 scale_start = new Vector3(1, 1, 1);
	public Vector3 scale_end = new Vector3(2, 2, 2);
	public float unlink_y;
	public float unlink_z;
	// Length of one piece of line placement; create_object_line divides by it.
	public Vector3 mesh_size = new Vector3(1, 1, 1);

	public bool raycast;
	public float cast_height;
	public float ray_radius;
	public Vector3 ray_direction = new Vector3(0, -1, 0);
	public float ray_length;
	public int layerMask = -1;

	public distance_level_enum distance_level;
	public distance_mode_enum distance_mode;
	public rotation_mode_enum distance_rotation_mode;
	public Vector3 min_distance;
	public bool distance_include_scale;
	public bool distance_include_scale_group;
	public List<distance_class> objects_placed = new List<distance_class>();

	public bool place_maximum;
	public int place_max;
	public bool equal_density;
	public object_material_class object_material = new object_material_class();
	public bool combine;
	public bool combine_total;
	public int mesh_combine;
	public string combine_parent_name = string.Empty;

	public int placed;
	public int placed_prelayer;
	[NonSerialized]
	public object_class placed_reference;

	public Color color_object;
	public bool swap_select;
	public bool copy_select;
	public string swap_text = "S";
	public bool foldout;
	public bool data_foldout;
	public bool transform_foldout;
	public bool settings_foldout;
	public bool distance_foldout;
	public bool rotation_foldout;
	public bool rotation_map_foldout;
}



[Serializable]
public class tree_class
{
	public int prototypeindex;
	public prefilter_class prefilter = new prefilter_class();
	public precolor_range_class precolor_range = new precolor_range_class();
	// A zero height range gives 0/0 in the width calculation, so the default range is not empty.
	public float height_start = 1;
	public float height_end = 2;
	public float width_start = 1;
	public float width_end = 2;
	public float unlink;
	public bool random_position = true;

	public distance_level_enum distance_level;
	public distance_mode_enum distance_mode;
	public rotation_mode_enum distance_rotation_mode;
	public Vector3 min_distance;
	public bool distance_include_scale;
	public bool distance_include_scale_group;
	public List<distance_class> objects_placed = new List<distance_class>();

	public int placed;
	[NonSerialized]
	public tree_class placed_reference;

	public bool swap_select;
	public bool copy_select;
	public string swap_text = "S";
	public bool foldout;
	public bool scale_foldout;
	public bool distance_foldout;
	public bool data_foldout;

	// new_filter gives the tree its first filter in script's filter list.
	public tree_class(terraincomposer_save script, bool new_filter)
	{
		if (new_filter) script.add_filter(0, prefilter);
	}
}



/// <summary>
/// One placed position with the spacing it keeps, as check_object_distance stores it.
/// </summary>
[Serializable]
public class distance_class
{
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 min_distance;
	public Vector2 min_distance_rotation_group;
	public bool rotation_group;
	public rotation_mode_enum distance_rotation;
	public distance_mode_enum distance_mode;
}
