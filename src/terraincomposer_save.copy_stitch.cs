/*
 * Copies the tool's configuration objects and edits the terrains they drive. Most copy_ methods
 * put the value on a save_template component of a temporary GameObject, call Instantiate on that
 * GameObject, read the field back from the clone and destroy both objects, so the returned value
 * is whatever Instantiate produced for that field. Copied filters, subfilters and prelayers are
 * appended to the shared filter, subfilter and prelayers lists, and the index lists that refer to
 * them are rewritten to the new positions. The terrain methods stitch heightmap and splatmap seams
 * between tiles in the terrains list, smooth heights and raise color_terrain on changed tiles. The
 * remaining helpers filter a texture by colour ranges, rebuild a curve with linear tangents and
 * sum Perlin noise octaves.
 */
using System;
using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour
{
	/// <summary>
	/// Copies into prelayers[prelayer_number].layer[layer_number] the filters, subfilters and
	/// nested prelayers that the source layer in script3 refers to. The target layer must already
	/// have index lists at least as long as the source ones, since entries are overwritten by
	/// position rather than added. Each entry ends up pointing at a copy appended to this object's
	/// filter, subfilter or prelayers list.
	/// </summary>
	public virtual   void load_loop_layer(int prelayer_number, int layer_number, int prelayer_number_load, int layer_number_load, save_template script3)
	{
		int i = 0;
		while (i < script3.prelayers[prelayer_number_load].layer[layer_number_load].prefilter.filter_index.Count)
		{
			// copy_filter is called with false because the copied subfilter_index still holds
			// positions in script3.subfilters; the inner loop reads those positions from script3
			// and overwrites each with the new slot in this.subfilter. Example: if subfilter holds
			// 10 entries before a copy is added, that index becomes 10.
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
		// Tree outputs go through the same steps: tree k of the target layer gets its filter
		// indices pointed at fresh copies, with their subfilters read from script3.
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
			// Object outputs without prelayer_created have no prelayer to copy and keep their
			// prelayer_index unchanged.
			if (!script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object[m].prelayer_created)
			{
				continue;
			}
			// Object outputs that own a prelayer get a copy of it, and each of its layers is then
			// loaded recursively into that copy, so nested prelayers are copied too.
			prelayers.Add(copy_prelayer(script3.prelayers[script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object[m].prelayer_index], false));
			prelayers[prelayer_number].layer[layer_number].object_output.@object[m].prelayer_index = prelayers.Count - 1;
			// The recursion uses the same layer index n on both sides, so the copied prelayer must
			// list its layers in the source order; its own object outputs then trigger further
			// copies.
			for (int n = 0; n < script3.prelayers[script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object[m].prelayer_index].layer.Count; ++n)
			{
				load_loop_layer(prelayers[prelayer_number].layer[layer_number].object_output.@object[m].prelayer_index, n, script3.prelayers[prelayer_number_load].layer[layer_number_load].object_output.@object[m].prelayer_index, n, script3);
			}
		}
	}
	
	/// <summary>
	/// Copies description description_number of prelayer1 into slot target_description_number of
	/// target_prelayer, appending "#" to the text, so "Base" becomes "Base#". Every layer listed in
	/// that description is also copied into a new layer of the target.
	/// </summary>
	public virtual   void copy_description(prelayer_class prelayer1, int description_number, prelayer_class target_prelayer, int target_description_number)
	{
		target_prelayer.predescription.description[target_description_number].text = prelayer1.predescription.description[description_number].text + "#";
		target_prelayer.predescription.description[target_description_number].edit = prelayer1.predescription.description[description_number].edit;
		target_prelayer.predescription.description[target_description_number].layers_active = prelayer1.predescription.description[description_number].layers_active;
		int layer_position = get_layer_position(0, target_description_number, target_prelayer);
		int count = prelayer1.predescription.description[description_number].layer_index.Count;
		// Source layers are taken last to first (with count 3, count - 1 - i gives 2, 1, 0), and
		// each new layer is added and then overwritten at the same layer_position computed once
		// before the loop. count_layers runs only after all layers are in place.
		for (int i = 0; i < count; ++i)
		{
			add_layer(target_prelayer, layer_position, layer_output_enum.color, target_description_number, 0, false, false, false);
			target_prelayer.layer[layer_position] = copy_layer(prelayer1.layer[prelayer1.predescription.description[description_number].layer_index[count - 1 - i]], true, true);
		}
		count_layers();
	}
	
	/// <summary>
	/// Builds a new prefilter whose filter_index points at copies of the referenced filters
	/// appended to filter, with their subfilters copied as well because copy_filter gets true.
	/// set_filter_text is called only after all indices are added.
	/// </summary>
	public virtual   prefilter_class copy_prefilter(prefilter_class prefilter)
	{
		prefilter_class copy = new prefilter_class();
		for (int i = 0; i < prefilter.filter_index.Count; ++i)
		{
			filter.Add(copy_filter(filter[prefilter.filter_index[i]], true));
			copy.filter_index.Add(filter.Count - 1);
		}
		copy.set_filter_text();
		return copy;
	}
	
	/// <summary>
	/// Returns a copy of filter made through a temporary save_template, with its selection state
	/// reset. When copy_subfilter is true, the subfilter indices are resolved against this object's
	/// subfilter list and replaced by copies. Callers whose indices point into another list, such
	/// as load_loop_layer, pass false and rewrite the indices themselves.
	/// </summary>
	public virtual   filter_class copy_filter(filter_class filter, bool copy_subfilter)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.filter = filter;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		// DestroyImmediate removes the temporary object at once rather than at the end of the
		// frame, and the clone goes the same way once its field has been read, so neither stays in
		// the scene.
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		filter = save_template.filter;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		if (copy_subfilter)
		{
			int num = 0;
			while (num < filter.presubfilter.subfilter_index.Count)
			{
				// The bool parameter named copy_subfilter hides the method of the same name, so
				// the call goes through this. to reach the method.
				subfilter.Add(this.copy_subfilter(subfilter[filter.presubfilter.subfilter_index[num]]));
				filter.presubfilter.subfilter_index[num] = subfilter.Count - 1;
				num += 1;
			}
		}
		// Every colour range, and the filter itself, get swap_text "S" with swap_select and
		// copy_select cleared, so a copy never starts out selected for a swap or copy. The curve
		// labels are reset to "Curve", and color_filter gets the same Color(2, 2, 2, 1) that
		// copy_subfilter and copy_object use.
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
		filter.color_filter = new Color(2, 2, 2, 1);
		return filter;
	}
	
	/// <summary>
	/// Copies one subfilter with the same temporary clone as copy_filter, followed by the same
	/// reset of swap text, selection flags and colour ranges; it copies nothing through index
	/// lists.
	/// </summary>
	public virtual   subfilter_class copy_subfilter(subfilter_class subfilter)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.subfilter = subfilter;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		subfilter = save_template.subfilter;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		subfilter.swap_text = "S";
		subfilter.swap_select = false;
		subfilter.copy_select = false;
		for (int i = 0; i < subfilter.preimage.precolor_range.color_range.Count; ++i)
		{
			subfilter.preimage.precolor_range.color_range[i].swap_text = "S";
			subfilter.preimage.precolor_range.color_range[i].swap_select = false;
			subfilter.preimage.precolor_range.color_range[i].copy_select = false;
		}
		subfilter.color_subfilter = new Color(2, 2, 2, 1);
		return subfilter;
	}
	
	/// <summary>
	/// Clones a terrain_class through the temporary save_template and returns it with no further
	/// changes; copy_terrain2, copy_animation_curve and copy_precolor_range follow the same steps
	/// for their types.
	/// </summary>
	public virtual   terrain_class copy_terrain(terrain_class preterrain1)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.preterrain = preterrain1;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		preterrain1 = save_template.preterrain;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		return preterrain1;
	}
	
	public virtual   Terrain copy_terrain2(Terrain terrain1)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.terrain = terrain1;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		terrain1 = save_template.terrain;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		return terrain1;
	}
	
	public virtual   animation_curve_class copy_animation_curve(animation_curve_class animation_curve)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.animation_curve = animation_curve;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		animation_curve = save_template.animation_curve;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		return animation_curve;
	}
	
	/// <summary>
	/// Clones one colour range and clears its swap and copy selection, as copy_filter does for each
	/// range inside a filter.
	/// </summary>
	public virtual   color_range_class copy_color_range(color_range_class color_range)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.color_range = color_range;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		color_range = save_template.color_range;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		color_range.swap_text = "S";
		color_range.swap_select = false;
		color_range.copy_select = false;
		return color_range;
	}
	
	public virtual   precolor_range_class copy_precolor_range(precolor_range_class precolor_range)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.precolor_range = precolor_range;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		precolor_range = save_template.precolor_range;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		return precolor_range;
	}
	
	/// <summary>
	/// Clones a tree and gives each of its prefilter's filters a fresh copy appended to filter,
	/// subfilters included, so the copied tree's indices point only at new slots. placed is reset
	/// to 0 along with the selection flags.
	/// </summary>
	public virtual   tree_class copy_tree(tree_class tree)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.tree = tree;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		tree = save_template.tree;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		for (int i = 0; i < tree.prefilter.filter_index.Count; ++i)
		{
			filter.Add(copy_filter(filter[tree.prefilter.filter_index[i]], true));
			tree.prefilter.filter_index[i] = filter.Count - 1;
		}
		tree.placed = 0;
		tree.swap_select = false;
		tree.copy_select = false;
		tree.swap_text = "S";
		return tree;
	}
	
	/// <summary>
	/// Clones an object output entry and resets its colour to Color(2, 2, 2, 1), its swap and copy
	/// selection and placed to 0. It copies no prelayer; load_loop_layer does that for object
	/// outputs that own one.
	/// </summary>
	public virtual   object_class copy_object(object_class object1)
	{
		GameObject newGo = new GameObject();
		save_template save_template = (save_template)newGo.AddComponent(typeof(save_template));
		save_template.@object = object1;
		GameObject resultingObject = (GameObject)Instantiate(newGo);
		UnityEngine.Object.DestroyImmediate(newGo);
		save_template = (save_template)resultingObject.GetComponent(typeof(save_template));
		object1 = save_template.@object;
		UnityEngine.Object.DestroyImmediate(resultingObject);
		object1.color_object = new Color(2, 2, 2, 1);
		object1.swap_text = "S";
		object1.swap_select = false;
		object1.copy_select = false;
		object1.placed = 0;
		return object1;
	}
	
	/// <summary>
	/// Returns -2 as soon as a tile's Terrain or terrainData is missing or destroyed, -1 as soon as
	/// a tile's heightmapResolution differs from the first tile's, and 1 otherwise, including for
	/// an empty list. Tiles are checked in order, so the first failing tile decides: a mismatch on
	/// tile 1 returns -1 even if tile 2 has no Terrain.
	/// </summary>
	public virtual   int check_terrains_same_resolution()
	{
		int num = 0;
		while (num < terrains.Count)
		{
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
	
	/// <summary>
	/// Blends the heightmap seams between neighbouring tiles over a band of border_influence,
	/// turned into rows and columns by dividing by heightmap_conversion. It returns false without
	/// changing anything when the band is under 1.5 samples along x. Example: heightmap_conversion
	/// (2, 2) and border_influence 6 give 3 rows and 3 columns, while 2.9 fails the 3.0 threshold.
	/// </summary>
	public virtual   bool stitch_terrains(float border_influence)
	{
		float blend_columns = Mathf.Round(border_influence / terrains[0].heightmap_conversion.x);
		float blend_rows = Mathf.Round(border_influence / terrains[0].heightmap_conversion.y);
		if (!(border_influence >= terrains[0].heightmap_conversion.x * 1.5f))
		{
			return false;
		}
		int t = default(int);
		int top_neighbor = default(int);
		int left_neighbor = default(int);
		float column = default(float);
		float row = default(float);
		float[,] strip = null;
		float[,] neighbor_strip = null;
		float seam_height = default(float);
		float neighbor_anchor = default(float);
		float own_step = default(float);
		float neighbor_step = default(float);
		float own_anchor = default(float);
		// Each tile stitches only its top and left seams; its bottom and right seams are blended
		// when the tile below or to the right finds it as a neighbour. Heights are written back
		// after each seam, so later tiles read already blended values.
		for (int i = 0; i < terrains.Count; ++i)
		{
			top_neighbor = -1;
			left_neighbor = -1;
			t = 0;
			while (t < terrains.Count)
			{
				if (t != i)
				{
					// The probe points lie one sample beyond the middle of the top edge and of the
					// left edge. The first other tile whose rect contains a probe is taken, so
					// only one neighbour per side is used.
					if (terrains[t].rect.Contains(new Vector2(terrains[i].rect.center.x, terrains[i].rect.yMax + terrains[i].heightmap_conversion.y)) && top_neighbor == -1)
					{
						top_neighbor = t;
					}
					if (terrains[t].rect.Contains(new Vector2(terrains[i].rect.xMin - terrains[i].heightmap_conversion.x, terrains[i].rect.center.y)) && left_neighbor == -1)
					{
						left_neighbor = t;
					}
				}
				t += 1;
			}
			if (top_neighbor != -1)
			{
				// Reads the top blend_rows rows of this tile and the bottom blend_rows rows of the
				// upper neighbour; both tiles must have the same heightmap resolution, which
				// check_terrains_same_resolution reports.
				strip = terrains[i].terrain.terrainData.GetHeights(0, (int)(terrains[i].heightmap_resolution - blend_rows), (int)terrains[i].heightmap_resolution, (int)blend_rows);
				neighbor_strip = terrains[top_neighbor].terrain.terrainData.GetHeights(0, 0, (int)terrains[i].heightmap_resolution, (int)blend_rows);
				for (int j = 0; j < terrains[i].heightmap_resolution; ++j)
				{
					own_anchor = strip[0, j];
					neighbor_anchor = neighbor_strip[(int)(blend_rows - 1), j];
					row = 0;
					// Rows are rewritten from the seam inward. With the anchors 0.2 and 0.6 above,
					// this tile's strip rows 3, 2 and 1 get 0.4, 0.333 and 0.267 while row 0 keeps
					// 0.2, and the neighbour's rows 0, 1 and 2 get 0.4, 0.467 and 0.533 below its
					// untouched 0.6.
					while (row < blend_rows - 1)
					{
						if (row == 0)
						{
							// Worked example with blend_rows = 4: anchors 0.2 and 0.6 give a seam of 0.4
							// and steps of -0.0667 and +0.0667 per row, so the anchor row itself
							// is never rewritten.
							seam_height = (own_anchor + neighbor_anchor) / 2;
							own_step = (own_anchor - seam_height) / (blend_rows - 1);
							neighbor_step = (neighbor_anchor - seam_height) / (blend_rows - 1);
							strip[(int)(blend_rows - row - 1), j] = seam_height;
							neighbor_strip[(int)row, j] = seam_height;
						}
						else
						{
							strip[(int)(blend_rows - row - 1), j] = seam_height + own_step * row;
							neighbor_strip[(int)row, j] = seam_height + neighbor_step * row;
						}
						row += 1;
					}
				}
				// Each strip is written back at the origin it was read from: this tile's near its
				// last row, the neighbour's at row 0.
				terrains[i].terrain.terrainData.SetHeights(0, (int)(terrains[i].heightmap_resolution - blend_rows), strip);
				terrains[top_neighbor].terrain.terrainData.SetHeights(0, 0, neighbor_strip);
			}
			if (left_neighbor != -1)
			{
				// Left seam: the first blend_columns columns of this tile meet the last blend_columns
				// columns of the left neighbour, with the same midpoint ramp applied across columns.
				strip = terrains[i].terrain.terrainData.GetHeights(0, 0, (int)blend_columns, (int)terrains[i].heightmap_resolution);
				neighbor_strip = terrains[left_neighbor].terrain.terrainData.GetHeights((int)(terrains[i].heightmap_resolution - blend_columns), 0, (int)blend_columns, (int)terrains[i].heightmap_resolution);
				for (int k = 0; k < terrains[i].heightmap_resolution; ++k)
				{
					// Here the anchors are the innermost columns, column blend_columns - 1 of this
					// tile and column 0 of the neighbour strip. Column 0 of this tile and the last
					// strip column of the neighbour form the shared edge, and both get the
					// midpoint.
					own_anchor = strip[k, (int)(blend_columns - 1)];
					neighbor_anchor = neighbor_strip[k, 0];
					column = 0;
					while (column < blend_columns - 1)
					{
						if (column == 0)
						{
							seam_height = (own_anchor + neighbor_anchor) / 2;
							own_step = (own_anchor - seam_height) / (blend_columns - 1);
							neighbor_step = (neighbor_anchor - seam_height) / (blend_columns - 1);
							strip[k, (int)column] = seam_height;
							neighbor_strip[k, (int)(blend_columns - column - 1)] = seam_height;
						}
						else
						{
							strip[k, (int)column] = seam_height + own_step * column;
							neighbor_strip[k, (int)(blend_columns - column - 1)] = seam_height + neighbor_step * column;
						}
						column += 1;
					}
				}
				terrains[i].terrain.terrainData.SetHeights(0, 0, strip);
				terrains[left_neighbor].terrain.terrainData.SetHeights((int)(terrains[i].heightmap_resolution - blend_columns), 0, neighbor_strip);
			}
			// The colour is raised only while its red channel is below 1.5, so red 1 becomes 1.5
			// and later calls leave it unchanged; smooth_terrain applies the same rule.
			if (!(terrains[i].color_terrain[0] >= 1.5f))
			{
				terrains[i].color_terrain = terrains[i].color_terrain + new Color(0.5f, 0.5f, 1, 0.5f);
			}
		}
		return true;
	}
	
	/// <summary>
	/// Copies one edge row and one edge column of alphamap weights into each tile from the tiles
	/// before it in the grid, skipping a copy when the two alphamap resolutions differ. Fewer than
	/// two terrains leave everything unchanged. The grid size comes from terrains[0].tiles, so
	/// terrains needs at least tiles.x times tiles.y entries.
	/// </summary>
	public virtual   void stitch_splatmap()
	{
		if (terrains.Count < 2)
		{
			return;
		}
		float[,,] edge = null;
		int tile = default(int);
		int alphamap_resolution = default(int);
		for (int i = 0; i < terrains[0].tiles.x; ++i)
		{
			for (int j = 0; j < terrains[0].tiles.y; ++j)
			{
				// Tiles are expected in column-major order, tiles.y entries per column, so tile - 1
				// is the tile below and tile - tiles.y the tile to the left.
				tile = (int)(j + i * terrains[0].tiles.y);
				if (j != 0)
				{
					// Row 0 of tile - 1 is read as a block one row high and alphamap_resolution
					// wide and written as the last row of this tile. A resolution mismatch
					// continues the j loop, so that tile also skips the column copy below.
					alphamap_resolution = terrains[tile - 1].terrain.terrainData.alphamapResolution;
					if (terrains[tile].terrain.terrainData.alphamapResolution != alphamap_resolution)
					{
						continue;
					}
					edge = terrains[tile - 1].terrain.terrainData.GetAlphamaps(0, 0, alphamap_resolution, 1);
					terrains[tile].terrain.terrainData.SetAlphamaps(0, alphamap_resolution - 1, edge);
				}
				if (i != 0)
				{
					// Column alphamap_resolution - 1 of the tile one column back, index j + (i -
					// 1) * tiles.y, is written as column 0 of this tile.
					alphamap_resolution = terrains[(int)(j + (i - 1) * terrains[0].tiles.y)].terrain.terrainData.alphamapResolution;
					if (terrains[tile].terrain.terrainData.alphamapResolution != alphamap_resolution)
					{
						continue;
					}
					edge = terrains[(int)(j + (i - 1) * terrains[0].tiles.y)].terrain.terrainData.GetAlphamaps(alphamap_resolution - 1, 0, 1, alphamap_resolution);
					terrains[tile].terrain.terrainData.SetAlphamaps(0, 0, edge);
				}
			}
		}
	}
	
	/// <summary>
	/// Smooths one terrain's heightmap in place. Each pass pulls every inner sample toward the mean
	/// of the samples above and below it, then toward the mean of those left and right. The passes
	/// repeat smooth_tool_repeat times before one SetHeights writes the whole grid back. Returns
	/// without work when the tile's Terrain is missing.
	/// </summary>
	public virtual   void smooth_terrain(terrain_class preterrain1, float strength)
	{
		if (!preterrain1.terrain)
		{
			return;
		}
		int heightmapResolution = preterrain1.terrain.terrainData.heightmapResolution;
		float middle = default(float);
		float deviation = default(float);
		float before = default(float);
		float after = default(float);
		float height_factor = 1f;
		float angle_factor = 1f;
		// heights is a field, so after the call it still holds this terrain's smoothed grid.
		heights = preterrain1.terrain.terrainData.GetHeights(0, 0, heightmapResolution, heightmapResolution);
		// heights is [row, column]; calc_terrain_angle takes the column as x and the row as y, in world units.
		float unit = preterrain1.terrain.terrainData.size.x / (heightmapResolution - 1);
		for (int i = 0; i < smooth_tool_repeat; i += 1)
		{
			int column = 0;
			while (column < heightmapResolution)
			{
				int j = 1;
				while (j < heightmapResolution - 1)
				{
					// Example with before 0.2, middle 0.5, after 0.4, strength 0.5 and both
					// factors 1: the mean is 0.3, the deviation 0.2 shrinks to 0.1, and the sample
					// becomes 0.4. Strength 1 sets it to the mean and 0 leaves it. The next row
					// reads the updated value as before, so one pass spreads changes along the
					// column.
					before = heights[j - 1, column];
					middle = heights[j, column];
					after = heights[j + 1, column];
					deviation = middle - (before + after) / 2;
					// Without smooth_tool_advanced both factors stay at 1. With it, the height
					// curve weights by the sample height and the angle curve by calc_terrain_angle
					// divided by 90, so 45 gives 0.5. A factor of 0 leaves the sample unchanged.
					if (smooth_tool_advanced)
					{
						height_factor = smooth_tool_height_curve.curve.Evaluate(middle);
						angle_factor = smooth_tool_angle_curve.curve.Evaluate(calc_terrain_angle(preterrain1, column * unit, j * unit, settings.smooth_angle) / 90);
					}
					deviation *= 1 - strength * height_factor * angle_factor;
					heights[j, column] = deviation + (before + after) / 2;
					j += 1;
				}
				column += 1;
			}
			// The second pass runs from column 1 to the column before the last, so edge columns
			// change only in the first pass, edge rows only in the second, and the four corners in
			// neither.
			column = 1;
			while (column < heightmapResolution - 1)
			{
				int k = 0;
				while (k < heightmapResolution)
				{
					before = heights[k, column - 1];
					middle = heights[k, column];
					after = heights[k, column + 1];
					deviation = middle - (before + after) / 2;
					if (smooth_tool_advanced)
					{
						height_factor = smooth_tool_height_curve.curve.Evaluate(middle);
						angle_factor = smooth_tool_angle_curve.curve.Evaluate(calc_terrain_angle(preterrain1, column * unit, k * unit, settings.smooth_angle) / 90);
					}
					deviation *= 1 - strength * height_factor * angle_factor;
					heights[k, column] = deviation + (before + after) / 2;
					k += 1;
				}
				column += 1;
			}
		}
		preterrain1.terrain.terrainData.SetHeights(0, 0, heights);
		if (!(preterrain1.color_terrain[0] >= 1.5f))
		{
			preterrain1.color_terrain = preterrain1.color_terrain + new Color(0.5f, 0.5f, 1, 0.5f);
		}
	}
	
	public virtual   void smooth_all_terrain(float strength)
	{
		for (int i = 0; i < terrains.Count; ++i)
		{
			smooth_terrain(terrains[i], strength);
		}
	}
	
	/// <summary>
	/// Fills the terrain names for the smooth tool popup. With more than one terrain an extra "All"
	/// entry follows the names and is selected, so 3 terrains give 4 entries with index 3 selected.
	/// Otherwise the array has one slot and index 0 is selected. Null terrains, and an empty list,
	/// leave their slots null.
	/// </summary>
	public virtual   void set_smooth_tool_terrain_popup()
	{
		if (terrains.Count > 1)
		{
			smooth_tool_terrain = new string[terrains.Count + 1];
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
	
	/// <summary>
	/// While converted_version is below 1.04 it recalculates, via calc_value, the colour range
	/// values of every layer colour output, filter and subfilter. It then records 1.04, so later
	/// calls do nothing unless converted_version is lowered.
	/// </summary>
	public virtual   void convert_software_version()
	{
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
			converted_version = 1.04f;
		}
	}
	
	public virtual   void convert_precolor_range(precolor_range_class precolor_range)
	{
		precolor_range.color_range_value.calc_value();
	}
	
	/// <summary>
	/// Writes a filtered copy of image[0] into image[1], adding or creating a 1 by 1 texture when
	/// the second image is absent and resizing it to match. Returns at once when image[0] is
	/// missing. A pixel keeps its colour when at least one active range keeps it and turns black
	/// otherwise, so with no active range every pixel turns black. Apply runs once after all pixels
	/// are set.
	/// </summary>
	public virtual   void filter_texture()
	{
		if (!texture_tool.preimage.image[0])
		{
			return;
		}
		int width = texture_tool.preimage.image[0].width;
		int height = texture_tool.preimage.image[0].height;
		if (texture_tool.preimage.image.Count == 1)
		{
			texture_tool.preimage.image.Add(new Texture2D(1, 1));
		}
		if (!texture_tool.preimage.image[1])
		{
			texture_tool.preimage.image[1] = new Texture2D(1, 1);
		}
		int width2 = texture_tool.preimage.image[1].width;
		int height2 = texture_tool.preimage.image[1].height;
		if (width2 != width || height2 != height)
		{
			texture_tool.preimage.image[1].Resize(width, height);
		}
		int count = texture_tool.precolor_range.color_range.Count;
		bool keep = false;
		Color color_end = default(Color);
		Color color = default(Color);
		for (int i = 0; i < height; ++i)
		{
			for (int j = 0; j < width; ++j)
			{
				keep = false;
				color = texture_tool.preimage.image[0].GetPixel(j, i);
				for (int k = 0; k < count; ++k)
				{
					if (!texture_tool.precolor_range.color_range_value.active[k])
					{
						continue;
					}
					// A one_color range uses color_start as both ends. A matching pixel is kept by
					// a normal range and a non-matching pixel by an inverted one; later ranges
					// cannot undo a keep.
					if (texture_tool.precolor_range.color_range[k].one_color)
					{
						color_end = texture_tool.precolor_range.color_range[k].color_start;
					}
					else
					{
						color_end = texture_tool.precolor_range.color_range[k].color_end;
					}
					if (color_in_range(color, texture_tool.precolor_range.color_range[k].color_start, color_end))
					{
						if (!texture_tool.precolor_range.color_range[k].invert)
						{
							keep = true;
						}
					}
					else if (texture_tool.precolor_range.color_range[k].invert)
					{
						keep = true;
					}
				}
				if (!keep)
				{
					color = Color.black;
				}
				texture_tool.preimage.image[1].SetPixel(j, i, color);
			}
		}
		texture_tool.preimage.image[1].Apply();
	}
	
	/// <summary>
	/// Returns a new curve with the same keys whose tangents equal the slopes to the neighbouring
	/// keys, so each segment is a straight line. The first key's in tangent and the last key's out
	/// tangent are 0, and a single key gets both 0. Example: keys (0, 0), (1, 1), (3, 0) give the
	/// middle key an in tangent of 1 and an out tangent of -0.5. The input curve is left unchanged,
	/// since curve[i] returns a Keyframe struct by value.
	/// </summary>
	public virtual   AnimationCurve set_curve_linear(AnimationCurve curve)
	{
		AnimationCurve animationCurve = new AnimationCurve();
		for (int i = 0; i < curve.keys.Length; ++i)
		{
			float in_tangent = 0;
			float out_tangent = 0;
			bool first = false;
			bool last = false;
			Vector2 from = default(Vector2);
			Vector2 to = default(Vector2);
			Vector2 delta = default(Vector2);
			Keyframe keyframe = curve[i];
			if (i == 0)
			{
				in_tangent = 0;
				first = true;
			}
			if (i == curve.keys.Length - 1)
			{
				out_tangent = 0;
				last = true;
			}
			if (!first)
			{
				from.x = curve.keys[i - 1].time;
				from.y = curve.keys[i - 1].value;
				to.x = curve.keys[i].time;
				to.y = curve.keys[i].value;
				delta = to - from;
				in_tangent = delta.y / delta.x;
			}
			if (!last)
			{
				from.x = curve.keys[i].time;
				from.y = curve.keys[i].value;
				to.x = curve.keys[i + 1].time;
				to.y = curve.keys[i + 1].value;
				delta = to - from;
				out_tangent = delta.y / delta.x;
			}
			keyframe.inTangent = in_tangent;
			keyframe.outTangent = out_tangent;
			animationCurve.AddKey(keyframe);
		}
		return animationCurve;
	}
	
	/// <summary>
	/// Samples Mathf.PerlinNoise at x / frequency + offset + 50 after scaling frequency by
	/// current_layer.zoom and adding current_layer.offset, so current_layer must be set first.
	/// Example: x 10, frequency 20, zoom 1 and offset 0 give 10 / 20 + 50 = 50.5.
	/// </summary>
	public virtual   float perlin_noise(float x, float y, float offset_x, float offset_y, float frequency, float octaves, float detail_strength)
	{
		frequency *= current_layer.zoom;
		offset_x += current_layer.offset.x;
		offset_y += current_layer.offset.y;
		float noise = Mathf.PerlinNoise((x + frequency * (offset_x + 50)) / frequency, (y + frequency * (offset_y + 50)) / frequency);
		float divisor = 2;
		// Each extra octave adds centred noise at a finer scale with a weight of 1/divisor, e.g.
		// detail_strength 2 gives weights 1/2, 1/4 and so on; a fractional octave count rounds up
		// to the next whole octave.
		for (float octave = 1; octave < octaves; octave += 1)
		{
			// Octave coordinates are the base coordinates multiplied by divisor, so with
			// detail_strength 2 the second octave samples at twice and the third at four times the
			// base scale. The sum is not rescaled and can leave the 0 to 1 range.
			noise += (Mathf.PerlinNoise((x + frequency * (offset_x + 50)) / (frequency / divisor), (y + frequency * (offset_y + 50)) / (frequency / divisor)) - 0.5f) / divisor;
			divisor *= detail_strength;
		}
		return noise;
	}
}
