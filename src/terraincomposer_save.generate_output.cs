/*
 * Generates terrain output in time-sliced chunks: from the saved row prelayer3.y it walks rows
 * downward and cells across each row, samples the terrain under each cell, runs each layer's
 * filters and adds up heightmap, splat, color, grass, tree and object output in class fields. It
 * returns -1 for a zero step, 1 after a batch of rows, 2 when the area's last row is passed, 3
 * when a placed object opens a child prelayer, and 4 when the time or object budget cuts a row
 * short. prelayer3.y, prelayer3.break_x_value and prelayer_stack hold the resume point for the
 * next call.
 */
using System;
using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour
{
    public virtual int generate_output(prelayer_class prelayer3)
    {
        #region Variables

        // Per-pixel scratch colour, filled channel by channel just before each SetPixel; it starts
        // as all zero and keeps its channels between cells unless a branch overwrites them.
        Color color_per_pixel = default(Color);
        // Declared at method scope rather than in the splat loop, so the index left behind by that
        // loop is still the one used when colour output writes into splat_alpha further down.
        int splat_alpha_index = 0;

        #endregion

        // Colour sampled from the line placement image at the cell, compared by its first channel
        // against the first line's colour.
        Color line_color;

        // Set on entry and cleared just before each ordinary return, so it stays true after the
        // zero-step exit or if an exception leaves the method early.
        generate_error = true;
        // With a zero step the row counter and the column counter would never move, so the loops
        // below could not finish; generation is switched off and -1 tells the caller nothing was
        // done.
        if (prelayer3.prearea.step.x == 0 || prelayer3.prearea.step.y == 0)
        {
            generate = false;
            Debug.Log("Area size is 0...");
            return -1;
        }
        else
        {
            // Calls per second, taken as the reciprocal of the time since the previous call; for
            // example 0.02 seconds between calls gives 50.
            frames = 1 / (Time.realtimeSinceStartup - auto_speed_time);
            // Also serves as the start of this call's time budget, which the auto_speed check at
            // the end of each cell compares against.
            auto_speed_time = Time.realtimeSinceStartup;
            break_x = false;
            // Counts objects placed during this call, not per row, because it is reset only here
            // and when a budget break happens.
            row_object_count = 0;

            // counter_y walks down from the saved row; prelayer3.y itself is only moved when the
            // method returns, so a cut-short call can store the exact row to resume.
            prelayer3.counter_y = prelayer3.y;
            // Processes generate_speed + 1 rows per call, stepping by the current prelayer's step;
            // for example y = 100, generate_speed = 2 and step 10 give rows 100, 90 and 80.
            while (prelayer3.counter_y >= (prelayer3.y - generate_speed * prelayer.prearea.step.y))
            {
                generate_call_time = Time.realtimeSinceStartup;
                // The row's y before any rotation, used only to flag which terrains this row
                // crosses.
                float row_y = prelayer3.counter_y;
                // Once the row counter drops below the area's bottom edge, this layer level is
                // finished and one of the two return-2 paths below ends the call.
                if (prelayer3.counter_y < prelayer3.prearea.area.yMin)
                {
                    // A child prelayer is finishing: it is popped and the parent becomes current
                    // again. The parent's y and break_x_value were saved when the child was
                    // pushed, so the parent resumes at the cell after the object that opened the
                    // child.
                    if (prelayer_stack.Count > 1)
                    {
                        if (line_output) line_generate(prelayer3.index);
                        prelayer_stack.RemoveAt(prelayer_stack.Count - 1);
                        prelayer = prelayers[prelayer_stack[prelayer_stack.Count - 1]];
                        generate_error = false;
                        return 2;
                    }
                    else
                    {
                        // In world mode one pass covers every terrain, so all of them are applied
                        // together and generation ends.
                        if (generate_world_mode)
                        {
                            generate = false;
                            for (int i = 0; i < terrains.Count; ++i)
                            {
                                terrain_apply(terrains[i]);
                            }
                        }
                        else
                        {
                            // In single-terrain mode the terrains are generated one after another;
                            // reaching the last index stops generation after this terrain is
                            // applied.
                            if (prelayer3.count_terrain >= terrains.Count - 1) generate = false;
                            terrain_apply(terrains[prelayer3.count_terrain]);
                        }

                        // Builds the export name from export_file, adding the terrain index as a
                        // suffix only when there is more than one terrain, and raises
                        // generate_export so the export step runs.
                        if (button_export)
                        {
                            export_name = export_file;
                            if (terrains.Count > 1) export_name += "_" + prelayer.count_terrain;
                            // With colormap or rtp_script enabled and either auto-assign option
                            // on, the shared script base is pointed at the terrain just finished.
                            if (settings.colormap || preterrain.rtp_script)
                                if (settings.colormap_auto_assign || settings.normalmap_auto_assign)
                                    script_base.preterrain = script_base.terrains[prelayer3.count_terrain];
                            generate_export = 1;
                        }

                        generate_time = Time.realtimeSinceStartup - generate_time_start;

                        // More terrains are wanted: the counter moves on and find_terrain decides
                        // whether a next terrain exists; if it does, it becomes preterrain and its
                        // generation restarts, otherwise generation stops.
                        if (generate)
                        {
                            prelayer3.count_terrain += 1;
                            if (find_terrain(false))
                            {
                                preterrain = terrains[prelayer3.count_terrain];
                                generate_terrain_start();
                            }
                            else
                            {
                                generate = false;
                            }
                        }
                        else
                        {
                            // Reached only when generation is over; it links the terrains as
                            // neighbours.
                            set_neighbor(1);
                        }
                        if (generate == false && line_output) line_generate(0);
                        generate_error = false;
                        return 2;
                    }
                }

                // In world mode, or inside a child prelayer, each terrain is flagged by whether
                // this row's y falls inside its rect, testing at the terrain's own area x so only
                // the row matters.
                if (generate_world_mode || prelayer3.index > 0)
                {
                    for (int i = 0; i < terrains.Count; ++i)
                    {
                        if (terrains[i].rect.Contains(new Vector2(terrains[i].prearea.area.x, row_y)))
                        {
                            terrains[i].on_row = true;
                        }
                        else
                        {
                            terrains[i].on_row = false;
                        }
                    }
                }

                // The column starts at area.x plus break_x_value, so a row cut short by a return
                // of 3 or 4 continues at the cell after the last one handled; prelayer3.x is a
                // field, so it keeps its value when the call returns.
                for (prelayer3.x = prelayer3.prearea.area.x + prelayer3.break_x_value; prelayer3.x <= prelayer3.prearea.area.xMax; prelayer3.x += prelayer3.prearea.step.x)
                {
                    float pos_x = prelayer3.x;
                    float pos_y = prelayer3.counter_y;
                    bool outside_terrain = false;
                    // When cells may fall on any terrain, the first terrain whose rect contains
                    // the point becomes preterrain; in single-terrain mode preterrain stays as the
                    // caller set it and no cell is skipped.
                    if (generate_world_mode || prelayer3.index > 0)
                    {
                        outside_terrain = true;
                        for (int i = 0; i < terrains.Count; ++i)
                        {
                            if (terrains[i].rect.Contains(new Vector2(pos_x, pos_y)))
                            {
                                outside_terrain = false;
                                preterrain = terrains[i];
                                break;
                            }
                        }
                    }

                    // Cells that no terrain covers are skipped, and no layer or output is touched
                    // for them.
                    if (outside_terrain)
                    {
                        continue;
                    }

                    // Unrotated terrain-local position, used later only to sample the rotation
                    // maps.
                    local_x = pos_x - preterrain.rect.x;
                    local_y = pos_y - preterrain.rect.y;

                    // Rotates the world point about the area centre by rotation.y. The terrain was
                    // already chosen from the unrotated point, so the rotated sampling position
                    // below is still measured against that terrain's rect.
                    if (prelayer3.prearea.rotation_active)
                    {
                        Vector2 rotated = calc_rotation_pixel(pos_x, pos_y, prelayer3.prearea.center.x, prelayer3.prearea.center.y, prelayer3.prearea.rotation.y);
                        pos_x = rotated.x;
                        pos_y = rotated.y;
                    }

                    // Rotated terrain-local position, the sampling position for height, angle,
                    // normal and every output map.
                    local_x_rot = pos_x - preterrain.rect.x;
                    local_y_rot = pos_y - preterrain.rect.y;

                    // Outside the slice tool, angle and height come from the current terrain.
                    // Height is the raw height divided by the terrain's size.y, giving 0 to 1,
                    // before the global strength and level are applied. The heightmap index is
                    // truncated, so with a conversion of 2 a local x of 101 reads sample 50.
                    if (!slice_tool_active)
                    {
                        if (!only_heightmap)
                        {
                            degree = calc_terrain_angle(preterrain, local_x_rot, local_y_rot, settings.smooth_angle) * settings.global_degree_strength + settings.global_degree_level;
                            height = preterrain.terrain.terrainData.GetHeight((int)(local_x_rot / preterrain.heightmap_conversion.x), (int)(local_y_rot / preterrain.heightmap_conversion.y)) / preterrain.size.y * settings.global_height_strength + settings.global_height_level;
                        }
                        // Normals are sampled only when measure_normal is set, at coordinates
                        // normalised to 0..1 by the terrain size.
                        if(measure_normal) normal = preterrain.terrain.terrainData.GetInterpolatedNormal(local_x_rot / preterrain.size.x, local_y_rot / preterrain.size.z);
                    }
                    else
                    {
                        // With the slice tool, height comes from slice_tool_terrain at the point
                        // shifted by slice_tool_offset, normalised by that terrain's size.y;
                        // outside the slice rect a fixed minimum height is used.
                        if (slice_tool_rect.Contains(new Vector2(pos_x - slice_tool_offset.x, pos_y - slice_tool_offset.y)))
                        {
                            height = slice_tool_terrain.terrainData.GetInterpolatedHeight((pos_x - slice_tool_terrain.transform.position.x - slice_tool_offset.x) / slice_tool_terrain.terrainData.size.x, (pos_y - slice_tool_terrain.transform.position.z - slice_tool_offset.y) / slice_tool_terrain.terrainData.size.z) / slice_tool_terrain.terrainData.size.y;
                        }
                        else
                        {
                            height = slice_tool_min_height;
                        }
                    }

                    // A new random value for every cell, kept in a field, so all layers and
                    // filters of the same cell see the same number.
                    random_range = UnityEngine.Random.Range(0f, 1000f);

                    if (color_output || splat_output || grass_output || tree_output || object_output)
                    {
                        // Rounds to the nearest splatmap texel and clamps into 0..resolution-1.
                        // For example, with conversion 2 and resolution 256, a local x of 510.8
                        // gives texel 255, and 513 gives 256.5, which rounds to 256 and is clamped
                        // to 255.
                        map_x = (int)Mathf.Round(local_x_rot / preterrain.splatmap_conversion.x);
                        map_y = (int)Mathf.Round(local_y_rot / preterrain.splatmap_conversion.y);
                        if (map_y > preterrain.splatmap_resolution - 1) map_y = (int)(preterrain.splatmap_resolution - 1);
                        else if (map_y < 0) map_y = 0;

                        if (map_x > preterrain.splatmap_resolution - 1) map_x = (int)(preterrain.splatmap_resolution - 1);
                        else if (map_x < 0) map_x = 0;
                    }

                    if (grass_output)
                    {
                        // The same round-and-clamp for the grass detail map, which may have a
                        // different resolution than the splatmap.
                        detailmap_x = (int)Mathf.Round(local_x_rot / preterrain.detailmap_conversion.x);
                        detailmap_y = (int)Mathf.Round(local_y_rot / preterrain.detailmap_conversion.y);
                        if (detailmap_x > preterrain.detail_resolution - 1) detailmap_x = (int)(preterrain.detail_resolution - 1);
                        else if (detailmap_x < 0) detailmap_x = 0;

                        if (detailmap_y > preterrain.detail_resolution - 1) detailmap_y = (int)(preterrain.detail_resolution - 1);
                        else if (detailmap_y < 0) detailmap_y = 0;
                    }

                    if (heightmap_output)
                    {
                        // Heightmap index for the cell; the _old fields keep the values before
                        // clamping.
                        heightmap_x = (int)Mathf.Round(local_x_rot / preterrain.heightmap_conversion.x);
                        heightmap_y = (int)Mathf.Round(local_y_rot / preterrain.heightmap_conversion.y);
                        heightmap_x_old = heightmap_x;
                        heightmap_y_old = heightmap_y;
                        if (heightmap_y > preterrain.heightmap_resolution - 1) heightmap_y = (int)(preterrain.heightmap_resolution - 1);
                        else if (heightmap_y < 0) heightmap_y = 0;

                        if (heightmap_x > preterrain.heightmap_resolution - 1) heightmap_x = (int)(preterrain.heightmap_resolution - 1);
                        else if (heightmap_x < 0) heightmap_x = 0;
                        // The cell's height entry is reset so the heightmap layers below add up a
                        // fresh sum for this cell instead of building on an earlier pass.
                        heights[heightmap_y, heightmap_x] = 0;
                    }

                    // Layers are evaluated in list order. Each one starts from filter_value 0 and
                    // filter_strength 1, which its filters then change.
                    for (int layer_index = 0; layer_index < prelayer3.layer.Count; ++layer_index)
                    {
                        current_layer = prelayer3.layer[layer_index];
                        filter_value = 0;
                        filter_strength = 1;

                        // The layer's sampling point is snapped back to the grid of the map it
                        // writes to (texel index times conversion), so filters are evaluated at
                        // the same spot the value will be stored. Tree and object layers use the
                        // exact rotated position.
                        if (current_layer.output == layer_output_enum.heightmap)
                        {
                            layer_x = heightmap_x * preterrain.heightmap_conversion.x;
                            layer_y = heightmap_y * preterrain.heightmap_conversion.y;
                        }
                        else if (current_layer.output == layer_output_enum.color || current_layer.output == layer_output_enum.splat)
                        {
                            layer_x = map_x * preterrain.splatmap_conversion.x;
                            layer_y = map_y * preterrain.splatmap_conversion.y;
                        }
                        else if (current_layer.output == layer_output_enum.grass)
                        {
                            layer_x = detailmap_x * preterrain.detailmap_conversion.x;
                            layer_y = detailmap_y * preterrain.detailmap_conversion.y;
                        }
                        else
                        {
                            layer_x = local_x_rot;
                            layer_y = local_y_rot;
                        }

                        // Runs the layer's filters in order; their results are left in fields such
                        // as filter_value and subfilter_value, which the switch below reads.
                        for (int filter_number = 0; filter_number < current_layer.prefilter.filter_index.Count; ++filter_number)
                        {
                            calc_filter_value(filter[current_layer.prefilter.filter_index[filter_number]],pos_y,pos_x);
                        }

                        switch (current_layer.output)
                        {
                            //Trees
                            case layer_output_enum.tree:
                                // A continue inside this switch moves on to the next layer, not
                                // the next cell. Trees are skipped within one step of the
                                // terrain's low x edge or high z edge, and for layers with no tree
                                // entries.
                                if (subfilter_value * current_layer.strength > 0)
                                {
                                    if (local_x_rot < prelayer3.prearea.step.x)
                                        continue;

                                    if (local_y_rot > (preterrain.size.z - prelayer3.prearea.step.y))
                                        continue;
                                    if (current_layer.tree_output.tree.Count == 0)
                                        continue;
                                    #region Trees Code
                                    TreeInstance tree = new TreeInstance();
                                    bool tree_allow = true;

                                    // Picks a tree entry by passing filter_value through the
                                    // layer's curve and scaling by the count, clamped into range.
                                    // With 3 trees, a curve result of 0.5 gives floor(1.5) = 1,
                                    // and a result of 1.0 gives 3, which is clamped to 2.
                                    int tree_index = Mathf.FloorToInt(current_layer.tree_output.tree_value.curve.Evaluate(filter_value) * current_layer.tree_output.tree.Count);
                                    if (tree_index > current_layer.tree_output.tree.Count - 1) tree_index = current_layer.tree_output.tree.Count - 1;
                                    if (tree_index < 0) tree_index = 0;
                                    tree_class cur_tree = current_layer.tree_output.tree[tree_index];
                                    tree.prototypeIndex = cur_tree.prototypeindex;
                                    random_range2 = UnityEngine.Random.value;

                                    // Placement is a random test: the tree is kept when the random
                                    // value does not exceed the chance. With resolution_density
                                    // the chance is divided by the square of resolution times
                                    // conversion, so for chance 1, resolution 2 and conversion 1,
                                    // about a quarter of cells pass.
                                    if (settings.resolution_density)
                                    {
                                        if (random_range2 > (subfilter_value * current_layer.strength * filter_strength) / (prelayer3.prearea.resolution * settings.resolution_density_conversion * (prelayer3.prearea.resolution * settings.resolution_density_conversion))) continue;
                                    }
                                    else
                                    {
                                        if (random_range2 > subfilter_value * current_layer.strength * filter_strength) continue;
                                    }

                                    // Reset so that only the chosen tree's own filters set
                                    // filter_value, which then drives its height.
                                    filter_value = 0;

                                    for (int tree_filter_number = 0; tree_filter_number < cur_tree.prefilter.filter_index.Count; ++tree_filter_number)
                                    {
                                        calc_filter_value(filter[cur_tree.prefilter.filter_index[tree_filter_number]],pos_y,pos_x);
                                    }
                                    // Height is height_start plus range times filter_value, and
                                    // width is centred on the same fraction of its range, spread
                                    // by unlink times the height offset and kept inside
                                    // width_start..width_end. For example, height 2..4 with filter
                                    // 0.5 gives height 3 and ratio 0.5; width 1..3 with unlink 0.2
                                    // picks a width between 1.8 and 2.2.
                                    float height_range = cur_tree.height_end - cur_tree.height_start;
                                    float height_offset = height_range * filter_value;
                                    float tree_height = height_offset + cur_tree.height_start;
                                    float height_ratio = height_offset / height_range;
                                    float width_range = cur_tree.width_end - cur_tree.width_start;
                                    float width_min = width_range * height_ratio - cur_tree.unlink * height_offset + cur_tree.width_start;
                                    if (width_min < cur_tree.width_start) width_min = cur_tree.width_start;
                                    float width_max = width_range * height_ratio + cur_tree.unlink * height_offset + cur_tree.width_start;
                                    if (width_max > cur_tree.width_end) width_max = cur_tree.width_end;
                                    float tree_width = UnityEngine.Random.Range(width_min, width_max);
                                    scale.x = tree_width;
                                    scale.z = tree_width;
                                    scale.y = tree_height;
                                    float offset_x = 0;
                                    float offset_z = 0;
                                    // Jitters the tree by up to half a step in each direction, so
                                    // trees do not line up on the grid.
                                    if (cur_tree.random_position)
                                    {
                                        offset_x = UnityEngine.Random.Range(-prelayer3.prearea.step.x / 2f, prelayer.prearea.step.x / 2f);
                                        offset_z = UnityEngine.Random.Range(-prelayer3.prearea.step.y / 2f, prelayer.prearea.step.y / 2f);
                                    }

                                    // Ground height is sampled at the jittered point, with
                                    // coordinates normalised to 0..1 for the interpolated lookup.
                                    float ground_height = preterrain.terrain.terrainData.GetInterpolatedHeight((local_x_rot + offset_x) / preterrain.size.x, (local_y_rot + offset_z) / preterrain.size.z);
                                    position = new Vector3(local_x_rot + offset_x, ground_height, local_y_rot + offset_z);

                                    // The spacing check runs only when the level is not This or a
                                    // minimum distance is non-zero. The check position is turned
                                    // into world space by adding the terrain's rect origin, and
                                    // the minimum distance can be scaled per axis by the tree's
                                    // size and then by the group scale.
                                    if (cur_tree.distance_level != distance_level_enum.This || cur_tree.min_distance.x != 0 || cur_tree.min_distance.z != 0 || cur_tree.min_distance.y != 0)
                                    {
                                        object_info.position = position + new Vector3(preterrain.rect.x, 0, preterrain.rect.y);
                                        object_info.min_distance = cur_tree.min_distance;

                                        if (cur_tree.distance_include_scale) object_info.min_distance = new Vector3(object_info.min_distance.x * scale.x, object_info.min_distance.y * scale.y, object_info.min_distance.z * scale.z);
                                        if (cur_tree.distance_include_scale_group) object_info.min_distance = object_info.min_distance * current_layer.tree_output.scale;
                                        object_info.distance_rotation = cur_tree.distance_rotation_mode;
                                        object_info.distance_mode = cur_tree.distance_mode;

                                        #region Distance Check
                                        // The level selects which placed list is checked: the tree
                                        // entry's own, the layer's, the prelayer's, or the global
                                        // list.
                                        distance_level_enum distance_level = cur_tree.distance_level;
                                        if (distance_level == distance_level_enum.This)
                                            tree_allow = check_object_distance(cur_tree.objects_placed);
                                        else if (distance_level == distance_level_enum.Layer)
                                            tree_allow = check_object_distance(current_layer.objects_placed);
                                        else if (distance_level == distance_level_enum.LayerLevel)
                                            tree_allow = check_object_distance(prelayer3.objects_placed);
                                        else if (distance_level == distance_level_enum.Global)
                                            tree_allow = check_object_distance(objects_placed);
                                        #endregion
                                    }

                                    if (tree_allow)
                                    {
                                        // TreeInstance positions are fractions of the terrain
                                        // size, so every axis is divided by the matching size
                                        // component.
                                        tree.position = new Vector3((position.x / preterrain.size.x), (position.y) / preterrain.size.y, (position.z / preterrain.size.z));
                                        

                                        // With colour ranges, one is picked by subfilter_value
                                        // through the curve and clamped to the last entry, and a
                                        // random colour between its start and end is drawn.
                                        // Without ranges, tree_color keeps whatever value it
                                        // already holds.
                                        if (cur_tree.precolor_range.color_range.Count != 0)
                                        {
                                            int color_index = Mathf.FloorToInt(cur_tree.precolor_range.color_range_value.curve.Evaluate(subfilter_value) * cur_tree.precolor_range.color_range.Count);
                                            if (color_index > cur_tree.precolor_range.color_range.Count - 1) color_index = cur_tree.precolor_range.color_range.Count - 1;
                                            color_range_class color_range = cur_tree.precolor_range.color_range[color_index];
                                            tree_color = random_color_from_range(color_range.color_start, color_range.color_end);
                                        }

                                        tree.color = tree_color;
                                        tree.lightmapColor = tree_color;
                                        // Height and width scales include the layer's group scale.
                                        // The instance is collected in tree_instances and the
                                        // per-tree and per-layer counters go up.
                                        tree.heightScale = ((scale.y) * current_layer.tree_output.scale);
                                        tree.widthScale = ((scale.x) * current_layer.tree_output.scale);
                                        tree_instances.Add(tree);
                                        cur_tree.placed = cur_tree.placed + 1;
                                        prelayer.layer[layer_index].tree_output.placed = prelayer.layer[layer_index].tree_output.placed + 1;
                                    }
                                    #endregion
                                }
                                break;
                            //Grass
                            case layer_output_enum.grass:
                                // Adds each grass type's pending amount times grass_density to the
                                // detail layer at this texel, cut to an int; for example, 0.5 with
                                // density 8 adds 4. With resolution_density the amount is divided
                                // by the square of resolution times conversion first.
                                if (subfilter_value * current_layer.strength > 0)
                                {
                                    if (settings.resolution_density)
                                    {
                                        for (int grass_index = 0; grass_index < preterrain.grass.Length; ++grass_index)
                                        {
                                            grass_detail[grass_index].detail[detailmap_y, detailmap_x] = (int)(grass_detail[grass_index].detail[detailmap_y , detailmap_x] + preterrain.grass[grass_index] * settings.grass_density / (prelayer3.prearea.resolution * settings.resolution_density_conversion * (prelayer3.prearea.resolution * settings.resolution_density_conversion)));
                                        }
                                    }
                                    else
                                    {
                                        for (int grass_index = 0; grass_index < preterrain.grass.Length; ++grass_index)
                                        {
                                            grass_detail[grass_index].detail[detailmap_y , detailmap_x] = (int)(grass_detail[grass_index].detail[detailmap_y , detailmap_x] + preterrain.grass[grass_index] * settings.grass_density);
                                        }
                                    }
                                }
                                // The pending grass amounts are cleared whether or not anything
                                // was added, so the next grass layer starts from zero.
                                count_value = 0;
                                while (count_value < preterrain.grass.Length)
                                {
                                    preterrain.grass[(count_value)] = 0;
                                    count_value++;
                                }

                                break;
                            
                            case layer_output_enum.@object:
                                // Object layers use the same edge skips and empty-list skip as
                                // trees.
                                if (subfilter_value * current_layer.strength * filter_strength > 0)
                                {
                                     if(local_x_rot < prelayer3.prearea.step.x)
                                        continue;
                                    if (local_y_rot > (preterrain.size.z - prelayer3.prearea.step.y))
                                       continue;
                                     
                                    if (current_layer.object_output.@object.Count == 0)
                                        continue;
                                    
                                    // Line placement does not spawn anything. When the image's
                                    // first channel matches the first line's colour, the world
                                    // point, with the interpolated terrain height, is stored in
                                    // the referenced layer's point list at the index taken from
                                    // the third channel times 255; for example, a third channel of
                                    // 10/255 writes point 10.
                                    if (current_layer.object_output.object_mode == object_mode_enum.LinePlacement)
                                    {
                                        line_color = calc_image_value(current_layer.object_output.line_placement.preimage, local_x_rot, local_y_rot);

                                        if (line_color[0] == current_layer.object_output.line_placement.line_list[0].color[0])
                                        {
                                            if (current_layer.object_output.placed_reference != null)
                                            {
                                                height_interpolated = preterrain.terrain.terrainData.GetInterpolatedHeight(local_x_rot / preterrain.size.x, local_y_rot / preterrain.size.z);
                                                current_layer.object_output.placed_reference.line_placement.line_list[0].points[((int)(line_color[2] * 255))] = new Vector3(pos_x, height_interpolated, pos_y);
                                            }
                                        }
                                        continue;
                                    }
                                    // Object entry selection works like tree selection: curve of
                                    // filter_value times count, clamped into the list.
                                    int object_index = Mathf.FloorToInt(current_layer.object_output.object_value.curve.Evaluate(filter_value) * current_layer.object_output.@object.Count);
                                    if (object_index > current_layer.object_output.@object.Count - 1) object_index = current_layer.object_output.@object.Count - 1;
                                    if (object_index < 0) object_index = 0;
                                    object_class cur_object = current_layer.object_output.@object[object_index];

                                    // Skips when the entry has reached its per-prelayer maximum,
                                    // or when it has no prefab assigned.
                                    if (cur_object.place_maximum && cur_object.placed_prelayer >= cur_object.place_max)
                                        continue;

                                    if (!cur_object.object1)
                                        continue;
                                    
                                    random_range2 = UnityEngine.Random.Range(0f, 1f);

                                    // Same random density test as trees, but the resolution
                                    // scaling applies only when the entry also asks for equal
                                    // density.
                                    if (settings.resolution_density && cur_object.equal_density)
                                    {
                                        if (random_range2 > (subfilter_value * current_layer.strength * filter_strength) / (prelayer3.prearea.resolution * settings.resolution_density_conversion * (prelayer3.prearea.resolution * settings.resolution_density_conversion)))
                                            continue;
                                    }
                                    else
                                    {
                                        if (random_range2 > subfilter_value * current_layer.strength * filter_strength)
                                            continue;
                                    }

                                    #region Object Position, Rotate and Scale
                                    bool object_allow = true;
                                    Quaternion rotation = Quaternion.identity;
                                    // Objects are placed in world space from the rotated cell
                                    // point with y 0. A random offset inside
                                    // position_start..position_end is then added per axis, plus a
                                    // jitter of up to half a step when random_position is on.
                                    position = new Vector3(pos_x, 0, pos_y);
                                    Vector3 offset = default(Vector3);
                                    Vector3 position_start = cur_object.position_start;
                                    Vector3 position_end = cur_object.position_end;
                                    offset.x = UnityEngine.Random.Range(position_start.x, position_end.x);
                                    offset.y = UnityEngine.Random.Range(position_start.y, position_end.y);
                                    offset.z = UnityEngine.Random.Range(position_start.z, position_end.z);
                                    if (cur_object.random_position)
                                    {
                                        offset.x = offset.x + UnityEngine.Random.Range(-prelayer3.prearea.step.x / 2f, prelayer.prearea.step.x / 2f);
                                        offset.z = offset.z + UnityEngine.Random.Range(-prelayer3.prearea.step.y / 2f, prelayer.prearea.step.y / 2f);
                                    }

                                    position = position + offset;

                                    // Tilts the object toward the terrain normal; the normal's x
                                    // and z are scaled to two thirds first, so the tilt is gentler
                                    // than the slope. For example, a normal of (0.3, 0.9, 0)
                                    // becomes (0.2, 0.9, 0).
                                    if (cur_object.terrain_rotate)
                                    {
                                        Vector3 terrain_normal = preterrain.terrain.terrainData.GetInterpolatedNormal((local_x_rot + offset.x) / preterrain.size.x, (local_y_rot + offset.z) / preterrain.size.z);
                                            terrain_normal.x = terrain_normal.x / 3 * 2;
                                        terrain_normal.z = terrain_normal.z / 3 * 2;
                                        rotation = Quaternion.FromToRotation(Vector3.up, terrain_normal);
                                    }

                                    // Without rotation maps, random turns about X, then Y, then Z
                                    // and the fixed parent rotation are chained after any terrain
                                    // tilt. With maps, the layer's map wins over the entry's; it
                                    // is sampled at the unrotated local point, and its result is
                                    // written into rotation.y.
                                    if (!cur_object.rotation_map.active && !current_layer.object_output.rotation_map.active)
                                    {
                                        rotation = rotation * Quaternion.AngleAxis(UnityEngine.Random.Range(cur_object.rotation_start.x, cur_object.rotation_end.x), Vector3.right);
                                        rotation = rotation * Quaternion.AngleAxis(UnityEngine.Random.Range(cur_object.rotation_start.y, cur_object.rotation_end.y), Vector3.up);
                                        rotation = rotation * Quaternion.AngleAxis(UnityEngine.Random.Range(cur_object.rotation_start.z, cur_object.rotation_end.z), Vector3.forward);
                                        rotation = rotation * Quaternion.Euler(cur_object.parent_rotation);
                                    }
                                    else
                                    {
                                        Color rotation_color = default(Color);
                                        if (current_layer.object_output.rotation_map.active)
                                        {
                                            rotation_color = calc_image_value(current_layer.object_output.rotation_map.preimage, local_x, local_y);
                                            rotation.y = current_layer.object_output.rotation_map.calc_rotation(rotation_color);
                                        }
                                        else
                                        {
                                            rotation_color = calc_image_value(cur_object.rotation_map.preimage, local_x, local_y);
                                            rotation.y = cur_object.rotation_map.calc_rotation(rotation_color);
                                        }
                                    }

                                    // Stores the yaw, in degrees, of the direction from the object
                                    // to the area centre into rotation.y.
                                    if (cur_object.look_at_parent)
                                       rotation.y = Quaternion.LookRotation(new Vector3(prelayer3.prearea.area.center.x, 0, prelayer3.prearea.area.center.y) - position).eulerAngles.y;

                                        // Snaps each component to the nearest multiple of its
                                        // step, skipping zero steps; 37 with step 15 becomes
                                        // round(2.47) × 15 = 30.
                                        if (cur_object.rotation_steps)
                                        {
                                            if (cur_object.rotation_step.x != 0) rotation.x = Mathf.Round(rotation.x / cur_object.rotation_step.x) * cur_object.rotation_step.x;
                                            if (cur_object.rotation_step.y != 0) rotation.y = Mathf.Round(rotation.y / cur_object.rotation_step.y) * cur_object.rotation_step.y;
                                            if (cur_object.rotation_step.z != 0) rotation.z = Mathf.Round(rotation.z / cur_object.rotation_step.z) * cur_object.rotation_step.z;
                                        }

                                        // check_object_rotate looks among this layer's placed
                                        // objects, within the x/z rotation distances cut to ints;
                                        // when it returns an index, the new object copies that
                                        // object's angles. With group steps, a random whole number
                                        // of steps in 0..360 is added; a step of 90 adds 0, 90,
                                        // 180, 270 or 360.
                                        if (current_layer.object_output.group_rotation)
                                        {
                                            
                                            int rotate_index = check_object_rotate(
                                                                                
                                            current_layer.object_output.objects_placed, current_layer.object_output.objects_placed_rot, 
                                            position, (int)current_layer.object_output.min_distance_x_rot, (int)current_layer.object_output.min_distance_z_rot);
                                        
                                            if (rotate_index != -1)
                                            {
                                                rotation.eulerAngles = current_layer.object_output.objects_placed_rot[rotate_index];
                                                if (current_layer.object_output.group_rotation_steps)
                                                {
                                                    if (current_layer.object_output.group_rotation_step.x != 0) rotation.x = rotation.x + Mathf.Round(UnityEngine.Random.Range(0f, 360f / current_layer.object_output.group_rotation_step.x)) * current_layer.object_output.group_rotation_step.x;
                                                    if (current_layer.object_output.group_rotation_step.y != 0) rotation.y = rotation.y + Mathf.Round(UnityEngine.Random.Range(0f, 360f / current_layer.object_output.group_rotation_step.y)) * current_layer.object_output.group_rotation_step.y;
                                                    if (current_layer.object_output.group_rotation_step.z != 0) rotation.z = rotation.z + Mathf.Round(UnityEngine.Random.Range(0f, 360f / current_layer.object_output.group_rotation_step.z)) * current_layer.object_output.group_rotation_step.z;
                                                }
                                            }
                                        }

                                        // With terrain_height the object sits on the terrain: the
                                        // interpolated height plus the terrain's world y plus the
                                        // random y offset. Otherwise y is just the offset.
                                        if (cur_object.terrain_height)
                                        {
                                            height_interpolated = preterrain.terrain.terrainData.GetInterpolatedHeight((local_x_rot + offset.x) / preterrain.size.x, (local_y_rot + offset.z) / preterrain.size.z);
                                            position.y = height_interpolated + preterrain.terrain.transform.position.y + offset.y;
                                        }

                                        // Scale x is random; y and z follow the same fraction of
                                        // their ranges, spread by unlink times the x offset and
                                        // clamped to their start..end. For example, x 1..2 picking
                                        // 1.5 gives ratio 0.5; y 2..4 with unlink_y 0.4 then draws
                                        // from 2.8..3.2.
                                        scale.x = UnityEngine.Random.Range(cur_object.scale_start.x, cur_object.scale_end.x);

                                        float scale_range_x = cur_object.scale_end.x - cur_object.scale_start.x;
                                        float scale_offset_x = scale.x - cur_object.scale_start.x;
                                        float scale_ratio = scale_offset_x / scale_range_x;
                                        float scale_range_y = cur_object.scale_end.y - cur_object.scale_start.y;
                                        float scale_y_min = scale_range_y * scale_ratio - cur_object.unlink_y * scale_offset_x + cur_object.scale_start.y;
                                        if (scale_y_min < cur_object.scale_start.y) scale_y_min = cur_object.scale_start.y;
                                        float scale_y_max = scale_range_y * scale_ratio + cur_object.unlink_y * scale_offset_x + cur_object.scale_start.y;
                                        if (scale_y_max > cur_object.scale_end.y) scale_y_max = cur_object.scale_end.y;
                                        scale.y = UnityEngine.Random.Range(scale_y_min, scale_y_max);
                                        float scale_range_z = cur_object.scale_end.z - cur_object.scale_start.z;
                                        float scale_z_min = scale_range_z * scale_ratio - cur_object.unlink_z * scale_offset_x + cur_object.scale_start.z;
                                        if (scale_z_min < cur_object.scale_start.z) scale_z_min = cur_object.scale_start.z;
                                        float scale_z_max = scale_range_z * scale_ratio + cur_object.unlink_z * scale_offset_x + cur_object.scale_start.z;
                                        if (scale_z_max > cur_object.scale_end.z) scale_z_max = cur_object.scale_end.z;
                                        scale.z = UnityEngine.Random.Range(scale_z_min, scale_z_max);

                                        // Casts a sphere from above the point along ray_direction.
                                        // The hit object's layer is turned into a single mask bit
                                        // (layer 8 gives 256), and the hit height is taken only if
                                        // that bit is in layerMask.
                                        if (cur_object.raycast)
                                        {
                                            if (Physics.SphereCast(position + new Vector3(0, cur_object.cast_height, 0), cur_object.ray_radius, cur_object.ray_direction, out hit, cur_object.ray_length))
                                            {
                                                layerHit = (int)Mathf.Pow(2, hit.transform.gameObject.layer);
                                                if((layerHit & cur_object.layerMask) != 0) position.y = hit.point.y;
                                            }
                                        }
                                        // With a centred pivot, the object is raised by half its y
                                        // scale, measured before the group scale is applied.
                                        if (cur_object.pivot_center) position.y = position.y + (scale.y / 2);
                                        // The object spacing check works like the tree check, but
                                        // the position is already in world space and the rotation
                                        // is recorded for rotation-aware distance modes.
                                        if (cur_object.distance_level != distance_level_enum.This || cur_object.min_distance.x != 0 || cur_object.min_distance.z != 0 || cur_object.min_distance.y != 0)
                                        {
                                            object_info.position = position;
                                            object_info.rotation = rotation.eulerAngles;
                                            object_info.min_distance = cur_object.min_distance;

                                            if (cur_object.distance_include_scale) object_info.min_distance = new Vector3(object_info.min_distance.x * scale.x, object_info.min_distance.y * scale.y, object_info.min_distance.z * scale.z);
                                            if (cur_object.distance_include_scale_group) object_info.min_distance = object_info.min_distance * current_layer.object_output.scale;
                                            object_info.distance_rotation = cur_object.distance_rotation_mode;
                                            object_info.distance_mode = cur_object.distance_mode;

                                            #region Distance check
                                            distance_level_enum object_distance_level = cur_object.distance_level;
                                            if (object_distance_level == distance_level_enum.This)
                                                object_allow = check_object_distance(cur_object.objects_placed);
                                            else if (object_distance_level == distance_level_enum.Layer)
                                                object_allow = check_object_distance(current_layer.objects_placed);
                                            else if (object_distance_level == distance_level_enum.LayerLevel)
                                                object_allow = check_object_distance(prelayer3.objects_placed);
                                            else if (object_distance_level == distance_level_enum.Global)
                                                object_allow = check_object_distance(objects_placed);
                                            #endregion
                                        }

                                        // The group scale is applied after the spacing check,
                                        // which accounts for it separately through
                                        // distance_include_scale_group.
                                        scale = scale * current_layer.object_output.scale;
                                    #endregion

                                        if (object_allow)
                                        {
                                            GameObject next = null;
                                            // Spawned with identity rotation, then given the
                                            // computed rotation and scale.
                                            next = (GameObject)Instantiate(cur_object.object1, position, Quaternion.identity);
                                            next.transform.rotation = rotation;
                                            next.transform.localScale = scale;
                                            int material_index = 0;
                                            // set_material can assign a material and returns its
                                            // index, which selects the combine counter and parent
                                            // below.
                                            if (cur_object.object_material.active) material_index = cur_object.object_material.set_material(next, 0);
                                            if (cur_object.combine)
                                            {
                                                // Combined objects are grouped under parents of at
                                                // most mesh_combine children per material. The
                                                // counter is also reset on the first placement in a
                                                // prelayer unless combine_total is set. For example,
                                                // with mesh_combine 100 the 101st object starts a
                                                // new parent.
                                                if (cur_object.object_material.combine_count[material_index] >= cur_object.mesh_combine || (!cur_object.combine_total && cur_object.placed_prelayer == 0))
                                                    cur_object.object_material.combine_count[material_index] = 0;

                                                if (cur_object.object_material.combine_count[material_index] == 0)
                                                {
                                                    string mat_suffix = null;
                                                    // The material suffix stays null with a single
                                                    // material, which leaves the parent's name as the
                                                    // plain prefab or custom name.
                                                    if (cur_object.object_material.material.Count > 1) mat_suffix = "_mat" + material_index;
                                                    cur_object.object_material.combine_parent[material_index] = (GameObject)Instantiate(Combine_Children);
                                                    if (cur_object.combine_parent_name == string.Empty) cur_object.object_material.combine_parent[material_index].name = cur_object.object1.name + mat_suffix;
                                                    else cur_object.object_material.combine_parent[material_index].name = cur_object.combine_parent_name + mat_suffix;
                                                    cur_object.object_material.combine_parent[material_index].transform.parent = cur_object.parent;
                                                }
                                                next.transform.parent = cur_object.object_material.combine_parent[material_index].transform;
                                            }
                                            else
                                                next.transform.parent = cur_object.parent;

                                            cur_object.object_material.combine_count[material_index] = cur_object.object_material.combine_count[material_index] + 1;
                                            // Named after the prefab with the entry's placed count
                                            // from before the increment below.
                                            next.name = (cur_object.object1.name + "_") + cur_object.placed;

                                            // Positions, and rotations when group rotation is on,
                                            // are recorded for the layer only when it has more
                                            // than one object entry; group rotation searches these
                                            // lists.
                                            if (current_layer.object_output.@object.Count > 1)
                                            {
                                                current_layer.object_output.objects_placed.Add(position);
                                                if (current_layer.object_output.group_rotation) current_layer.object_output.objects_placed_rot.Add(rotation.eulerAngles);
                                            }

                                            cur_object.placed = cur_object.placed + 1;
                                            cur_object.placed_prelayer = cur_object.placed_prelayer + 1;
                                            current_layer.object_output.placed = current_layer.object_output.placed + 1;
                                            // Feeds the object_speed budget checked after the
                                            // cell.
                                            row_object_count++;
                                            cur_object.object2 = next;

                                            // When the entry owns an active child prelayer, the
                                            // parent's resume point is saved before switching: x
                                            // one step on, or the next row with no offset if that
                                            // passes the row's end. The child is pushed onto the
                                            // stack and becomes the current prelayer.
                                            if (cur_object.prelayer_created)
                                            {
                                                if (prelayers[cur_object.prelayer_index].prearea.active)
                                                {
                                                    set_object_child(cur_object, rotation.eulerAngles);
                                                    prelayer3.x = prelayer3.x + prelayer3.prearea.step.x;
                                                    prelayer3.y = prelayer3.counter_y;

                                                    if (prelayer3.x <= prelayer.prearea.area.xMax) prelayer3.break_x_value = prelayer3.x - prelayer3.prearea.area.x;
                                                    else
                                                    {
                                                        prelayer3.y = prelayer3.y - prelayer3.prearea.step.y;
                                                        prelayer3.break_x_value = 0;
                                                    }
                                                    prelayer_stack.Add(cur_object.prelayer_index);
                                                    prelayer = prelayers[cur_object.prelayer_index];
                                                    // The child's area is its stored area moved to the
                                                    // object and scaled by its x/z scale; for example,
                                                    // position.x 100, area_old.x -5, scale 2 and width
                                                    // 10 give x 90 and width 20.
                                                    prelayer.prearea.area.x = position.x + prelayer.prearea.area_old.x * scale.x;
                                                    prelayer.prearea.area.y = position.z + prelayer.prearea.area_old.y * scale.z;
                                                    prelayer.prearea.area.width = prelayer.prearea.area_old.width * scale.x;
                                                    prelayer.prearea.area.height = prelayer.prearea.area_old.height * scale.z;

                                                    // The object's rotation is passed to the child area
                                                    // only when rotation.y is non-zero.
                                                    if (rotation.y != 0)
                                                    {
                                                        prelayer.prearea.rotation = rotation.eulerAngles;
                                                        prelayer.prearea.rotation_active = true;
                                                    }
                                                    // The child's step on both axes is half the diagonal
                                                    // of its stored step; for example, step_old (4, 3)
                                                    // gives 5 / 2 = 2.5.
                                                    prelayer.prearea.step.y = Mathf.Sqrt(Mathf.Pow(prelayer.prearea.step_old.x, 2) + Mathf.Pow(prelayer.prearea.step_old.y, 2)) / 2;
                                                    prelayer.prearea.step.x = prelayer.prearea.step.y;
                                                    prelayer.prearea.center = new Vector2(position.x, position.z);
                                                    // The child starts at the top row of its new area
                                                    // and is centred on the object; returning 3 lets the
                                                    // caller carry on with the child.
                                                    prelayer.y = prelayer.prearea.area.yMax;
                                                    generate_error = false;
                                                    return 3;
                                                }
                                            }
                                        }
                                }
                                break;
                            //Heightmap
                            case layer_output_enum.heightmap:
                                // Heightmap layers add filter_value times strength to the cell's
                                // entry, which was reset before the layer loop.
                                heights[heightmap_y, heightmap_x] = heights[heightmap_y, heightmap_x] + filter_value * current_layer.strength;
                                break;
                            //Splat
                            case layer_output_enum.splat:
                                // Splat layers add their pending values into the per-cell total
                                // for splat_length entries, then clear the pending array so the
                                // next splat layer starts from zero.
                                count_value = 0;
                                while (count_value < preterrain.splat_length)
                                {

                                    preterrain.splat_layer[count_value] = preterrain.splat_layer[count_value] + preterrain.splat[count_value];
                                    count_value++;
                                }
                                count_value = 0;
                                while (count_value < preterrain.splat.Length)
                                {
                                    preterrain.splat[(count_value)] = 0;
                                    count_value++;
                                }

                                break;
                            //Color
                            case layer_output_enum.color:
                                // Colour layers add up and clear in the same way, over
                                // color_length entries.
                                count_value = 0;
                                while (count_value < preterrain.color_length)
                                {
                                    preterrain.color_layer[count_value] = preterrain.color_layer[count_value] + preterrain.color[count_value];
                                    count_value++;
                                }
                                count_value = 0;
                                while (count_value < preterrain.color_length)
                                {
                                    preterrain.color[(count_value)] = 0;
                                    count_value++;
                                }
                                break;
                        }
                    }

                    if (button_export)
                    {
                        // For export, the first three channels of the pixel come from the colour
                        // totals and then from the splat totals, clearing each total as it is
                        // read. When both are on, the splat values are the ones left in the pixel.
                        color_per_pixel = new Color(0f, 0f, 0f, 0f);
                        if (color_output)
                        {
                            count_value = 0;
                            while (count_value < 3)
                            {
                                color_per_pixel[count_value] = preterrain.color_layer[count_value];
                                preterrain.color_layer[(count_value)] = 0;
                                count_value++;
                            }
                        }
                        if (splat_output)
                        {
                            count_value = 0;
                            while (count_value < 3)
                            {
                                color_per_pixel[count_value] = preterrain.splat_layer[count_value];
                                preterrain.splat_layer[(count_value)] = 0;
                                count_value++;
                            }
                        }
                        if (heightmap_output)
                        {
                                // 16-bit height is split into hi and lo bytes in green and blue,
                                // and written big-endian into a raw buffer, one row per heightmap row.
                                convert_16to8_bit(heights[heightmap_y, heightmap_x]);
                                color_per_pixel[0] = 0f;
                                color_per_pixel[1] = byte_hi / 255f;
                                color_per_pixel[2] = byte_lo / 255f;
                                color_per_pixel[3] = 0f;

                                // Each height takes two bytes, and a row takes heightmapResolution
                                // × 2 bytes; with resolution 513, x 3 and y 2 the bytes land at
                                // 2058 and 2059.
                                export_bytes[heightmap_x * 2 + (heightmap_y * preterrain.terrain.terrainData.heightmapResolution * 2)] = (byte)byte_hi;
                                export_bytes[heightmap_x * 2 + 1 + (heightmap_y * preterrain.terrain.terrainData.heightmapResolution * 2)] = (byte)byte_lo;
                        }
                        // The export texture is addressed by splatmap texel, not heightmap index.
                        export_texture.SetPixel(map_x, map_y, color_per_pixel);
                    }
                    else
                    {
                        if (splat_output)
                        {
                            if (!settings.runtime_create_terrain)
                            {
                                // Splat totals are packed four per splat_alpha texture as RGBA and
                                // cleared as they are read; eight totals fill two textures, and
                                // leftovers past a multiple of four are not written by this loop.
                                int max_splat = preterrain.splat_layer.Length / 4;
                                for (splat_alpha_index = 0; splat_alpha_index < max_splat; ++splat_alpha_index)
                                {
                                    count_value = 0;
                                    while (count_value < 4)
                                    {

                                        color_per_pixel[count_value] = preterrain.splat_layer[splat_alpha_index * 4 + count_value];
                                        preterrain.splat_layer[(splat_alpha_index * 4 + count_value)] = 0;
                                        count_value++;
                                    }
                                    preterrain.splat_alpha[splat_alpha_index].SetPixel(map_x, map_y, color_per_pixel);
                                }
                            }
                            else
                            {
                                // With runtime_create_terrain, the splat totals go straight into
                                // the alphamap array, indexed row first, then column, then layer.
                                count_value = 0;
                                while (count_value < preterrain.splat_length)
                                {
                                    alphamap[map_y, map_x, count_value] = preterrain.splat_layer[count_value];
                                    preterrain.splat_layer[(count_value)] = 0;
                                    count_value++;
                                }
                            }
                        }
                        if (color_output)
                        {
                            // Colour goes to a splat_alpha texture with alpha 0, or to the
                            // alphamap array at runtime. With direct_colormap it is written to
                            // ColorGlobal with alpha 1 instead.
                            if (!settings.direct_colormap)
                            {
                                if (!settings.runtime_create_terrain)
                                {
                                    color_per_pixel[3] = 0f;
                                    count_value = 0;
                                    while (count_value < 3)
                                    {
                                        color_per_pixel[count_value] = preterrain.color_layer[count_value];
                                        preterrain.color_layer[(count_value)] = 0;
                                        count_value++;
                                    }
                                    preterrain.splat_alpha[splat_alpha_index].SetPixel(map_x, map_y, color_per_pixel);
                                }
                                else
                                {
                                    count_value = 0;
                                    while (count_value < preterrain.color_length)
                                    {
                                        alphamap[map_y, map_x, count_value] = preterrain.color_layer[count_value];
                                        preterrain.color_layer[(count_value)] = 0;
                                        count_value++;
                                    }
                                }
                            }
                            else
                            {
                                color_per_pixel[3] = 1f;
                                count_value = 0;
                                while (count_value < 3)
                                {
                                    color_per_pixel[count_value] = preterrain.color_layer[count_value];
                                    preterrain.color_layer[(count_value)] = 0;
                                    count_value++;
                                }
                                preterrain.ColorGlobal.SetPixel(map_x, map_y, color_per_pixel);
                            }
                        }
                    }

                    // With auto_speed, the call stops once it has run longer than one target frame
                    // since its start; for example, target_frame 30 allows about 0.033 seconds.
                    // The next cell's offset and the current row are saved, and 4 is returned.
                    if (auto_speed)
                    {
                        if (Time.realtimeSinceStartup - auto_speed_time > 1f / target_frame)
                        {
                            prelayer3.break_x_value = prelayer3.x - prelayer3.prearea.area.x + prelayer3.prearea.step.x;
                            row_object_count = 0;
                            break_x = true;
                            prelayer3.y = prelayer3.counter_y;
                            generate_time = Time.realtimeSinceStartup - generate_time_start;
                            generate_error = false;
                            return 4;
                        }
                    }
                    else if (row_object_count > object_speed)
                    {
                        prelayer3.break_x_value = prelayer3.x - prelayer3.prearea.area.x + prelayer3.prearea.step.x;
                        row_object_count = 0;
                        break_x = true;
                        prelayer3.y = prelayer3.counter_y;
                        generate_time = Time.realtimeSinceStartup - generate_time_start;
                        object_frames = 1 / (Time.realtimeSinceStartup - auto_speed_object_time);
                        auto_speed_object_time = Time.realtimeSinceStartup;
                        generate_error = false;
                        return 4;
                    }
                }
                // A full row is done: the next row starts at the left edge and the counter moves
                // down one step.
                prelayer3.break_x_value = 0;
                prelayer3.counter_y -= prelayer.prearea.step.y;
            }
            // After a full batch, y moves past the rows just handled; y = 100, generate_speed 2
            // and step 10 leave it at 70, and 1 is returned.
            prelayer3.y = prelayer3.y - (generate_speed + 1) * prelayer.prearea.step.y;
            generate_time = Time.realtimeSinceStartup - generate_time_start;
            generate_error = false;
            return 1;
        }
    }
}
