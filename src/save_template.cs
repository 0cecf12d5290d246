using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holder for the copy_* methods, which clone it with Instantiate to deep-copy one field, and for
/// presets: save_loop_layer and load_loop_layer flatten layers with their filters into prelayers,
/// filters and subfilters.
/// </summary>
public class save_template : MonoBehaviour
{
	public prelayer_class prelayer;
	public layer_class layer;
	public filter_class filter;
	public subfilter_class subfilter;
	public terrain_class preterrain;
	public Terrain terrain;
	public animation_curve_class animation_curve;
	public color_range_class color_range;
	public precolor_range_class precolor_range;
	public tree_class tree;
	public object_class @object;

	public List<prelayer_class> prelayers = new List<prelayer_class>();
	public List<filter_class> filters = new List<filter_class>();
	public List<subfilter_class> subfilters = new List<subfilter_class>();
}
