/*
 * Runs whole-project maintenance passes over the terrain composer's data, chosen by tags in a
 * command string. loop_prelayer reads the tags into flags, then walks every prelayer, its layers
 * and their tree and object entries, and hands each prefilter to loop_prefilter. loop_prefilter
 * walks the filters and subfilters through index lists into the shared filter and subfilter lists.
 * The two methods share the fields count_prelayer, count_layer, count_tree and call_from, which
 * loop_prefilter reads to find the owner of a prefilter, so those fields must be set before it is
 * called. The same walk also runs the database pass: the (inf) and (fix) tags mark and count
 * linked entries, repoint doubly used filters to copies, and end with the erase_unlinked_* calls.
 * The remaining helpers keep color-range select indexes aligned after an entry is erased, link
 * placed counters to script_base, test spacing for object placement, and repoint an index equal to
 * a list's Count.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour {

    // Preset control
    //***************************************************************
    public virtual void loop_prelayer(string command, int index, bool loop_inactive) {
        // Each flag in this block is switched on by its own tag in command. Tags are found with
        // IndexOf, so they can appear in any order and be combined. For example, "(ed)(ut)" sets
        // erase_deactive and unload_texture and leaves every other flag false.
        bool check_measure_normal = false;
        bool image_auto_scale = false;
        bool clear_parent = false;
        bool resolution_auto = false;
        bool erase_deactive = false;
        bool foldout_filter = false;
        bool foldout_subfilter = false;
        bool unload_texture = false;
        bool store_last_values = false;
        bool info_database = false;
        bool fix_database = false;
        bool fold_layers = false;
        bool set_as_default = false;
        bool reset_swap_copy = false;
        bool texture_resize_null = false;
        bool close_all_foldout = false;
        bool create_child_lists = false;
        bool heightmap_layer = false;
        // These two values are set only when the command holds "(fl)"; fold selects whether matching
        // layers are folded or unfolded.
        layer_output_enum fold_output = layer_output_enum.heightmap;
        bool fold = false;
        // These loop counters are locals. count_prelayer, count_layer, count_tree, count_filter
        // and count_subfilter are class fields, because loop_prefilter reads them.
        int count_color_range, scount_color_range, count_splat, count_grass;
        object_class current_object;


        // Create settings
        //
        if (command.IndexOf("(cmn)") != -1) check_measure_normal = true;
        if (command.IndexOf("(rsc") != -1) reset_swap_copy = true;
        if (command.IndexOf("(ias)") != -1) image_auto_scale = true;
        if (command.IndexOf("(trn)") != -1) texture_resize_null = true;
        if (command.IndexOf("(ed)") != -1) erase_deactive = true;
        if (command.IndexOf("(slv)") != -1) store_last_values = true;
        if (command.IndexOf("(ut)") != -1) unload_texture = true;
        if (command.IndexOf("(ocr)") != -1) create_child_lists = true;
        if (command.IndexOf("(asr)") != -1) resolution_auto = true;
        if (command.IndexOf("(cpo)") != -1) clear_parent = true;
        if (command.IndexOf("(inf)") != -1) info_database = true;
        if (command.IndexOf("(eho)") != -1) heightmap_layer = true;
        if (command.IndexOf("(caf)") != -1) close_all_foldout = true;
        if (command.IndexOf("(ff)") != -1) foldout_filter = true;
        if (command.IndexOf("(fs)") != -1) foldout_subfilter = true;
        if (command.IndexOf("(sad)") != -1) set_as_default = true;
        if (command.IndexOf("(fix)") != -1) fix_database = true;

        // Link state is reset before the walk. The loops below set linked flags and increment
        // prelayers_linked, filters_linked and subfilters_linked as they meet each reference, and
        // the erase_unlinked_* calls at the end run after that walk.
        if (fix_database || info_database) {
            reset_link_filter();
            reset_link_subfilter();
            settings.prelayers_linked = 0;
            settings.filters_linked = 0;
            settings.subfilters_linked = 0;
        }

        if (command.IndexOf("(fl)") != -1) {
            // Only the first output tag found counts, tested in the order heightmap, color, splat,
            // tree, grass, object. If none is present, fold_output keeps heightmap.
            if (command.IndexOf("(heightmap)") != -1) fold_output = layer_output_enum.heightmap;
            else if (command.IndexOf("(color)") != -1) fold_output = layer_output_enum.color;
            else if (command.IndexOf("(splat)") != -1) fold_output = layer_output_enum.splat;
            else if (command.IndexOf("(tree)") != -1) fold_output = layer_output_enum.tree;
            else if (command.IndexOf("(grass)") != -1) fold_output = layer_output_enum.grass;
            else if (command.IndexOf("(object)") != -1) fold_output = layer_output_enum.@object;

            // Without a (true) or (false) tag, fold stays false, so layers of the chosen output
            // are unfolded.
            if (command.IndexOf("(true)") != -1) fold = true;
            else if (command.IndexOf("(false)") != -1) fold = false;
            fold_layers = true;
        }

        // count_prelayer is the shared field, not a local, so loop_prefilter can tell which
        // prelayer it is in. The loop never removes prelayers, so it always advances by one.
        count_prelayer = 0;
        while (count_prelayer < prelayers.Count) {
            prelayer_class prelayer = prelayers[count_prelayer];
            // Auto terrain resolution
            if (resolution_auto) {
                // Every prelayer is sized against terrains[0]. area_old and step_old are copied
                // here, and the image auto-scale calls in loop_prefilter read area_old later in
                // the same iteration. An (asr)(ias) command therefore scales images against the
                // freshly set area.
                if (prelayers[count_prelayer].prearea.resolution_mode == resolution_mode_enum.Automatic) select_automatic_step_resolution(terrains[0], prelayers[count_prelayer].prearea);
                set_area_resolution(terrains[0], prelayers[count_prelayer].prearea);
                prelayers[count_prelayer].prearea.area_old = prelayers[count_prelayer].prearea.area;
                prelayers[count_prelayer].prearea.step_old = prelayers[count_prelayer].prearea.step;
            }

            // The description list is walked only when one of its two tasks is requested. Both are
            // handled in the same pass.
            if (reset_swap_copy || close_all_foldout) {
                for (int count_description = 0; count_description < prelayers[count_prelayer].predescription.description.Count; count_description++) {
                    if (reset_swap_copy) {
                        prelayers[count_prelayer].predescription.description[count_description].swap_text = "S";
                        prelayers[count_prelayer].predescription.description[count_description].swap_select = false;
                        prelayers[count_prelayer].predescription.description[count_description].copy_select = false;
                    }
                    if (close_all_foldout) prelayers[count_prelayer].predescription.description[count_description].foldout = false;
                }
            }

            if (close_all_foldout) prelayers[count_prelayer].prearea.foldout = false;

            // Loop layers
            for (count_layer = 0; count_layer < prelayer.layer.Count; count_layer++) {
                layer_class layer = prelayer.layer[count_layer];
                // A layer is erased when it is inactive, or when the global toggle for its output
                // type is off. For example, a splat layer is erased while splat_output is false,
                // even if the layer itself is active.
                if (erase_deactive) {
                    bool layer_erase = false;
                    if (!layer.active) layer_erase = true;
                    else if ((layer.output != layer_output_enum.color || !color_output)
                        && (layer.output != layer_output_enum.splat || !splat_output)
                        && (layer.output != layer_output_enum.tree || !tree_output)
                        && (layer.output != layer_output_enum.grass || !grass_output)
                        && (layer.output != layer_output_enum.@object || !object_output)
                        && (layer.output != layer_output_enum.heightmap || !heightmap_output)) layer_erase = true;

                    if (layer_erase) {
                        // The erased layer's successor moves into this slot. Decrementing before
                        // continue makes the loop's increment land back on it. For example,
                        // erasing index 2 sets count_layer to 1, and the increment returns it to
                        // 2.
                        erase_layer(prelayer, count_layer, 0, 0, false, true, false);
                        count_layer--;
                        continue;
                    }
                    else {
                        if (layer.output == layer_output_enum.color) {
                            // Inactive color ranges are removed. After each removal,
                            // loop_prefilter_index drops or renumbers the Image-filter color
                            // ranges that select by that index, so the filter still points at the
                            // right output entry.
                            for (count_color_range = 0; count_color_range < layer.color_output.precolor_range.Count; count_color_range++) {                     
                                for (scount_color_range = 0; scount_color_range < layer.color_output.precolor_range[count_color_range].color_range.Count; scount_color_range++) {
                                    if (!layer.color_output.precolor_range[count_color_range].color_range_value.active[scount_color_range]) {
                                        layer.color_output.precolor_range[count_color_range].erase_color_range(scount_color_range);
                                        loop_prefilter_index(layer.prefilter, scount_color_range);
                                        scount_color_range--;
                                    }
                                }
                            }
                        }
                        else if (layer.output == layer_output_enum.splat) {
                            for (count_splat = 0; count_splat < layer.splat_output.splat.Count; count_splat++) {
                                // A splat entry is removed when it is inactive or points past the
                                // splat prototypes of terrains[0]. With 3 prototypes, an entry of
                                // 3 is above the limit of 2 and is erased, and the index is then
                                // stepped back so the shifted entry is checked.
                                if (!layer.splat_output.splat_value.active[count_splat] || layer.splat_output.splat[count_splat] > terrains[0].terrain.terrainData.splatPrototypes.Length - 1) {
                                    layer.splat_output.erase_splat(count_splat);
                                    loop_prefilter_index(layer.prefilter, count_splat);
                                    count_splat--;
                                }
                            }
                            // An Image filter with edge blur adds up its shares per splat prototype.
                            layer.splat_output.splat_calc = new List<float>(new float[terrains[0].terrain.terrainData.splatPrototypes.Length]);
                        }
                        else if (layer.output == layer_output_enum.grass) {
                            // The grass pass works the same way as the splat pass. The range limit
                            // comes from the detail prototypes of terrains[0], and prefilter
                            // select indexes are renumbered after each removal.
                            for (count_grass = 0; count_grass < layer.grass_output.grass_value.active.Count; count_grass++) {
                                if (!layer.grass_output.grass_value.active[count_grass] || layer.grass_output.grass[count_grass].prototypeindex > terrains[0].terrain.terrainData.detailPrototypes.Length - 1) {
                                    layer.grass_output.erase_grass(count_grass);
                                    loop_prefilter_index(layer.prefilter, count_grass);
                                    count_grass--;
                                }
                            }
                        }

                    }
                }

                // Swap and copy selection and every placed counter of the layer are reset, down to
                // each tree and object entry.
                if (reset_swap_copy) {
                    layer.swap_text = "S";
                    layer.swap_select = false;
                    layer.copy_select = false;
                    layer.tree_output.placed = 0;
                    layer.object_output.placed = 0;
                    layer.text_placed = string.Empty;
                    for (int count_tree = 0; count_tree < layer.tree_output.tree.Count; count_tree++) layer.tree_output.tree[count_tree].placed = 0;
                    for (int count_object = 0; count_object < layer.object_output.@object.Count; count_object++) layer.object_output.@object[count_object].placed = 0;
                }

                // Every foldout of the layer is closed, including each tree entry's and each
                // object entry's sub-foldouts.
                if (close_all_foldout) {
                    layer.foldout = false;
                    layer.tree_output.foldout = false;
                    for (int count_tree = 0; count_tree < layer.tree_output.tree.Count; count_tree++) {
                        layer.tree_output.tree[count_tree].foldout = false;
                        layer.tree_output.tree[count_tree].scale_foldout = false;
                        layer.tree_output.tree[count_tree].distance_foldout = false;
                        layer.tree_output.tree[count_tree].data_foldout = false;
                        layer.tree_output.tree[count_tree].precolor_range.foldout = false;
                    }
                    layer.object_output.foldout = false;
                    for (int count_object = 0; count_object < layer.object_output.@object.Count; count_object++) {
                        layer.object_output.@object[count_object].foldout = false;
                        layer.object_output.@object[count_object].data_foldout = false;
                        layer.object_output.@object[count_object].transform_foldout = false;
                        layer.object_output.@object[count_object].settings_foldout = false;
                        layer.object_output.@object[count_object].distance_foldout = false;
                        layer.object_output.@object[count_object].rotation_foldout = false;
                        layer.object_output.@object[count_object].rotation_map_foldout = false;
                    }
                }

                // Inactive layers are skipped unless loop_inactive is set. heightmap_output_layer
                // is still raised only by an active heightmap layer, even when inactive layers are
                // walked.
                if (layer.active || loop_inactive) {
                    if (heightmap_layer) if (layer.active) if (layer.output == layer_output_enum.heightmap) heightmap_output_layer = true;
                    // Folding is decided per layer, and only layers reached through the
                    // active-or-loop_inactive gate are changed.
                    if (fold_layers) {
                        // With fold_layers, layers of the chosen output are folded when fold is
                        // true and unfolded when it is false. All other layers are always folded.
                        if (layer.output == fold_output) {
                            if (fold) layer.foldout = false;
                            else layer.foldout = true;
                        }
                        else layer.foldout = false;
                    }                           
    
                    // count_tree is a shared field that loop_prefilter reads while call_from is 1.
                    // This loop runs for every layer reached here, whatever its output type.
                    for (count_tree = 0; count_tree < layer.tree_output.tree.Count; count_tree++) {
                        if (erase_deactive) {
                            // A tree entry is erased when it is inactive or its prototype index
                            // exceeds the tree prototypes of terrains[0]. The continue skips its
                            // prefilter, and the decrement keeps the shifted entry from being
                            // skipped.
                            if ((!layer.tree_output.tree_value.active[count_tree]) || (layer.tree_output.tree[count_tree].prototypeindex > terrains[0].terrain.terrainData.treePrototypes.Length - 1)) {
                                layer.tree_output.erase_tree(count_tree,this);
                                loop_prefilter_index(layer.prefilter, count_tree);
                                count_tree--;
                                continue;
                            }
                            else erase_deactive_color_range(layer.tree_output.tree[count_tree].precolor_range);
                        }
                        // call_from = 1 tells loop_prefilter that this prefilter belongs to tree
                        // entry count_tree. A foldout search then also opens the layer's
                        // tree_output and that tree.
                        call_from = 1;
                        loop_prefilter(layer.tree_output.tree[count_tree].prefilter, index, fix_database, info_database, loop_inactive, image_auto_scale, texture_resize_null, unload_texture, erase_deactive, store_last_values, reset_swap_copy, check_measure_normal, close_all_foldout, foldout_filter, foldout_subfilter, set_as_default);
                    }

                    // Object entries are handled only on object layers. Each inactive entry is
                    // erased when erase_deactive is set.
                    if (layer.output == layer_output_enum.@object) {
                        for (int count_object = 0; count_object < layer.object_output.@object.Count; count_object++) {
                            if (erase_deactive && (!layer.object_output.object_value.active[count_object])) {
                                // This is the same object_output as layer.object_output. After the
                                // erase, the prefilter select indexes are renumbered and the index
                                // is stepped back.
                                erase_object(prelayers[count_prelayer].layer[count_layer].object_output, count_object);
                                loop_prefilter_index(layer.prefilter, count_object);
                                count_object--;
                                continue;
                            }
                            else {
                                current_object = layer.object_output.@object[count_object];
                                if ((fix_database) || (info_database)) {
                                    // A prelayer index above the last prelayer cannot be resolved.
                                    // A fix_database pass clears the dangling reference by
                                    // setting the index to -1. An info_database pass only
                                    // reports through the counters and leaves the reference
                                    // untouched.
                                    if (current_object.prelayer_created) {
                                        if (current_object.prelayer_index > prelayers.Count - 1) {
                                            if (!info_database) {
                                                Debug.Log("Prelayer reference -> " + current_object.prelayer_index + " not found, erasing reference entry...");
                                                current_object.prelayer_created = false;
                                                current_object.prelayer_index = -1;
                                            }       
                                        }
                                        else {
                                            // A fix_database pass marks the referenced prelayer as
                                            // linked. An info_database pass only increments
                                            // prelayers_linked and leaves the flag alone.
                                            if (!info_database)  prelayers[current_object.prelayer_index].linked = true;
                                            else settings.prelayers_linked ++;
                                        }
                                    }
                                }

                                // Clear parent of unnecessary children
                                if (layer.object_output.object_value.active[count_object]) {
                                    // Children are cleared only for active objects, and only while
                                    // the global object_output toggle is on or inactive entries
                                    // are walked.
                                    if (object_output || loop_inactive) {
                                        if (clear_parent) {
                                            if (create_child_lists) create_object_child_list(current_object);
                                            Transform parent = current_object.parent;
                                            if (parent && current_object.parent_clear) {
                                                int transform_id = parent.gameObject.GetInstanceID();
                                                // GetComponentsInChildren also returns the parent's
                                                // own Transform, so the instance-id test skips it
                                                // and keeps the parent. Destroying a child first
                                                // also destroys its descendants. Unity's bool check
                                                // on child then is false for those, so they are not
                                                // destroyed twice.
                                                Transform[] children = parent.GetComponentsInChildren<Transform>(true);
                                                if (children != null) {
                                                    foreach (Transform child in children) if (child) if ((child.gameObject.GetInstanceID() != transform_id)) GameObject.DestroyImmediate(child.gameObject);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Filter
                    call_from = 0;
                    // call_from was reset to 0 just before this call, so a foldout search here
                    // opens the layer itself and not a tree entry. The layer's prefilter is walked
                    // after its trees and objects.
                    loop_prefilter(layer.prefilter, index, fix_database, info_database, loop_inactive, image_auto_scale, texture_resize_null, unload_texture, erase_deactive, store_last_values, reset_swap_copy, check_measure_normal, close_all_foldout, foldout_filter, foldout_subfilter, set_as_default);
                }
            }
        count_prelayer++;
        }

        // These calls run once, after every prelayer has been walked, so they see link state from
        // the whole project. fix_database is passed to each of them.
        if ((info_database) || (fix_database)) {
            erase_unlinked_prelayer(fix_database);
            erase_unlinked_filter(fix_database);
            erase_unlinked_subfilter(fix_database);
        }
    }




    /// <summary>
    /// Walks every filter of the list, and every subfilter of each filter, reading count_prelayer,
    /// count_layer and count_tree from the fields for editor folding and area lookup.
    /// </summary>
    public virtual void loop_prefilter(prefilter_class prefilter1, int index , bool fix_database , bool info_database, bool loop_inactive,  bool image_auto_scale , bool texture_resize_null, bool unload_texture , bool erase_deactive, bool store_last_values, bool reset_swap_copy, bool check_measure_normal, bool close_all_foldout, bool foldout_filter, bool foldout_subfilter,bool set_as_default) {

        // Loop filters
        if (close_all_foldout) prefilter1.foldout = false;
        // count_filter is a shared field. When an entry is erased, the index is decremented before
        // continue so the entry that moves into its slot is not skipped.
        for (count_filter = 0; count_filter < prefilter1.filter_index.Count; count_filter++) {
            // filter_index holds positions in the shared filter list. A dangling index gives no
            // filter here and is dealt with by the range check of the database passes below.
            filter_class current_filter = prefilter1.filter_index[count_filter] < filter.Count ? filter[prefilter1.filter_index[count_filter]] : null;

            // An inactive filter is removed from this prefilter. An active one keeps only its
            // active color ranges and active curves.
            if (erase_deactive) {
                if (!current_filter.active) {
                    erase_filter(count_filter, prefilter1);
                    count_filter--;
                    continue;
                }
                else {
                    erase_deactive_color_range(current_filter.preimage.precolor_range);
                    erase_deactive_animation_curve(current_filter.precurve_list);
                }
            }

            if (fix_database || info_database) {
                // For a dangling index, an info_database pass only logs it and skips the entry. A
                // fix_database pass also erases the entry and steps the index back.
                if (prefilter1.filter_index[count_filter]  > filter.Count - 1) {
                    Debug.Log("Filter reference -> " + prefilter1.filter_index[count_filter] + " not found, erasing reference entry...");
                    if (!info_database) {
                        erase_filter_reference(prefilter1, count_filter);
                        count_filter--;
                    }
                    continue;
                }
                else if (filter[prefilter1.filter_index[count_filter]].linked) {
                    Debug.Log("Filter double linked -> " + prefilter1.filter_index[count_filter]);
                    if (fix_database) {             
                        filter.Add(new filter_class());
                        filter[filter.Count - 1] = copy_filter(filter[prefilter1.filter_index[count_filter]], true);
                        prefilter1.filter_index[count_filter] = filter.Count - 1;
                        continue;
                    }
                }
                else {
                    // The first reference to a filter marks it linked and adds one to
                    // filters_linked.
                    filter[prefilter1.filter_index[count_filter]].linked = true; 
                    if (filter[prefilter1.filter_index[count_filter]].linked) settings.filters_linked ++;
                }
            }

            // Search for filter last_index and open in prelayer
            if (foldout_filter) {
                // index is compared with the stored filter_index value, a position in the shared
                // filter list, not with count_filter. On a match, every container from the
                // prelayer down to the filter is folded out. get_layer_description returns -1 when
                // the layer has no description group.
                if (prefilter1.filter_index[count_filter]  == index) {
                    int fold_index = get_layer_description(prelayers[count_prelayer], count_layer);
                    if (fold_index != -1) prelayers[count_prelayer].predescription.description[fold_index].foldout = true;
                    prelayers[count_prelayer].foldout = true;
                    prelayers[count_prelayer].layer[count_layer].foldout = true;
                    if (call_from == 1) {
                        prelayers[count_prelayer].layer[count_layer].tree_output.foldout = true;
                        prelayers[count_prelayer].layer[count_layer].tree_output.tree[count_tree].foldout = true;
                    }
                    prefilter1.foldout = true;
                    current_filter.foldout = true;
                }
            }

            // Each curve of the filter is set as its own default.
            if (set_as_default) {
                for (int count_precurve = 0; count_precurve < current_filter.precurve_list.Count; count_precurve++) current_filter.precurve_list[count_precurve].set_as_default();
            }


            if (close_all_foldout) {
                current_filter.foldout = false;
                current_filter.presubfilter.foldout = false;
            }

            if (reset_swap_copy) {
                filter[prefilter1.filter_index[count_filter]].swap_text = "S";
                filter[prefilter1.filter_index[count_filter]].swap_select = false;
                filter[prefilter1.filter_index[count_filter]].copy_select = false;
            }

            // measure_normal is raised as soon as one active Direction filter is found. Nothing
            // here ever sets it back to false.
            if (check_measure_normal) {
                if ((current_filter.active) && (!measure_normal)) {
                    if (current_filter.type == condition_type_enum.Direction)  measure_normal = true;
                }
            }

            if (current_filter.active || loop_inactive) {
                if (image_auto_scale) {
                    if (current_filter.preimage.image_auto_scale) {
                        // Images are scaled against the prelayer's own area_old when its area is
                        // active, and otherwise against the area_old of terrains[0].
                        if (!prelayers[count_prelayer].prearea.active) current_filter.preimage.set_image_auto_scale(terrains[0], terrains[0].prearea.area_old, 0);       
                        else current_filter.preimage.set_image_auto_scale(terrains[0], prelayers[count_prelayer].prearea.area_old, 0);
                    }
                }

                if (unload_texture) {
                    // Unity's bool check skips empty image slots, so only assigned textures are
                    // passed to Resources.UnloadAsset.
                    if (current_filter.preimage.image.Count > 0) {
                        for (int count_texture = 0; count_texture < current_filter.preimage.image.Count; count_texture++) {
                            if (current_filter.preimage.image[count_texture]) Resources.UnloadAsset(current_filter.preimage.image[count_texture]);
                        }
                    }
                }

                // sub_strength_set is cleared here and set again below only if a strength-mode
                // subfilter is walked, so it reflects this pass alone.
                current_filter.sub_strength_set = false;

                // Loop subfilters
                for (count_subfilter = 0; count_subfilter < current_filter.presubfilter.subfilter_index.Count; count_subfilter++) {
                    // As with filters, a subfilter index past the end of the shared list gives
                    // null. The database range check below handles that case.
                    subfilter_class current_subfilter = current_filter.presubfilter.subfilter_index[count_subfilter] < subfilter.Count ? subfilter[current_filter.presubfilter.subfilter_index[count_subfilter]] : null; 

                    if (erase_deactive) {
                        if (!current_subfilter.active) {
                            erase_subfilter(count_subfilter, current_filter.presubfilter);
                            count_subfilter--;
                            continue;
                        }
                        else {
                            erase_deactive_animation_curve(current_subfilter.precurve_list);
                            erase_deactive_color_range(current_subfilter.preimage.precolor_range);
                        }
                    }

                    if (fix_database || info_database) {
                        // Dangling and doubly linked subfilter entries are treated like filter
                        // entries. Only the fix_database pass erases the entry or repoints it to
                        // an appended copy.
                        if (current_filter.presubfilter.subfilter_index[count_subfilter] > subfilter.Count - 1) {
                            Debug.Log("Subfilter reference -> " + current_filter.presubfilter.subfilter_index[count_subfilter] + " not found, erasing reference entry...");
                            if (!info_database) {
                                erase_subfilter_reference(current_filter.presubfilter, count_subfilter);
                                count_subfilter--;
                            }
                            continue;
                        }
                        else {
                            if (subfilter[current_filter.presubfilter.subfilter_index[count_subfilter]].linked) {
                                Debug.Log("Subfilter double linked -> " + current_filter.presubfilter.subfilter_index[count_subfilter]);
                                if (fix_database) {
                                    subfilter.Add(new subfilter_class());
                                    subfilter[subfilter.Count -1] = copy_subfilter(subfilter[current_filter.presubfilter.subfilter_index[count_subfilter]]);
                                    current_filter.presubfilter.subfilter_index[count_subfilter] = subfilter.Count - 1;
                                    continue;
                                }
                            }
                            else {
                                subfilter[current_filter.presubfilter.subfilter_index[count_subfilter]].linked = true;
                                // The subfilter is marked linked. It is counted in
                                // subfilters_linked only while its owning filter is flagged
                                // linked.
                                if (filter[prefilter1.filter_index[count_filter]].linked) settings.subfilters_linked ++;
                            }
                        }
                    }

                    // Search for subfilter last_index and open in prelayer
                    if (foldout_subfilter) {
                        // This matches the filter search, but it compares against subfilter
                        // indexes and also opens the subfilter and its presubfilter container.
                        if (current_filter.presubfilter.subfilter_index[count_subfilter] == index) {
                            int fold_index = get_layer_description(prelayers[count_prelayer], count_layer);
                            if (fold_index != -1) prelayers[count_prelayer].predescription.description[fold_index].foldout = true;
                            prelayers[count_prelayer].foldout = true;
                            prelayers[count_prelayer].layer[count_layer].foldout = true;
                            if (call_from == 1) {
                                prelayers[count_prelayer].layer[count_layer].tree_output.foldout = true;
                                prelayers[count_prelayer].layer[count_layer].tree_output.tree[count_tree].foldout = true;
                            }
                            prefilter1.foldout = true;
                            current_subfilter.foldout = true;
                            current_filter.foldout = true;
                            current_filter.presubfilter.foldout = true;
                        }
                    }

                    // set_as_default runs on both the subfilter's curve and its random curve.
                    if (set_as_default) {
                        current_subfilter.precurve.set_as_default();
                        current_subfilter.prerandom_curve.set_as_default();
                    }

                    if (close_all_foldout) current_subfilter.foldout = false;

                    if (check_measure_normal) {
                        if ((current_subfilter.active) && (!measure_normal)) {
                            if (current_subfilter.type == condition_type_enum.Direction)  measure_normal = true;
                        }
                    }

                    if (reset_swap_copy) {
                        current_subfilter.swap_text = "S";
                        current_subfilter.swap_select = false;
                        current_subfilter.copy_select = false;
                    }

                    if (current_subfilter.active || loop_inactive) {
                        if (image_auto_scale) {
                            if (current_subfilter.preimage.image_auto_scale) {
                                if (!prelayers[count_prelayer].prearea.active) current_subfilter.preimage.set_image_auto_scale(terrains[0], terrains[0].prearea.area_old, 0);       
                                else current_subfilter.preimage.set_image_auto_scale(terrains[0], prelayers[count_prelayer].prearea.area_old, 0);
                            }
                        }

                        // One strength-mode subfilter is enough to set the flag for the whole
                        // filter.
                        if (current_subfilter.mode == subfilter_mode_enum.strength) current_filter.sub_strength_set = true;

                        // Store last values to spare mass texture sampling
                        if (store_last_values) {                                          
                            // The buffers are made once per filter, guarded by
                            // last_value_declared, and only for subfilters that are not in
                            // strength mode. In world mode the row length is area.width / step.x +
                            // 1, so a width of 1024 with a step of 4 gives 257. Otherwise it is
                            // terrain size.x / step.x + 2, so a size of 1000 with a step of 2
                            // gives 502.
                            if (current_subfilter.mode != subfilter_mode_enum.strength) {
                                if (!current_filter.last_value_declared) {
                                    current_filter.last_value_x = new float[1];
                                    if (generate_world_mode) current_filter.last_value_y = new float[(int)(prelayers[count_prelayer].prearea.area.width  / prelayers[count_prelayer].prearea.step.x + 1)];
                                    else current_filter.last_value_y = new float[(int)(terrains[0].size.x / terrains[0].prearea.step.x + 2)];
                                    current_filter.last_pos_x = 4097;
                                    current_filter.last_value_declared = true;
                                }
                            }
                        }         

                        // Unload textures to release memory
                        if (unload_texture) {
                            if (current_subfilter.preimage.image.Count > 0) {
                                for (int count_texture = 0; count_texture < current_subfilter.preimage.image.Count; count_texture++) {
                                    if (current_subfilter.preimage.image[count_texture]) Resources.UnloadAsset(current_subfilter.preimage.image[count_texture]);
                                }
                            }
                        }
                    }
                }
            }
        }
    }




    /// <summary>
    /// Keeps Image filters that select by output index aligned after the entry at index is erased.
    /// Color ranges selecting exactly index are removed, and those above it move down by one. With
    /// entries 0 to 3 and index 1 erased, the range for 1 goes, 2 becomes 1 and 3 becomes 2.
    /// Filters of other types, or not in select mode, are left alone.
    /// </summary>
    public virtual void loop_prefilter_index(prefilter_class prefilter1, int index) {
        for (int count_filter1 = 0; count_filter1 < prefilter1.filter_index.Count; count_filter1++) {
            if (filter[prefilter1.filter_index[count_filter1]].type == condition_type_enum.Image) {
                if (filter[prefilter1.filter_index[count_filter1]].preimage.select_mode == select_mode_enum.select) {
                    for (int count_color_range = 0; count_color_range < filter[prefilter1.filter_index[count_filter1]].preimage.precolor_range.color_range.Count; count_color_range++) {
                        if (filter[prefilter1.filter_index[count_filter1]].preimage.precolor_range.color_range[count_color_range].select_output == index) {
                            filter[prefilter1.filter_index[count_filter1]].preimage.precolor_range.erase_color_range(count_color_range);
                            count_color_range--;
                        }
                        else if (filter[prefilter1.filter_index[count_filter1]].preimage.precolor_range.color_range[count_color_range].select_output > index) filter[prefilter1.filter_index[count_filter1]].preimage.precolor_range.color_range[count_color_range].select_output--;
                    }
                }
            }
        }
    }




    /// <summary>
    /// Puts every filter of the prefilter into free select mode. After that, loop_prefilter_index
    /// no longer alters their color ranges.
    /// </summary>
    public virtual void disable_prefilter_select_mode (prefilter_class prefilter1) {
        for (int count_filter1 = 0; count_filter1 < prefilter1.filter_index.Count; count_filter1++) {
            filter[prefilter1.filter_index[count_filter1]].preimage.select_mode = select_mode_enum.free;
        }
    }




    // Link placed reference to assure save and reload functionality
    //**************************************************************
    public virtual void link_placed_reference() {
        // Without a script_base there is nothing to link, so the method returns early. The loops
        // below expect script_base.prelayers to match this instance index for index, down to
        // layers, trees and objects.
        if (script_base == null) return;
        // These locals hide the shared count fields, so this walk leaves the values that
        // loop_prefilter reads unchanged.
        int count_layer;
        int count_tree;
        int count_object;

        for (int count_prelayer = 0; count_prelayer < prelayers.Count; count_prelayer ++) {
            count_layer = 0;
            while (count_layer < prelayers[count_prelayer].layer.Count) {
                if (prelayers[count_prelayer].layer[count_layer].active) {
                    if (prelayers[count_prelayer].layer[count_layer].output == layer_output_enum.tree) {
                        prelayers[count_prelayer].layer[count_layer].tree_output.placed = 0;
                        // Each active tree layer's placed counters are zeroed, and script_base's
                        // matching tree_output and tree entries are pointed at this instance's
                        // ones through placed_reference.
                        script_base.prelayers[count_prelayer].layer[count_layer].tree_output.placed_reference = prelayers[count_prelayer].layer[count_layer].tree_output;
                        count_tree = 0;
                        while (count_tree < prelayers[count_prelayer].layer[count_layer].tree_output.tree.Count) {
                            prelayers[count_prelayer].layer[count_layer].tree_output.tree[count_tree].placed = 0;
                            script_base.prelayers[count_prelayer].layer[count_layer].tree_output.tree[count_tree].placed_reference = prelayers[count_prelayer].layer[count_layer].tree_output.tree[count_tree];
                            count_tree ++;
                        }
                    }
                    if (prelayers[count_prelayer].layer[count_layer].output == layer_output_enum.@object) {
                        prelayers[count_prelayer].layer[count_layer].object_output.placed = 0;
                        // Object outputs are linked in both directions. script_base points at this
                        // object_output, and this object_output points back at script_base's.
                        script_base.prelayers[count_prelayer].layer[count_layer].object_output.placed_reference = prelayers[count_prelayer].layer[count_layer].object_output;
                        prelayers[count_prelayer].layer[count_layer].object_output.placed_reference = script_base.prelayers[count_prelayer].layer[count_layer].object_output;
                        if (prelayers[count_prelayer].layer[count_layer].object_output.object_mode == object_mode_enum.LinePlacement) {
                            // script_base's first line gets point_length zero vectors in place of
                            // its old points, so the two point lists match in count.
                            script_base.prelayers[count_prelayer].layer[count_layer].object_output.line_placement.line_list[0].points.Clear();
                            for (int i = 0; i < prelayers[count_prelayer].layer[count_layer].object_output.line_placement.line_list[0].point_length; i++) script_base.prelayers[count_prelayer].layer[count_layer].object_output.line_placement.line_list[0].points.Add(new Vector3(0, 0, 0));
                            if (prelayers[count_prelayer].layer[count_layer].object_output.line_placement.preimage.image_auto_scale) {
                                // The first prelayer outside world mode scales against
                                // terrains[0]. Every other case uses the prelayer's own area_old.
                                if (!generate_world_mode && count_prelayer < 1) prelayers[count_prelayer].layer[count_layer].object_output.line_placement.preimage.set_image_auto_scale(terrains[0], terrains[0].prearea.area_old, 0);
                                else   prelayers[count_prelayer].layer[count_layer].object_output.line_placement.preimage.set_image_auto_scale(terrains[0], prelayers[count_prelayer].prearea.area_old, 0);
                            }
                            // line_output is raised whenever an active line-placement layer is
                            // found.
                            line_output = true;
                        }
                        count_object = 0;
                        while (count_object < prelayers[count_prelayer].layer[count_layer].object_output.@object.Count) {
                            prelayers[count_prelayer].layer[count_layer].object_output.@object[count_object].placed = 0;
                            script_base.prelayers[count_prelayer].layer[count_layer].object_output.@object[count_object].placed_reference = prelayers[count_prelayer].layer[count_layer].object_output.@object[count_object];
                            count_object ++;
                        }
                    }
                }
                count_layer ++;
            }
        }
    }




    /// <summary>
    /// Builds lines for every object layer of one prelayer that is in LinePlacement mode. Layers
    /// are not checked for being active here.
    /// </summary>
    public virtual void line_generate(int count_prelayer) {
        int count_layer;
        count_layer = 0;
        while (count_layer < prelayers[count_prelayer].layer.Count) {
            if (prelayers[count_prelayer].layer[count_layer].output == layer_output_enum.@object) {
                if (prelayers[count_prelayer].layer[count_layer].object_output.object_mode == object_mode_enum.LinePlacement) {
                    create_object_line(prelayers[count_prelayer].layer[count_layer].object_output);
                }
            }
            count_layer ++;
        }

    }




    /// <summary>
    /// Removes inactive color ranges in place. The index is stepped back after each removal so the
    /// range that shifts into the slot is still tested.
    /// </summary>
    public virtual void erase_deactive_color_range(precolor_range_class precolor_range) {
        for (int count_color_range = 0; count_color_range < precolor_range.color_range.Count; count_color_range++) {
            if (!precolor_range.color_range_value.active[count_color_range]) {
                precolor_range.erase_color_range(count_color_range);
                count_color_range--;
            }
        }
    }



    /// <summary>
    /// Removes inactive curves through erase_animation_curve, using the same step-back pattern so
    /// no curve is skipped.
    /// </summary>
    public virtual void erase_deactive_animation_curve(List<animation_curve_class> precurve_list) {
        for (int count_curve = 0; count_curve < precurve_list.Count; count_curve++) {
            if (!precurve_list[count_curve].active) {
                erase_animation_curve(precurve_list, count_curve);
                count_curve--;
            }
        }
    }



    /// <summary>
    /// Destroys every descendant of the object's parent when parent_clear is set, and keeps the
    /// parent itself, as loop_prelayer does. The null check also skips children already destroyed
    /// along with an earlier one.
    /// </summary>
    public virtual void clear_parent_object(object_class current_object1) {
        Transform parent = current_object1.parent;
        if (parent != null) {
            if (current_object1.parent_clear) {
                int transform_id = parent.gameObject.GetInstanceID();
                Transform[] children = parent.GetComponentsInChildren<Transform>(true);
                if (children != null) {
                    foreach (Transform child in children) if (child != null) if ((child.gameObject.GetInstanceID() != transform_id)) GameObject.DestroyImmediate(child.gameObject);
                }
            }
        }
    }



    /// <summary>
    /// Unloads the images of every entry in the shared filter and subfilter lists, linked or not.
    /// </summary>
    public virtual void unload_textures1() {
        int count_texture;
        for (int count_filter = 0; count_filter < filter.Count; count_filter++) {
            count_texture = 0;
            while (count_texture < filter[count_filter].preimage.image.Count) {
                if (filter[count_filter].preimage.image[count_texture]) Resources.UnloadAsset(filter[count_filter].preimage.image[count_texture]);
                count_texture ++;
            }
        }
        for (int count_subfilter = 0; count_subfilter < subfilter.Count; count_subfilter++) {
            count_texture = 0;
            while (count_texture < subfilter[count_subfilter].preimage.image.Count) {
                if (subfilter[count_subfilter].preimage.image[count_texture]) Resources.UnloadAsset(subfilter[count_subfilter].preimage.image[count_texture]);
                count_texture ++;
            }
        }
        for (int count_terrain = 0; count_terrain < terrains.Count; count_terrain++) {
            // For terrains that have splat prototypes, the splat_alpha references are only set to
            // null, not unloaded.
            if (terrains[count_terrain].terrain.terrainData.splatPrototypes.Length > 0) {
                for (int count_alpha = 0; count_alpha < terrains[count_terrain].splat_alpha.Length; count_alpha++) if (terrains[count_terrain].splat_alpha[count_alpha]) terrains[count_terrain].splat_alpha[count_alpha] = null;
            }
        }
    }




    // Layer loop
    //***************************************
    public virtual void loop_layer(layer_class layer, int command) {
        for (int count_object = 0; count_object < layer.object_output.@object.Count; count_object++) {
            object_class @object = layer.object_output.@object[count_object];
            if (@object.prelayer_created) {
                if (command == 1) {
                    add_prelayer(false);
                    int prelayer_last = prelayers.Count - 1;
                    prelayers[prelayer_last] = copy_prelayer(prelayers[@object.prelayer_index],true);
                    @object.prelayer_index = prelayer_last;
                    prelayers[prelayer_last].index = prelayer_last;
                    prelayers[prelayer_last].set_prelayer_text();
                    for (int count_layer = 0; count_layer < prelayers[prelayer_last].layer.Count; count_layer++) loop_layer(prelayers[prelayer_last].layer[count_layer], 1);
                }
                else if (command == -1) erase_prelayer(@object.prelayer_index);
            }
        }
    }




    public virtual void loop_object_copy(object_class @object) {
        // Clears copy state in the object's own prelayer and, through loop_layer_copy's recursion,
        // in every prelayer nested below it.
        if (@object.prelayer_created) {
            for (int count_layer = 0; count_layer < prelayers[@object.prelayer_index].layer.Count; count_layer++) loop_layer_copy(prelayers[@object.prelayer_index].layer[count_layer]);
        }
    }




    /// <summary>
    /// Clears swap and copy selection, resets swap_text to "S", and zeroes placed counters on the
    /// layer, its objects, color ranges and trees. It recurses into the prelayer of each object
    /// that owns one.
    /// </summary>
    public virtual void loop_layer_copy(layer_class  layer) {
        for (int count_object = 0; count_object < layer.object_output.@object.Count; count_object++) {
            layer.object_output.@object[count_object].swap_select = false;
            layer.object_output.@object[count_object].copy_select = false;
            layer.object_output.@object[count_object].swap_text = "S";
            layer.object_output.@object[count_object].placed = 0;
            layer.object_output.placed = 0;
            if (layer.object_output.@object[count_object].prelayer_created) {
                int prelayer_index = layer.object_output.@object[count_object].prelayer_index;
                for (int count_layer = 0; count_layer < prelayers[prelayer_index].layer.Count; count_layer++) loop_layer_copy(prelayers[prelayer_index].layer[count_layer]);
            }
        }
        int count_color_range;
        for (int count_precolor_range = 0; count_precolor_range < layer.color_output.precolor_range.Count; count_precolor_range++) {
            count_color_range = 0;
            while (count_color_range < layer.color_output.precolor_range[count_precolor_range].color_range.Count) {
                layer.color_output.precolor_range[count_precolor_range].color_range[count_color_range].swap_select = false;
                layer.color_output.precolor_range[count_precolor_range].color_range[count_color_range].copy_select = false;
                layer.color_output.precolor_range[count_precolor_range].color_range[count_color_range].swap_text = "S";
                count_color_range ++;
            }
        }
        for (int count_tree = 0; count_tree < layer.tree_output.tree.Count; count_tree++) {
            layer.tree_output.tree[count_tree].swap_select = false;
            layer.tree_output.tree[count_tree].copy_select = false;
            layer.tree_output.tree[count_tree].swap_text = "S";
            layer.tree_output.placed = 0;
            layer.tree_output.tree[count_tree].placed = 0;
            layer.tree_output.tree[count_tree].placed = 0;
        }
        layer.swap_select = false;
        layer.copy_select = false;
        layer.swap_text = "S";
    }



    /// <summary>
    /// Returns the index of the first placed position within min_distance_rot_x on x and
    /// min_distance_rot_z on z, with y ignored, or -1 if there is none. Placed (12,5,7) against
    /// (10,0,10) with limits 3 and 3 gives offsets of -2 and 3 on x and z, so it matches.
    /// objects_placed_rot is not read.
    /// </summary>
    public virtual int check_object_rotate(List<Vector3> objects_placed, List<Vector3> objects_placed_rot, Vector3 position, int min_distance_rot_x, int min_distance_rot_z) {
        Vector3 offset;
        for (int count_position = 0; count_position < objects_placed.Count; count_position++) {
            offset = position - objects_placed[count_position];
            if (Mathf.Abs(offset.x) <= min_distance_rot_x) if (Mathf.Abs(offset.z) <= min_distance_rot_z) return count_position;
        }    
        return -1;
    }



    public virtual bool check_object_distance (List<distance_class> object_placed_list) {
        float distance;

        // A new position is rejected only when it is closer than both its own min_distance.x and
        // the placed entry's. The smaller of the two limits therefore decides. With limits of 5
        // and 3, a distance of 4 passes. The list is scanned newest first.
        for (int count_position = object_placed_list.Count - 1; count_position >= 0; count_position--) {
            distance = Vector3.Distance(object_info.position, object_placed_list[count_position].position);
            if (distance < object_info.min_distance.x) if (distance < object_placed_list[count_position].min_distance.x) return false;
        }
        // On acceptance, the position and spacing data of the shared object_info field are
        // recorded, so later calls test against this object too.
        object_placed_list.Add(new distance_class());
        object_placed_list[object_placed_list.Count -1].position = object_info.position;
        object_placed_list[object_placed_list.Count -1].rotation = object_info.rotation;
        object_placed_list[object_placed_list.Count -1].min_distance = object_info.min_distance; 
        object_placed_list[object_placed_list.Count -1].min_distance_rotation_group = object_info.min_distance_rotation_group; 
        object_placed_list[object_placed_list.Count -1].distance_rotation = object_info.distance_rotation;
        object_placed_list[object_placed_list.Count -1].distance_mode = object_info.distance_mode;
        object_placed_list[object_placed_list.Count -1].rotation_group = object_info.rotation_group;
        return true;
    }



    /// <summary>
    /// Replaces the first subfilter_index entry equal to subfilter.Count, one past the last valid
    /// position, with subfilter_index, then stops. With 8 subfilters, the first stored 8 becomes
    /// the given index, and any later 8s are left alone.
    /// </summary>
    public virtual void relink_subfilter_index(int subfilter_index) {
        for (int count_filter = 0; count_filter < filter.Count; count_filter ++) {
            for (int count_subfilter = 0; count_subfilter < filter[count_filter].presubfilter.subfilter_index.Count; count_subfilter ++) {
                if (filter[count_filter].presubfilter.subfilter_index[count_subfilter] == subfilter.Count) {
                    filter[count_filter].presubfilter.subfilter_index[count_subfilter] = subfilter_index;
                    return;
                }
            }
        }
    }



    /// <summary>
    /// Replaces the first filter_index entry equal to filter.Count, then returns. Each layer is
    /// searched in its own prefilter first, then in its tree entries' prefilters, in prelayer and
    /// layer order.
    /// </summary>
    public virtual void relink_filter_index(int filter_index) {
        int count_filter;
        for (int count_prelayer = 0; count_prelayer < prelayers.Count; count_prelayer ++) {
            for (int count_layer = 0; count_layer < prelayers[count_prelayer].layer.Count; count_layer++) {
                count_filter = 0;
                while (count_filter < prelayers[count_prelayer].layer[count_layer].prefilter.filter_index.Count) {
                    if (prelayers[count_prelayer].layer[count_layer].prefilter.filter_index[count_filter] == filter.Count) {
                        prelayers[count_prelayer].layer[count_layer].prefilter.filter_index[count_filter] = filter_index;
                        return;
                    }
                    count_filter ++;
                }
                for (int count_tree = 0; count_tree < prelayers[count_prelayer].layer[count_layer].tree_output.tree.Count; count_tree++) {
                    count_filter = 0;
                    while (count_filter < prelayers[count_prelayer].layer[count_layer].tree_output.tree[count_tree].prefilter.filter_index.Count) {
                        if (prelayers[count_prelayer].layer[count_layer].tree_output.tree[count_tree].prefilter.filter_index[count_filter] == filter.Count) {
                            prelayers[count_prelayer].layer[count_layer].tree_output.tree[count_tree].prefilter.filter_index[count_filter] = filter_index;
                            return;
                        }      
                        count_filter ++;
                    }
                }
            }
        }
    }
}
