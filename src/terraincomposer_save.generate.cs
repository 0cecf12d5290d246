using UnityEngine;
using System;
using System.Collections.Generic;

public partial class terraincomposer_save : MonoBehaviour {

	/// <summary>
	/// The start of generation. Once Generate has run generate_begin (1, started) and turned generate
	/// on, each frame runs one slice of the active prelayer: after code 3 the field prelayer names the
	/// nested prelayer and after 2 the parent or the next terrain, so the next frame goes on with the
	/// right one until generate_output turns generate off.
	/// </summary>
	public virtual void Update()
	{
		if (generate && !generate_pause) generate_output(prelayer);
	}

	/// <summary>
	/// Mixes one filter's value at a point into filter_value: its input by type, its subfilters (smooth
	/// and lerp ones reshape filter_input, strength ones make subfilter_value), its curve list, then its
	/// output mode, mixed in by strength times subfilter_value. calc_layer_entry then fills the entry
	/// buffers of splat, colour and grass layers.
	/// </summary>
	public virtual void calc_filter_value(filter_class filter, float counter_y, float x)
	{
		switch (filter.type) {
			case condition_type_enum.Height: filter_input = height; break;
			case condition_type_enum.Steepness: filter_input = degree / 90; break;
			case condition_type_enum.Direction:
				// The slope's facing along x and z, each through the curve of its side.
				filter_input = (normal.x < 0 ? filter.precurve_x_left.curve.Evaluate(-normal.x) : filter.precurve_x_right.curve.Evaluate(normal.x))
					+ (normal.z < 0 ? filter.precurve_z_left.curve.Evaluate(-normal.z) : filter.precurve_z_right.curve.Evaluate(normal.z));
				break;
			case condition_type_enum.Image:
				calc_image_value(filter.preimage, layer_x, layer_y);
				filter_input = filter.preimage.output ? filter.preimage.output_pos : 0;
				break;
			case condition_type_enum.Random: filter_input = UnityEngine.Random.value; break;
			case condition_type_enum.RandomRange:
				filter_input = 0;
				if (random_range >= filter.range_start && random_range <= filter.range_end) {
					filter_input = UnityEngine.Random.value;
					filter.range_count++;
				}
				break;
			case condition_type_enum.Always: filter_input = filter.curve_position; break;
			case condition_type_enum.Current: filter_input = filter_value; break;
			case condition_type_enum.MaxCount:
				// As for subfilters: it counts the chances the filters before it left, and past
				// output_max it takes the chance away, from the entry buffers too. filter_value is
				// left as it is.
				if (filter.output_count >= filter.output_max) subfilter_value = 0;
				else if (subfilter_value >= filter.output_count_min) filter.output_count++;
				calc_layer_entry(filter);
				return;
			case condition_type_enum.RawHeightmap:
				calc_raw_value(filter.raw, layer_x, layer_y);
				filter_input = filter.raw.output_pos;
				break;
			case condition_type_enum.Splatmap:
				filter_input = filter.splatmap < preterrain.splat_alpha.Length ? preterrain.splat_alpha[filter.splatmap].GetPixel(map_x, map_y)[filter.splat_index - filter.splatmap * 4] : 1;
				break;
			case condition_type_enum.RayCast:
				filter_input = 1;
				if (Physics.SphereCast(new Vector3(x + prelayer.prearea.step.x / 2, height * preterrain.size.y + filter.cast_height, counter_y), prelayer.prearea.step.x / 2 * filter.ray_radius, filter.ray_direction, out hit, filter.ray_length, filter.layerMask)) {
					layerHit = (int)Mathf.Pow(2, hit.transform.gameObject.layer);
					if ((layerHit & filter.layerMask) != 0) filter_input = 0;
				}
				break;
		}

		subfilter_value = filter.sub_strength_set ? 0 : 1;
		for (int s = 0; s < filter.presubfilter.subfilter_index.Count; s++) {
			current_subfilter = subfilter[filter.presubfilter.subfilter_index[s]];
			calc_subfilter_value(filter, current_subfilter, counter_y, x);
			if (current_subfilter.mode != subfilter_mode_enum.strength) {
				// The blended input becomes the neighbour value of the next column and of this
				// column in the next row.
				filter.last_pos_x = (int)((x - prelayer.prearea.area.xMin) / prelayer.prearea.step.x);
				filter.last_value_x[0] = filter_input;
				filter.last_value_y[filter.last_pos_x] = filter_input;
			}
		}

		// Curves run in list order as in calc_subfilter_value; Perlin samples at this point.
		for (int i = 0; i < filter.precurve_list.Count; i++) {
			animation_curve_class precurve = filter.precurve_list[i];
			float value = precurve.curve.Evaluate(filter_input);
			if (precurve.type == curve_type_enum.Normal) filter_input = value;
			else if (precurve.type == curve_type_enum.Random) filter_input += precurve.abs ? UnityEngine.Random.Range(0, value) : UnityEngine.Random.Range(-value, value);
			else {
				float noise = perlin_noise(x, counter_y, precurve.offset.x, precurve.offset.y, precurve.frequency, precurve.detail, precurve.detail_strength) * value * precurve.strength;
				filter_input += precurve.abs ? noise : noise * 2 - value;
			}
		}

		float result = filter_input;
		switch (filter.output) {
			case condition_output_enum.add: result = filter_value + filter_input; break;
			case condition_output_enum.subtract: result = filter_value - filter_input; break;
			case condition_output_enum.multiply: result = filter_value * filter_input; break;
			case condition_output_enum.devide: result = filter_value / filter_input; break;
			case condition_output_enum.difference: result = Mathf.Abs(filter_value - filter_input); break;
			case condition_output_enum.average: result = (filter_value + filter_input) / 2; break;
			case condition_output_enum.max: result = Mathf.Max(filter_value, filter_input); break;
			case condition_output_enum.min: result = Mathf.Min(filter_value, filter_input); break;
		}
		filter_value += (result - filter_value) * filter.strength * subfilter_value;
		calc_layer_entry(filter);
	}

