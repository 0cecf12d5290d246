using System;
using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour
{
	/// <summary>
	/// Deep-copies the filters, subfilters, tree filters and object prelayers of one layer from
	/// script3 into this component's own lists and rewrites the indices of the target layer to
	/// point at the new copies. The target layer must already hold index lists of the same length
	/// as the source.
	/// </summary>
	public virtual   void load_loop_layer(int prelayer_number, int layer_number, int prelayer_number_load, int layer_number_load, save_template script3)
	{
		int i = 0;
		while (i < script3.prelayers[prelayer_number_load].layer[layer_number_load].prefilter.filter_index.Count)
		{
			filter.Add(copy_filter(script3.filters[script3.prelayers[prelayer_number_load].layer[layer_number_load].prefilter.filter_index[i]], false));
			prelayers[prelayer_number].layer[layer_number].prefilter.filter_index[i] = filter.Count - 1;
			int j = 0;
			while (j < filter[filter.Count - 1].presubfilter.subfilter_index.Count)
			{
				subfilter.Add(copy_subfilter(script3.subfilters[filter[filter.Count - 1].presubfilter.subfilter_index[j]]));
				filter[filter.Count - 1].presubfilter.subfilter_index[j] = subfilter.Count - 1;
				j += 1;
			}
			i += 1;
		}
		for (int k = 0; k < script3.prelayers[prelayer_number_load].layer[layer_number_load].tree_output.tree.Count; ++k)
		{
			i = 0;
			while (i < script3.prelayers[prelayer_number_load].layer[layer_number_load].tree_output.tree[k].prefilter.filter_index.Count)
			{
				filter.Add(copy_filter(script3.filters[script3.prelayers[prelayer_number_load].layer[layer_number_load].tree_output.tree[k].prefilter.filter_index[i]], false));
				prelayers[prelayer_number].layer[layer_number].tree_output.tree[k].prefilter.filter_index[i] = filter.Count - 1;
				int l = 0;
				while (l < filter[filter.Count - 1].presubfilter.subfilter_index.Count)
				{
					subfilter.Add(copy_subfilter(script3.subfilters[filter[filter.Count - 1].presubfilter.subfilter_index[l]]));
					filter[filter.Count - 1].presubfilter.subfilter_index[l] = subfilter.Count - 1;
					l += 1;
				}
				i += 1;
			}
		}
		for (int m = 0; m < script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object.Count; ++m)
		{
			if (!script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object[m].prelayer_created)
			{
				continue;
			}
			// Object outputs that own a prelayer get a copy of it, and each of its layers is then
			// loaded recursively into that copy, so nested prelayers are copied too.
			prelayers.Add(copy_prelayer(script3.prelayers[script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object[m].prelayer_index], false));
			prelayers[prelayer_number].layer[layer_number].object_output.@object[m].prelayer_index = prelayers.Count - 1;
			for (int n = 0; n < script3.prelayers[script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object[m].prelayer_index].layer.Count; ++n)
			{
				load_loop_layer(prelayers[prelayer_number].layer[layer_number].object_output.@object[m].prelayer_index, n, script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object[m].prelayer_index, n, script3);
			}
		}
	}
	
	public virtual   void copy_description(prelayer_class prelayer1, int description_number, prelayer_class target_prelayer, int target_description_number)
	{
		target_prelayer.predescription.description[target_description_number].text = prelayer1.predescription.description[description_number].text + "#";
		target_prelayer.predescription.description[target_description_number].edit = prelayer1.predescription.description[description_number].edit;
		target_prelayer.predescription.description[target_description_number].layers_active = prelayer1.predescription.description[description_number].layers_active;
		int num = get_layer_position(0, target_description_number, target_prelayer);
		int count = prelayer1.predescription.description[description_number].layer_index.Count;
		for (int i = 0; i < count; ++i)
		{
			// Layers are inserted at the same position in reverse order, which leaves them in the
			// source order once all are added.
			add_layer(target_prelayer, num, layer_output_enum.color, target_description_number, 0, false, false, false);
			target_prelayer.layer[num] = copy_layer(prelayer1.layer[prelayer1.predescription.description[description_number].layer_index[count - 1 - i]], true, true);
		}
		count_layers();
	}
	
	public virtual   prefilter_class copy_prefilter(prefilter_class prefilter)
	{
		prefilter_class prefilter_class2 = new prefilter_class();
		for (int i = 0; i < prefilter.filter_index.Count; ++i)
		{
			filter.Add(copy_filter(filter[prefilter.filter_index[i]], true));
			prefilter_class2.filter_index.Add(filter.Count - 1);
		}
		prefilter_class2.set_filter_text();
		return prefilter_class2;
	}
	
	public virtual   filter_class copy_filter(filter_class filter, bool copy_subfilter)
	{
		// Deep copy by serialising: the value is attached to a temporary component, the object is
		// cloned with Instantiate, and the cloned field is read back. Both temporary objects are
		// destroyed immediately so nothing is left in the scene.
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.filter = filter;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		filter = save_template.filter;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		// With copy_subfilter set, the subfilters are duplicated as well so the copy shares no
		// subfilter indices with the source.
		if (copy_subfilter)
		{
			int num = 0;
			while (num < filter.presubfilter.subfilter_index.Count)
			{
				subfilter.Add(this.copy_subfilter(subfilter[filter.presubfilter.subfilter_index[num]]));
				filter.presubfilter.subfilter_index[num] = subfilter.Count - 1;
				num += 1;
			}
		}
		// UI selection state is reset so the copy does not appear selected for a swap or copy
		// action.
		for (int i = 0; i < filter.preimage.precolor_range.color_range.Count; ++i)
		{
			filter.preimage.precolor_range.color_range[i].swap_text = "S";
			filter.preimage.precolor_range.color_range[i].swap_select = false;
			filter.preimage.precolor_range.color_range[i].copy_select = false;
		}
		filter.swap_text = "S";
		filter.swap_select = false;
		filter.copy_select = false;
		filter.prerandom_curve.curve_text = "Curve";
		filter.precurve_x_left.curve_text = "Curve";
		filter.precurve_x_right.curve_text = "Curve";
		filter.precurve_z_left.curve_text = "Curve";
		filter.precurve_z_right.curve_text = "Curve";
		filter.color_filter = new Color((float)2, (float)2, (float)2, (float)1);
		return filter;
	}
	
	public virtual   subfilter_class copy_subfilter(subfilter_class subfilter)
	{
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.subfilter = subfilter;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		subfilter = save_template.subfilter;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		subfilter.swap_text = "S";
		subfilter.swap_select = false;
		subfilter.copy_select = false;
		for (int i = 0; i < subfilter.preimage.precolor_range.color_range.Count; ++i)
		{
			subfilter.preimage.precolor_range.color_range[i].swap_text = "S";
			subfilter.preimage.precolor_range.color_range[i].swap_select = false;
			subfilter.preimage.precolor_range.color_range[i].copy_select = false;
		}
		subfilter.color_subfilter = new Color((float)2, (float)2, (float)2, (float)1);
		return subfilter;
	}
	
	public virtual   terrain_class copy_terrain(terrain_class preterrain1)
	{
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.preterrain = preterrain1;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		preterrain1 = save_template.preterrain;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		return preterrain1;
	}
	
	public virtual   Terrain copy_terrain2(Terrain terrain1)
	{
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.terrain = terrain1;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		terrain1 = save_template.terrain;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		return terrain1;
	}
	
	public virtual   animation_curve_class copy_animation_curve(animation_curve_class animation_curve)
	{
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.animation_curve = animation_curve;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		animation_curve = save_template.animation_curve;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		return animation_curve;
	}
	
	public virtual   color_range_class copy_color_range(color_range_class color_range)
	{
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.color_range = color_range;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		color_range = save_template.color_range;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		color_range.swap_text = "S";
		color_range.swap_select = false;
		color_range.copy_select = false;
		return color_range;
	}
	
	public virtual   precolor_range_class copy_precolor_range(precolor_range_class precolor_range)
	{
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.precolor_range = precolor_range;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		precolor_range = save_template.precolor_range;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		return precolor_range;
	}
	
	public virtual   tree_class copy_tree(tree_class tree)
	{
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.tree = tree;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		tree = save_template.tree;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		for (int i = 0; i < tree.prefilter.filter_index.Count; ++i)
		{
			// The tree's filters are duplicated so that editing the copy does not change the
			// source tree's filters.
			filter.Add(copy_filter(filter[tree.prefilter.filter_index[i]], true));
			tree.prefilter.filter_index[i] = filter.Count - 1;
		}
		tree.placed = 0;
		tree.swap_select = false;
		tree.copy_select = false;
		tree.swap_text = "S";
		return tree;
	}
	
	public virtual   object_class copy_object(object_class object1)
	{
		GameObject gameObject = new GameObject();
		save_template save_template = (save_template)gameObject.AddComponent(typeof(save_template));
		save_template.@object = object1;
		GameObject gameObject2 = (GameObject)Instantiate(gameObject);
		UnityEngine.Object.DestroyImmediate(gameObject);
		save_template = (save_template)gameObject2.GetComponent(typeof(save_template));
		object1 = save_template.@object;
		UnityEngine.Object.DestroyImmediate(gameObject2);
		object1.color_object = new Color((float)2, (float)2, (float)2, (float)1);
		object1.swap_text = "S";
		object1.swap_select = false;
		object1.copy_select = false;
		object1.placed = 0;
		return object1;
	}
	
	public virtual   int check_terrains_same_resolution()
	{
		int num = 0;
		while (num < terrains.Count)
		{
			// Returns -2 when any tile has no terrain or no terrainData, -1 when a heightmap
			// resolution differs from the first tile, and 1 otherwise, including when the list is
			// empty.
			if (!terrains[num].terrain)
			{
				return -2;
			}
			if (!terrains[num].terrain.terrainData)
			{
				return -2;
			}
			if (terrains[num].terrain.terrainData.heightmapResolution == terrains[0].terrain.terrainData.heightmapResolution)
			{
				num += 1;
				continue;
			}
			return -1;
		}
		return 1;
	}
	
	public virtual   bool stitch_terrains(float border_influence)
	{
		// Blend width in heightmap samples for the left/right seam, e.g. border_influence 30 with
		// a conversion of 10 units per sample gives 3 samples.
		float num = Mathf.Round(border_influence / terrains[0].heightmap_conversion.x);
		// Blend width in samples for the top/bottom seam, rounded the same way from the y
		// conversion.
		float num2 = Mathf.Round(border_influence / terrains[0].heightmap_conversion.y);
		// Only the x conversion is tested, so a narrower y spacing is not checked here; below 1.5
		// samples there would be no interior row to interpolate and the tiles are left untouched.
		if (!(border_influence >= terrains[0].heightmap_conversion.x * 1.5f))
		{
			return false;
		}
		int num4 = default(int);
		int num5 = default(int);
		int num6 = default(int);
		float num7 = default(float);
		float num8 = default(float);
		float[,] array = null;
		float[,] array2 = null;
		float num9 = default(float);
		float num13 = default(float);
		float num14 = default(float);
		float num15 = default(float);
		float num17 = default(float);
		for (int i = 0; i < terrains.Count; ++i)
		{
			num5 = -1;
			num6 = -1;
			num4 = 0;
			while (num4 < terrains.Count)
			{
				if (num4 != i)
				{
					// A neighbour above is any tile whose rect contains a point one sample beyond
					// this tile's top edge at its centre column; only the first match is kept.
					if (terrains[num4].rect.Contains(new Vector2(terrains[i].rect.center.x, terrains[i].rect.yMax + terrains[i].heightmap_conversion.y)) && num5 == -1)
					{
						num5 = num4;
					}
					// A neighbour to the left is found the same way, one sample past the left edge
					// at the centre row.
					if (terrains[num4].rect.Contains(new Vector2(terrains[i].rect.xMin - terrains[i].heightmap_conversion.x, terrains[i].rect.center.y)) && num6 == -1)
					{
						num6 = num4;
					}
				}
				num4 += 1;
			}
			if (num5 != -1)
			{
				// Reads the top num2 rows of this tile and the bottom num2 rows of the upper
				// neighbour; both tiles must have the same heightmap resolution, which
				// check_terrains_same_resolution reports.
				array = terrains[i].terrain.terrainData.GetHeights(0, (int)(terrains[i].heightmap_resolution - num2), (int)terrains[i].heightmap_resolution, (int)num2);
				array2 = terrains[num5].terrain.terrainData.GetHeights(0, 0, (int)terrains[i].heightmap_resolution, (int)num2);
				for (int j = 0; j < terrains[i].heightmap_resolution; ++j)
				{
					// The outermost inner rows of each strip act as fixed anchors; the seam row of
					// both tiles is set to their average and heights ramp linearly from there back
					// to each anchor.
					num17 = array[0, j];
					num13 = array2[(int)(num2 - 1), j];
					num8 = 0;
					while (num8 < num2 - 1)
					{
						if (num8 == 0)
						{
							// Worked example with num2 = 4: anchors 0.2 and 0.6 give a seam of 0.4
							// and steps of -0.0667 and +0.0667 per row, so the anchor row itself
							// is never rewritten.
							num9 = (num17 + num13) / 2;
							num14 = (num17 - num9) / (num2 - 1);
							num15 = (num13 - num9) / (num2 - 1);
							array[(int)(num2 - num8 - 1), j] = num9;
							array2[(int)num8, j] = num9;
						}
						else
						{
							array[(int)(num2 - num8 - 1), j] = num9 + num14 * num8;
							array2[(int)num8, j] = num9 + num15 * num8;
						}
						num8 += 1;
					}
				}
				terrains[i].terrain.terrainData.SetHeights(0, (int)(terrains[i].heightmap_resolution - num2), array);
				terrains[num5].terrain.terrainData.SetHeights(0, 0, array2);
			}
			if (num6 != -1)
			{
				// Left seam: the first num columns of this tile meet the last num columns of the
				// left neighbour, with the same midpoint ramp applied across columns.
				array = terrains[i].terrain.terrainData.GetHeights(0, 0, (int)num, (int)terrains[i].heightmap_resolution);
				array2 = terrains[num6].terrain.terrainData.GetHeights((int)(terrains[i].heightmap_resolution - num), 0, (int)num, (int)terrains[i].heightmap_resolution);
				for (int k = 0; k < terrains[i].heightmap_resolution; ++k)
				{
					num17 = array[k, (int)(num - 1)];
					num13 = array2[k, 0];
					num7 = 0;
					while (num7 < num - 1)
					{
						if (num7 == 0)
						{
							num9 = (num17 + num13) / 2;
							num14 = (num17 - num9) / (num - 1);
							num15 = (num13 - num9) / (num - 1);
							array[k, (int)num7] = num9;
							array2[k, (int)(num - num7 - 1)] = num9;
						}
						else
						{
							array[k, (int)num7] = num9 + num14 * num7;
							array2[k, (int)(num - num7 - 1)] = num9 + num15 * num7;
						}
						num7 += 1;
					}
				}
				terrains[i].terrain.terrainData.SetHeights(0, 0, array);
				terrains[num6].terrain.terrainData.SetHeights((int)(terrains[i].heightmap_resolution - num), 0, array2);
			}
			// Marks the tile as modified by raising its colour tint once; the 1.5 threshold stops
			// the tint from being added twice.
			if (!(terrains[i].color_terrain[0] >= 1.5f))
			{
				terrains[i].color_terrain = terrains[i].color_terrain + new Color(0.5f, 0.5f, (float)1, 0.5f);
			}
		}
		return true;
	}
	
	public virtual   void stitch_splatmap()
	{
		if (terrains.Count < 2)
		{
			return;
		}
		float[,,] array = null;
		int num = default(int);
		int num2 = default(int);
		for (int i = 0; i < terrains[0].tiles.x; ++i)
		{
			for (int j = 0; j < terrains[0].tiles.y; ++j)
			{
				// Tiles are expected in column-major order, tiles.y entries per column, so num - 1
				// is the tile below and num - tiles.y the tile to the left.
				num = (int)(j + i * terrains[0].tiles.y);
				if (j != 0)
				{
					num2 = terrains[num - 1].terrain.terrainData.alphamapResolution;
					// Tiles with different alphamap resolutions are skipped, and continue also
					// skips the second edge copy for that tile.
					if (terrains[num].terrain.terrainData.alphamapResolution != num2)
					{
						continue;
					}
					// Copies the neighbour's first alphamap row onto this tile's last row, so the
					// shared edge uses identical splat weights.
					array = terrains[num - 1].terrain.terrainData.GetAlphamaps(0, 0, num2, 1);
					terrains[num].terrain.terrainData.SetAlphamaps(0, num2 - 1, array);
				}
				if (i != 0)
				{
					num2 = terrains[(int)(j + (i - 1) * terrains[0].tiles.y)].terrain.terrainData.alphamapResolution;
					if (terrains[num].terrain.terrainData.alphamapResolution != num2)
					{
						continue;
					}
					// Copies the left neighbour's last column onto this tile's first column.
					array = terrains[(int)(j + (i - 1) * terrains[0].tiles.y)].terrain.terrainData.GetAlphamaps(num2 - 1, 0, 1, num2);
					terrains[num].terrain.terrainData.SetAlphamaps(0, 0, array);
				}
			}
		}
	}
	
	public virtual   void smooth_terrain(terrain_class preterrain1, float strength)
	{
		if (!preterrain1.terrain)
		{
			return;
		}
		int heightmapResolution = preterrain1.terrain.terrainData.heightmapResolution;
		float num = default(float);
		float num2 = default(float);
		float num3 = default(float);
		float num4 = default(float);
		float num5 = default(float);
		float num6 = 1f;
		float num7 = 1f;
		heights = preterrain1.terrain.terrainData.GetHeights(0, 0, heightmapResolution, heightmapResolution);
		// heights is [row, column]; calc_terrain_angle takes the column as x and the row as y, in world units.
		float unit = preterrain1.terrain.terrainData.size.x / (heightmapResolution - 1);
		// Each pass blurs along one axis and then the other, in place, so later samples see values
		// already smoothed in the same pass.
		for (int i = 0; i < smooth_tool_repeat; i += 1)
		{
			int num8 = 0;
			while (num8 < heightmapResolution)
			{
				// The first and last samples on each line are never moved, because they have only
				// one neighbour, which keeps the tile edges fixed for stitching.
				int j = 1;
				while (j < heightmapResolution - 1)
				{
					num3 = heights[j - 1, num8];
					num = heights[j, num8];
					num4 = heights[j + 1, num8];
					// This is the deviation from the average of the two neighbours; strength 1
					// with both curve factors at 1 removes it completely, and strength 0 leaves
					// the height unchanged.
					num2 = num - (num3 + num4) / 2;
					if (smooth_tool_advanced)
					{
						num6 = smooth_tool_height_curve.curve.Evaluate(num);
						// In advanced mode the reduction is scaled by curves over the height and
						// over the slope angle normalised by 90 degrees.
						num7 = smooth_tool_angle_curve.curve.Evaluate(calc_terrain_angle(preterrain1, num8 * unit, j * unit, settings.smooth_angle) / 90);
					}
					num2 *= 1 - strength * num6 * num7;
					num5 = num2 + (num3 + num4) / 2;
					heights[j, num8] = num5;
					j += 1;
				}
				num8 += 1;
			}
			num8 = 1;
			while (num8 < heightmapResolution - 1)
			{
				int k = 0;
				while (k < heightmapResolution)
				{
					num3 = heights[k, num8 - 1];
					num = heights[k, num8];
					num4 = heights[k, num8 + 1];
					num2 = num - (num3 + num4) / 2;
					if (smooth_tool_advanced)
					{
						num6 = smooth_tool_height_curve.curve.Evaluate(num);
						num7 = smooth_tool_angle_curve.curve.Evaluate(calc_terrain_angle(preterrain1, num8 * unit, k * unit, settings.smooth_angle) / 90);
					}
					num2 *= 1 - strength * num6 * num7;
					num5 = num2 + (num3 + num4) / 2;
					heights[k, num8] = num5;
					k += 1;
				}
				num8 += 1;
			}
		}
		preterrain1.terrain.terrainData.SetHeights(0, 0, heights);
		// Applies the same one-time modified tint as stitching.
		if (!(preterrain1.color_terrain[0] >= 1.5f))
		{
			preterrain1.color_terrain = preterrain1.color_terrain + new Color(0.5f, 0.5f, (float)1, 0.5f);
		}
	}
	
	public virtual   void smooth_all_terrain(float strength)
	{
		for (int i = 0; i < terrains.Count; ++i)
		{
			smooth_terrain(terrains[i], strength);
		}
	}
	
	public virtual   void set_smooth_tool_terrain_popup()
	{
		// With more than one terrain an extra "All" entry is appended and selected by default; its
		// index equals terrains.Count.
		if (terrains.Count > 1)
		{
			smooth_tool_terrain = new string[checked(terrains.Count + 1)];
			smooth_tool_terrain[terrains.Count] = "All";
			smooth_tool_terrain_select = terrains.Count;
		}
		else
		{
			smooth_tool_terrain = new string[1];
			smooth_tool_terrain_select = 0;
		}
		for (int i = 0; i < terrains.Count; ++i)
		{
			if (terrains[i] != null) smooth_tool_terrain[i] = terrains[i].name;
		}
	}
	
	public virtual   void convert_software_version()
	{
		// Runs once per project: after recomputing the colour-range values the version is raised
		// to 1.04 so later loads skip this.
		if (!(converted_version >= 1.04f))
		{
			int num = default(int);
			for (int i = 0; i < prelayers.Count; ++i)
			{
				for (int j = 0; j < prelayers[i].layer.Count; ++j)
				{
					for (int k = 0; k < prelayers[i].layer[j].color_output.precolor_range.Count; ++k)
					{
						convert_precolor_range(prelayers[i].layer[j].color_output.precolor_range[k]);
					}
				}
			}
			num = 0;
			while (num < filter.Count)
			{
				convert_precolor_range(filter[num].preimage.precolor_range);
				num += 1;
			}
			num = 0;
			while (num < subfilter.Count)
			{
				convert_precolor_range(subfilter[num].preimage.precolor_range);
				num += 1;
			}
			converted_version = (float)1.04;
		}
	}
	
	public virtual   void convert_precolor_range(precolor_range_class precolor_range)
	{
		precolor_range.color_range_value.calc_value();
	}
	
	public virtual   void filter_texture()
	{
		// Image 0 is the source and image 1 the output; the output is created or resized to match
		// the source before it is written.
		if (!texture_tool.preimage.image[0])
		{
			return;
		}
		int width = ((Texture)texture_tool.preimage.image[0]).width;
		int height = ((Texture)texture_tool.preimage.image[0]).height;
		if (texture_tool.preimage.image.Count == 1)
		{
			texture_tool.preimage.image.Add(new Texture2D(1, 1));
		}
		if (!texture_tool.preimage.image[1])
		{
			texture_tool.preimage.image[1] = new Texture2D(1, 1);
		}
		int width2 = ((Texture)texture_tool.preimage.image[1]).width;
		int height2 = ((Texture)texture_tool.preimage.image[1]).height;
		if (width2 != width || height2 != height)
		{
			texture_tool.preimage.image[1].Resize(width, height);
		}
		int count = texture_tool.precolor_range.color_range.Count;
		bool flag = false;
		Color b = default(Color);
		Color color = default(Color);
		for (int i = 0; i < height; ++i)
		{
			for (int j = 0; j < width; ++j)
			{
				flag = false;
				color = texture_tool.preimage.image[0].GetPixel(j, i);
				for (int k = 0; k < count; ++k)
				{
					if (!texture_tool.precolor_range.color_range_value.active[k])
					{
						continue;
					}
					// A one_color range tests against color_start alone; otherwise it tests from
					// color_start to color_end.
					if (texture_tool.precolor_range.color_range[k].one_color)
					{
						b = texture_tool.precolor_range.color_range[k].color_start;
					}
					else
					{
						b = texture_tool.precolor_range.color_range[k].color_end;
					}
					// A pixel is kept if any active range matches, or if any inverted range fails
					// to match; all other pixels are written as black.
					if (color_in_range(color, texture_tool.precolor_range.color_range[k].color_start, b))
					{
						if (!texture_tool.precolor_range.color_range[k].invert)
						{
							flag = true;
						}
					}
					else if (texture_tool.precolor_range.color_range[k].invert)
					{
						flag = true;
					}
				}
				if (!flag)
				{
					color = new Color((float)0, (float)0, (float)0);
				}
				texture_tool.preimage.image[1].SetPixel(j, i, color);
			}
		}
		texture_tool.preimage.image[1].Apply();
	}
	
	public virtual   AnimationCurve set_curve_linear(AnimationCurve curve)
	{
		AnimationCurve animationCurve = new AnimationCurve();
		// Rebuilds the curve with tangents set to the slope of the adjacent segments, so each
		// segment is a straight line; the end keys get a flat outer tangent.
		for (int i = 0; i < ((System.Array)curve.keys).Length; ++i)
		{
			float num = 0;
			float num2 = 0;
			bool flag = false;
			bool flag2 = false;
			Vector2 vector = default(Vector2);
			Vector2 vector2 = default(Vector2);
			Vector2 vector3 = default(Vector2);
			Keyframe keyframe = curve[i];
			if (i == 0)
			{
				num = 0;
				flag = true;
			}
			if (i == ((System.Array)curve.keys).Length - 1)
			{
				num2 = 0;
				flag2 = true;
			}
			if (!flag)
			{
				vector.x = curve.keys[i - 1].time;
				vector.y = curve.keys[i - 1].value;
				vector2.x = curve.keys[i].time;
				vector2.y = curve.keys[i].value;
				vector3 = vector2 - vector;
				// Keys sharing the same time would divide by zero here.
				num = vector3.y / vector3.x;
			}
			if (!flag2)
			{
				vector.x = curve.keys[i].time;
				vector.y = curve.keys[i].value;
				vector2.x = curve.keys[i + 1].time;
				vector2.y = curve.keys[i + 1].value;
				vector3 = vector2 - vector;
				num2 = vector3.y / vector3.x;
			}
			keyframe.inTangent = num;
			keyframe.outTangent = num2;
			animationCurve.AddKey(keyframe);
		}
		return animationCurve;
	}
	
	public virtual   float perlin_noise(float x, float y, float offset_x, float offset_y, float frequency, float octaves, float detail_strength)
	{
		frequency *= current_layer.zoom;
		offset_x += current_layer.offset.x;
		offset_y += current_layer.offset.y;
		// The +50 offset moves sampling away from the noise origin; dividing by frequency makes
		// larger frequency values give broader features.
		float num = Mathf.PerlinNoise((x + frequency * (offset_x + 50)) / frequency, (y + frequency * (offset_y + 50)) / frequency);
		float num2 = 2;
		// Each extra octave adds centred noise at a finer scale with a weight of 1/num2, e.g.
		// detail_strength 2 gives weights 1/2, 1/4 and so on; a fractional octave count rounds up
		// to the next whole octave.
		for (float num3 = 1; num3 < octaves; num3 += 1)
		{
			num += (Mathf.PerlinNoise((x + frequency * (offset_x + 50)) / (frequency / num2), (y + frequency * (offset_y + 50)) / (frequency / num2)) - 0.5f) / num2;
			num2 *= detail_strength;
		}
		return num;
	}
}
