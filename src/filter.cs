using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity saves enum fields by integer value. Add new members at the end, or saved choices shift.
/// </summary>
[Serializable]
public enum filter_devices_enum
{
	Standard,
	Math
}



[Serializable]
public enum device2_type_enum
{
	Sin,
	Cos
}



/// <summary>
/// Same rule: the member order is part of saved data.
/// </summary>
[Serializable]
public enum subfilter_mode_enum
{
	strength,
	smooth,
	lerp
}



[Serializable]
public enum subfilter_output_enum
{
	max,
	min,
	average,
	add,
	subtract
}



[Serializable]
public enum distance_level_enum
{
	This,
	Layer,
	LayerLevel,
	Global
}



[Serializable]
public enum distance_mode_enum
{
	Radius,
	Square
}



[Serializable]
public enum smooth_method_enum
{
	lerp,
	smoothstep,
	clamp
}



/// <summary>
/// A list of filters: indices into the component's shared filter list.
/// </summary>
[Serializable]
public class prefilter_class
{
	public List<int> filter_index = new List<int>();
	public string filter_text = "Filter(0)";
	public bool foldout;

	public virtual void set_filter_text()
	{
		filter_text = "Filter(" + filter_index.Count + ")";
	}
}



[Serializable]
public class filter_class
{
	public condition_type_enum type;
	public bool active = true;
	// Two curves to begin with: one that passes the value on, and a Random one that is flat at 0.
	public List<animation_curve_class> precurve_list = new List<animation_curve_class> {
		new animation_curve_class(),
		new animation_curve_class { type = curve_type_enum.Random, curve = AnimationCurve.Linear(0, 0, 1, 0), default_curve = AnimationCurve.Linear(0, 0, 1, 0) }
	};
	public animation_curve_class prerandom_curve = new animation_curve_class();
	public animation_curve_class precurve_x_left = new animation_curve_class();
	public animation_curve_class precurve_x_right = new animation_curve_class();
	public animation_curve_class precurve_z_left = new animation_curve_class();
	public animation_curve_class precurve_z_right = new animation_curve_class();
	public image_class preimage = new image_class();
	public raw_class raw = new raw_class();
	public presubfilter_class presubfilter = new presubfilter_class();
	public bool sub_strength_set;
	// How the value is mixed into filter_value, and how much.
	public condition_output_enum output;
	public float strength = 1;
	// The settings of the other types, as in subfilter_class.
	public float curve_position = 1;
	public float range_start;
	public float range_end = 1000;
	public int range_count;
	public int output_count;
	public float output_count_min;
	public int output_max = 100;
	public int splatmap;
	public int splat_index;
	public float cast_height = 100;
	public float ray_radius = 1;
	public Vector3 ray_direction = new Vector3(0, -1, 0);
	public float ray_length = 100;
	public int layerMask = -1;

	// Neighbour values kept for the smooth and lerp subfilter modes, made by loop_prefilter.
	public bool last_value_declared;
	public float[] last_value_x;
	public float[] last_value_y;
	public int last_pos_x;

	// generate_filter draws into it; the editor makes it.
	public Texture2D preview_texture;
	public bool linked;
	public Color color_filter = Color.white;
	public bool swap_select;
	public bool copy_select;
	public string swap_text = "S";
	public bool foldout;
}



/// <summary>
/// A filter's list of subfilters: indices into the component's shared subfilter list.
/// </summary>
[Serializable]
public class presubfilter_class
{
	public List<int> subfilter_index = new List<int>();
	public bool foldout;
}



[Serializable]
public class subfilter_class
{
	public condition_type_enum type;
	public bool active = true;
	public subfilter_mode_enum mode;
	public subfilter_output_enum output;
	public float strength = 1;
	public List<animation_curve_class> precurve_list = new List<animation_curve_class> { new animation_curve_class() };
	public animation_curve_class precurve = new animation_curve_class();
	public animation_curve_class prerandom_curve = new animation_curve_class();
	public image_class preimage = new image_class();
	public raw_class raw = new raw_class();
	// Tree layers: the image colour also tints the trees.
	public bool from_tree;

	// Always gives this value.
	public float curve_position = 1;
	// RandomRange lets through random_range (0..1000) between these, and counts what passes.
	public float range_start;
	public float range_end = 1000;
	public int range_count;
	// MaxCount stops after output_max outputs of at least output_count_min.
	public int output_count;
	public float output_count_min;
	public int output_max = 100;
	// Splatmap reads layer splat_index from alphamap texture splatmap.
	public int splatmap;
	public int splat_index;
	// RayCast: a sphere cast from cast_height above the ground; a hit on a layer of layerMask gives 0.
	public float cast_height = 100;
	public float ray_radius = 1;
	public Vector3 ray_direction = new Vector3(0, -1, 0);
	public float ray_length = 100;
	public int layerMask = -1;

	public bool linked;
	public Color color_subfilter = Color.white;
	public bool swap_select;
	public bool copy_select;
	public string swap_text = "S";
	public bool foldout;
}