	/// <summary>
	/// The entry whose share of the value list holds filter_value, clamped as for trees and objects.
	/// </summary>
	public virtual int pick_entry(value_class value1, int count)
	{
		return Mathf.Clamp(Mathf.FloorToInt(value1.curve.Evaluate(filter_value) * count), 0, count - 1);
	}

	/// <summary>
	/// On splat, colour and grass layers filter_value picks the output entry (through the entry list's
	/// curve, as for trees), whose buffer gets the layer's strength times subfilter_value and
	/// filter_strength. An Image filter that blurs edges in select mode gives each splat prototype
	/// that amount times its share of the blurred block (splat_calc) instead.
	/// </summary>
	public virtual void calc_layer_entry(filter_class filter)
	{
		float amount = current_layer.strength * subfilter_value * filter_strength;
		if (current_layer.output == layer_output_enum.splat) {
			Array.Clear(preterrain.splat, 0, preterrain.splat.Length);
			splat_output_class splat_output1 = current_layer.splat_output;
			if (filter.type == condition_type_enum.Image && filter.preimage.edge_blur && filter.preimage.select_mode == select_mode_enum.select) {
				for (int p = 0; p < splat_output1.splat_calc.Count; p++) preterrain.splat[p] = splat_output1.splat_calc[p] * amount;
			}
			else if (splat_output1.splat.Count > 0) preterrain.splat[splat_output1.splat[pick_entry(splat_output1.splat_value, splat_output1.splat.Count)]] = amount;
		}
		else if (current_layer.output == layer_output_enum.color) {
			// Within the picked range the colour runs from color_start to color_end.
			precolor_range_class precolor_range = current_layer.color_output.precolor_range[0];
			if (precolor_range.color_range.Count > 0) {
				float pos = precolor_range.color_range_value.curve.Evaluate(filter_value) * precolor_range.color_range.Count;
				int i = pick_entry(precolor_range.color_range_value, precolor_range.color_range.Count);
				color_range_class color_range = precolor_range.color_range[i];
				Color range_color = color_range.color_start + (color_range.color_end - color_range.color_start) * Mathf.Clamp01(pos - i);
				for (int c = 0; c < 3; c++) preterrain.color[c] = range_color[c] * amount;
			}
		}
		else if (current_layer.output == layer_output_enum.grass) {
			Array.Clear(preterrain.grass, 0, preterrain.grass.Length);
			grass_output_class grass_output1 = current_layer.grass_output;
			if (grass_output1.grass.Count > 0) preterrain.grass[grass_output1.grass[pick_entry(grass_output1.grass_value, grass_output1.grass.Count)].prototypeindex] = amount;
		}
	}

