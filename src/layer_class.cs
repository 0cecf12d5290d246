using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One layer: its filters decide where and how strongly its output is written.
/// </summary>
[Serializable]
public class layer_class
{
	public layer_output_enum output;
	public bool active = true;
	public float strength = 1;
	// Perlin curves of the layer's filters: zoom multiplies their frequency and offset moves them.
	public float zoom = 1;
	public Vector2 offset;
	public prefilter_class prefilter = new prefilter_class();
	public color_output_class color_output = new color_output_class();
	public splat_output_class splat_output = new splat_output_class();
	public tree_output_class tree_output = new tree_output_class();
	public grass_output_class grass_output = new grass_output_class();
	public object_output_class object_output = new object_output_class();
	public List<distance_class> objects_placed = new List<distance_class>();
	public string text_placed = string.Empty;

	public Color color_layer = Color.white;
	public bool swap_select;
	public bool copy_select;
	public string swap_text = "S";
	public bool foldout;
}



[Serializable]
public class color_output_class
{
	// calc_image_value reads entry 0 in select mode, so there is always one.
	public List<precolor_range_class> precolor_range = new List<precolor_range_class> { new precolor_range_class() };
}



[Serializable]
public class splat_output_class
{
	// Splat prototype index of each entry.
	public List<int> splat = new List<int>();
	public value_class splat_value = new value_class();
	// Weight per splat prototype, worked out by an image filter with edge blur.
	public List<float> splat_calc = new List<float>();

	public virtual void erase_splat(int splat_number)
	{
		splat.RemoveAt(splat_number);
		splat_value.erase_value(splat_number);
	}
}



[Serializable]
public class grass_output_class
{
	public List<grass_class> grass = new List<grass_class>();
	public value_class grass_value = new value_class();

	public virtual void erase_grass(int grass_number)
	{
		grass.RemoveAt(grass_number);
		grass_value.erase_value(grass_number);
	}
}



[Serializable]
public class grass_class
{
	// Detail prototype index.
	public int prototypeindex;
}