	/// <summary>
	/// True while terrains[prelayer.count_terrain] is left to generate, and makes it ready: its
	/// alphamap textures become splat_alpha, Image filters in Terrain list mode take its image, and the
	/// tree, grass and runtime alphamap buffers start afresh for it. A world-mode run covers every
	/// terrain in one pass, so its first call makes them all ready.
	/// </summary>
	public virtual bool find_terrain(bool first)
	{
		if (prelayer.count_terrain >= terrains.Count) return false;
		int last = first && generate_world_mode ? terrains.Count - 1 : prelayer.count_terrain;
		for (int t = prelayer.count_terrain; t <= last; t++) terrains[t].splat_alpha = terrains[t].terrain.terrainData.alphamapTextures;

		terrain_class preterrain1 = terrains[prelayer.count_terrain];
		set_image_terrain_mode(prelayer.count_terrain);
		tree_instances.Clear();
		// generate_begin has just made the grass buffers for the first terrain.
		if (grass_output && !first) {
			grass_resolution_old = (int)preterrain1.detail_resolution;
			for (int i = 0; i < grass_detail.Length; i++) grass_detail[i].detail = new int[grass_resolution_old, grass_resolution_old];
		}
		// Runtime terrains are written through the alphamap array, which starts as the terrain's own.
		if (settings.runtime_create_terrain && (splat_output || color_output)) alphamap = preterrain1.terrain.terrainData.GetAlphamaps(0, 0, (int)preterrain1.splatmap_resolution, (int)preterrain1.splatmap_resolution);
		return true;
	}

	/// <summary>
	/// Writes what generation built into the terrain: heights, the alphamap (the filled splat
	/// textures, or the alphamap array of runtime terrains), the direct colour map, the tree instances
	/// and the detail layers. An export run fills export_texture instead and leaves the terrain alone.
	/// </summary>
	public virtual void terrain_apply(terrain_class preterrain1)
	{
		if (button_export) {
			export_texture.Apply();
			return;
		}
		TerrainData terrainData = preterrain1.terrain.terrainData;
		if (heightmap_output) terrainData.SetHeights(0, 0, heights);
		if (splat_output || (color_output && !settings.direct_colormap)) {
			if (settings.runtime_create_terrain) terrainData.SetAlphamaps(0, 0, alphamap);
			else {
				for (int i = 0; i < preterrain1.splat_alpha.Length; i++) preterrain1.splat_alpha[i].Apply();
				// As in terrain_reset_splat: writing one block back makes the terrain take up the textures.
				terrainData.SetAlphamaps(0, 0, terrainData.GetAlphamaps(0, 0, 1, 1));
			}
		}
		if (color_output && settings.direct_colormap) preterrain1.ColorGlobal.Apply();
		if (tree_output) terrainData.treeInstances = tree_instances.ToArray();
		if (grass_output) {
			for (int i = 0; i < grass_detail.Length; i++) terrainData.SetDetailLayer(0, 0, i, grass_detail[i].detail);
		}
	}

	/// <summary>
	/// Mode 1 links every terrain to the tiles left, above, right and below it, so their edges meet;
	/// any other mode unlinks them.
	/// </summary>
	public virtual void set_neighbor(int mode)
	{
		for (int t = 0; t < terrains.Count; t++) {
			Rect rect = terrains[t].rect;
			terrains[t].terrain.SetNeighbors(find_neighbor(mode, rect.center.x - rect.width, rect.center.y), find_neighbor(mode, rect.center.x, rect.center.y + rect.height),
				find_neighbor(mode, rect.center.x + rect.width, rect.center.y), find_neighbor(mode, rect.center.x, rect.center.y - rect.height));
		}
	}

	/// <summary>
	/// The terrain at world point (x, z) in mode 1, else none.
	/// </summary>
	public virtual Terrain find_neighbor(int mode, float x, float z)
	{
		int t = find_terrain_by_position(new Vector3(x, 0, z));
		return mode == 1 && t != -1 ? terrains[t].terrain : null;
	}

	/// <summary>
	/// Before the nested prelayer of a placed object runs: its objects go under the placed instance
	/// (object2), take its rotation as parent_rotation, and their count for this pass starts at 0.
	/// </summary>
	public virtual void set_object_child(object_class object1, Vector3 rotation)
	{
		prelayer_class child_prelayer = prelayers[object1.prelayer_index];
		for (int l = 0; l < child_prelayer.layer.Count; l++) {
			foreach (object_class child in child_prelayer.layer[l].object_output.@object) {
				child.parent = object1.object2.transform;
				child.parent_rotation = rotation;
				child.placed_prelayer = 0;
			}
		}
	}

	/// <summary>
	/// The "(ocr)" pass of generate_begin: the object's combine children lists start empty, one entry
	/// per material (at least one), and its count for the pass starts at 0.
	/// </summary>
	public virtual void create_object_child_list(object_class object1)
	{
		object_material_class object_material = object1.object_material;
		object_material.combine_count = new List<int>();
		object_material.combine_parent = new List<GameObject>();
		for (int i = 0; i < Mathf.Max(1, object_material.material.Count); i++) {
			object_material.combine_count.Add(0);
			object_material.combine_parent.Add(null);
		}
		object1.placed_prelayer = 0;
	}
}
