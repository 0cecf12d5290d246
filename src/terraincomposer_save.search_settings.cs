/*
 * Keeps a terrain tool's layer graph, selection state and terrain settings consistent with each
 * other and with the Unity terrains. The link searches walk prelayers to layers to prefilter index
 * lists and tree outputs, and filters to subfilter index lists, setting linked flags. Those flags
 * are cleared by the reset_link methods and read by the erase_unlinked methods, so cleanup runs as
 * reset, search, then report or erase. The swap and copy searches find the first entry flagged
 * swap_select or copy_select and either store where it is in shared fields or return it. The
 * remaining methods convert between real resolutions and popup list indices, read terrain data
 * into terrain_class according to tags in a command string, and recompute per-area sample steps.
 */
using UnityEngine;

public partial class terraincomposer_save  : MonoBehaviour{
	
	/// <summary>
	/// Scans every prelayer's layers, checking each layer's own prefilter list and then each tree's
	/// prefilter list, for a reference to filter_index. On the first match it marks that filter
	/// linked and returns true at once. A miss returns false but does not clear the flag, so a true
	/// left from an earlier pass stays unless reset_link_filter ran first.
	/// </summary>
	public virtual bool search_filter_index(int filter_index){
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){
				for(int f = 0; f < prelayers[w].layer[l].prefilter.filter_index.Count; f++){
					if(prelayers[w].layer[l].prefilter.filter_index[f] == filter_index){
						filter[filter_index].linked = true;
					 	return true;		
					}				
				}
				// Tree prefilters are checked for every layer, whatever its output type, so a
				// filter kept only by a tree entry still counts as linked.
				for(int t = 0; t < prelayers[w].layer[l].tree_output.tree.Count;t++){
					for(int f = 0; f < prelayers[w].layer[l].tree_output.tree[t].prefilter.filter_index.Count; f++){
						if(prelayers[w].layer[l].tree_output.tree[t].prefilter.filter_index[f] == filter_index){
							filter[filter_index].linked = true;
						 	return true;		
						}				
					}				
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same pattern one level down: a subfilter counts as linked when any filter's presubfilter
	/// list holds its index. The subfilter list is indexed only on a match.
	/// </summary>
	public virtual bool search_subfilter_index(int subfilter_index){
		for(int w = 0; w < filter.Count; w++){
			for(int l = 0; l < filter[w].presubfilter.subfilter_index.Count; l++){
					if(filter[w].presubfilter.subfilter_index[l] == subfilter_index){
						subfilter[subfilter_index].linked = true;
					 	return true;		
					}				
			}				
		}
		
		return false;
	}
	
	/// <summary>
	/// Clears every prelayer flag so the next erase_unlinked_prelayer pass sees only prelayers
	/// marked again after this call.
	/// </summary>
	public virtual void reset_link_prelayer(){
		for(int l = 0; l < prelayers.Count; l++)
			prelayers[l].linked = false;
	}
		
	/// <summary>
	/// Must run before the search_filter_index pass, because that search only ever sets flags to
	/// true.
	/// </summary>
	public virtual void reset_link_filter(){
		for(int l = 0; l < filter.Count; l++)
			filter[l].linked = false;
	}
	
	/// <summary>
	/// Clears every subfilter flag ahead of a search_subfilter_index pass, for the same reason as
	/// the filter reset.
	/// </summary>
	public virtual void reset_link_subfilter(){
		for(int l = 0; l < subfilter.Count; l++)
			subfilter[l].linked = false;
	}
	
	/// <summary>
	/// With erase false it only logs unlinked prelayers; with erase true it removes them. The loop
	/// starts at 1, so prelayer 0 is never reported or erased whatever its flag.
	/// </summary>
	public virtual void erase_unlinked_prelayer(bool erase){
		for(int l = 1; l < prelayers.Count; l++){
			if(!prelayers[l].linked){
				if(erase){
					Debug.Log("Erasing unlinked Prelayer -> " + l);
					erase_prelayer(l);
					// Stepping l back makes the loop test the same index again, so an entry that
					// moves into that slot after removal is not skipped.
					l--;
				}
				else{
					Debug.Log("Unlinked Prelayer -> " + l);
				}
			}
		}
	}
		
	/// <summary>
	/// Unlike the prelayer pass this starts at index 0, so every filter can be reported or erased.
	/// </summary>
	public virtual void erase_unlinked_filter(bool erase){
		
		for(int l = 0; l < filter.Count; l++){
			if(!filter[l].linked){
				if(erase){
					Debug.Log("Erasing unlinked Filter -> " + l);
					erase_filter_unlinked(l);
					// Re-tests the same index after removal so the entry that takes its place is
					// still checked.
					l--;
				}
				else{
					Debug.Log("Unlinked Filter -> " + l);
				}
			}
		}
	}
	
	/// <summary>
	/// Same report-or-erase pass over subfilters, starting at index 0 and relying on flags set by
	/// search_subfilter_index.
	/// </summary>
	public virtual void erase_unlinked_subfilter(bool erase){
		
		for(int l = 0; l < subfilter.Count; l++){
			if(!subfilter[l].linked){
				if(erase){
					Debug.Log("Erasing unlinked Subfilter -> " + l);
					erase_subfilter_unlinked(l);
					l--;
				}
				else{
					Debug.Log("Unlinked subfilter -> " + l);
				}
			}
		}
	}
	
	/// <summary>
	/// Re-rolls the random image choice for the current prelayer only. For each layer it visits
	/// every filter in the layer's prefilter list, plus, for tree-output layers, every filter in
	/// each tree's prefilter list, and updates that filter and all of its subfilters. A filter
	/// referenced twice is re-rolled twice.
	/// </summary>
	public virtual void select_image_prelayer(){
	
		filter_class current_filter;
		
		for(int m = 0; m < prelayer.layer.Count; m++){
		
			for(int f = 0; f < prelayer.layer[m].prefilter.filter_index.Count; f++){
				
				current_filter = filter[prelayer.layer[m].prefilter.filter_index[f]];
				select_image_filter(current_filter);
					
				select_image_subfilter(current_filter);
				
			}
		
			// Tree prefilters are visited only when the layer's output is tree, unlike
			// search_filter_index, which checks them for every layer.
			if(prelayer.layer[m].output == layer_output_enum.tree){
				for(int t = 0; t < prelayer.layer[m].tree_output.tree.Count; t++){
			
					for(int f = 0; f < prelayer.layer[m].tree_output.tree[t].prefilter.filter_index.Count; f++){
					
						current_filter = filter[prelayer.layer[m].tree_output.tree[t].prefilter.filter_index[f]];
						select_image_filter(current_filter);
						
						select_image_subfilter(current_filter);
				
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Changes nothing unless the filter is an Image condition whose list mode is Random; any other
	/// mode keeps the current image_number.
	/// </summary>
	public virtual void select_image_filter(filter_class current_filter){
	
		if(current_filter.type == condition_type_enum.Image){
			if(current_filter.preimage.image_list_mode == list_condition_enum.Random){
				// The integer overload of Random.Range excludes its upper bound, so with 3 images
				// the result is 0, 1 or 2, always a valid index.
				current_filter.preimage.image_number = Random.Range(0, current_filter.preimage.image.Count);
			}
		}
	
	}
	
	/// <summary>
	/// Looks up each subfilter through the filter's index list and applies the same Random image
	/// rule as select_image_filter.
	/// </summary>
	public virtual void select_image_subfilter(filter_class current_filter){
	
		subfilter_class current_subfilter;
		
		for(int s = 0; s < current_filter.presubfilter.subfilter_index.Count; s++){
		
			current_subfilter = subfilter[current_filter.presubfilter.subfilter_index[s]];
			if(current_subfilter.type == condition_type_enum.Image){
				if(current_subfilter.preimage.image_list_mode == list_condition_enum.Random){
					current_subfilter.preimage.image_number = Random.Range(0, current_subfilter.preimage.image.Count);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns the index of the first filter flagged for swapping, or -1 when none is flagged.
	/// </summary>
	public virtual int search_filter_swap(){
		for(int f = 0; f < filter.Count; f++){
			if(filter[f].swap_select){
				return f;			
			}
		}
		return -1;
	}
	
	
	/// <summary>
	/// Returns the index of the first filter flagged for copying, or -1 when none is.
	/// </summary>
	public virtual int search_filter_copy(){
		for(int f = 0; f < filter.Count; f++){
			if(filter[f].copy_select){
				return f;			
			}
		}
		return -1;
	}
	
	
	/// <summary>
	/// Returns the index of the first subfilter flagged for swapping, or -1 when none is.
	/// </summary>
	public virtual int search_subfilter_swap(){
		for(int f = 0; f < subfilter.Count; f++){
			if(subfilter[f].swap_select){
				return f;			
			}
		}
		return -1;
	}
	
	
	/// <summary>
	/// Returns the index of the first subfilter flagged for copying. When none is found it also
	/// clears copy_subfilter_select before returning -1, which the other three index searches do
	/// not do.
	/// </summary>
	public virtual int search_subfilter_copy(){
		for(int f = 0; f < subfilter.Count; f++){
			if(subfilter[f].copy_select){
				return f;			
			}
		}
		copy_subfilter_select = false;
		return -1;
	}
	
		
	
	/// <summary>
	/// Stores the prelayer and layer indices of the first layer flagged for swapping. When nothing
	/// is flagged both fields keep their previous values.
	/// </summary>
	public virtual void search_layer_swap(){
		
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){
				if(prelayers[w].layer[l].swap_select){
					swap_prelayer_index = w;
					swap_layer_index = l;
					return;
				}
			}
			
		}
	}
	
	
	/// <summary>
	/// Stores the position of the first layer flagged for copying in copy_prelayer_index and
	/// copy_layer_index, leaving both unchanged when none is flagged.
	/// </summary>
	public virtual void search_layer_copy(){
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){
				if(prelayers[w].layer[l].copy_select){
					copy_prelayer_index = w;
					copy_layer_index = l;
					return;			
				}
			}
		}
	}
	
	/// <summary>
	/// Finds the first description flagged for swapping and records its prelayer and its position
	/// in that prelayer's description list.
	/// </summary>
	public virtual void search_description_swap(){
		for(int p = 0; p < prelayers.Count; p++){
			for(int d = 0; d < prelayers[p].predescription.description.Count; d++){
				if(prelayers[p].predescription.description[d].swap_select){
					swap_description_prelayer_index = p;
					swap_description_position = d;		
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Copy counterpart of search_description_swap; its fields also keep old values when no
	/// description is flagged.
	/// </summary>
	public virtual void search_description_copy(){
		for(int p = 0; p < prelayers.Count; p++){
			for(int d = 0; d < prelayers[p].predescription.description.Count; d++){
				if(prelayers[p].predescription.description[d].copy_select){
					copy_description_prelayer_index = p;
					copy_description_position = d;		
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Records the object_output that holds the flagged object, together with the object's
	/// position, so the swap can later address the object through its containing output.
	/// </summary>
	public virtual void search_object_swap(){
		
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){				
				for(int o = 0; o < prelayers[w].layer[l].object_output.@object.Count; o++){
					if(prelayers[w].layer[l].object_output.@object[o].swap_select){
						swap_object_output = prelayers[w].layer[l].object_output;
						swap_object_number = o;
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first object flagged for copying from its list. When none is flagged a newly
	/// constructed object_class comes back, so the result is never null.
	/// </summary>
	public virtual object_class search_object_copy(){
		
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){				
				for(int o = 0; o < prelayers[w].layer[l].object_output.@object.Count; o++){
					if(prelayers[w].layer[l].object_output.@object[o].copy_select){
						return prelayers[w].layer[l].object_output.@object[o];
					}
				}
			}
		}
		return new object_class();
	}
	
	public virtual void search_tree_swap(){
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){				
				for(int t = 0; t < prelayers[w].layer[l].tree_output.tree.Count; t++){
					if(prelayers[w].layer[l].tree_output.tree[t].swap_select){
						swap_tree_output = prelayers[w].layer[l].tree_output;
						swap_tree_position = t;
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first tree flagged for copying, or a new tree_class built with script and false
	/// when none is.
	/// </summary>
	public virtual tree_class search_tree_copy(){
	
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){				
				for(int t = 0; t < prelayers[w].layer[l].tree_output.tree.Count; t++){
					if(prelayers[w].layer[l].tree_output.tree[t].copy_select){
						return prelayers[w].layer[l].tree_output.tree[t];
					}
				}
			}
		}

		return new tree_class(script, false);
	}
	
	/// <summary>
	/// Searches color ranges in a fixed order: layer color outputs, tree color ranges, filter
	/// images, subfilter images, patterns, then the texture tool. The first flagged range wins, and
	/// both its owning precolor_range and its index are stored. When nothing is flagged both fields
	/// stay unchanged.
	/// </summary>
	public virtual void search_color_range_swap(){
		//Layers
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){
				//Color range	
				for(int p = 0; p < prelayers[w].layer[l].color_output.precolor_range.Count; p++){
					for(int c = 0; c < prelayers[w].layer[l].color_output.precolor_range[p].color_range.Count; c++){
						if(prelayers[w].layer[l].color_output.precolor_range[p].color_range[c].swap_select){
							swap_precolor_range = prelayers[w].layer[l].color_output.precolor_range[p];
							swap_color_range_number = c;
							return;
						}
					}
				}
				for(int t = 0; t < prelayers[w].layer[l].tree_output.tree.Count; t++){
					for(int c = 0; c < prelayers[w].layer[l].tree_output.tree[t].precolor_range.color_range.Count; c++){
						if(prelayers[w].layer[l].tree_output.tree[t].precolor_range.color_range[c].swap_select){
							swap_precolor_range = prelayers[w].layer[l].tree_output.tree[t].precolor_range;
							swap_color_range_number = c;
							return;
						}
					}
				}
			}
		}
		
		//Filters
		for(int f = 0; f < filter.Count; f++){
			for(int c = 0; c < filter[f].preimage.precolor_range.color_range.Count; c++){
				if(filter[f].preimage.precolor_range.color_range[c].swap_select){
					swap_precolor_range = filter[f].preimage.precolor_range;
					swap_color_range_number = c;
					return;
				}
			}
		}
		
		//Subfilters
		for(int s = 0; s < subfilter.Count; s++){
			for(int c = 0; c < subfilter[s].preimage.precolor_range.color_range.Count; c++){
				if(subfilter[s].preimage.precolor_range.color_range[c].swap_select){
					swap_precolor_range = subfilter[s].preimage.precolor_range;
					swap_color_range_number = c;
					return;
				}
			}
		}
		
		//Patterns
		for(int t = 0; t < pattern_tool.patterns.Count; t++){
			for(int c = 0; c < pattern_tool.patterns[t].precolor_range.color_range.Count; c++){
				if(pattern_tool.patterns[t].precolor_range.color_range[c].swap_select){
					swap_precolor_range = pattern_tool.patterns[t].precolor_range;
					swap_color_range_number = c;
					return;
				}
			}
		}
		//Texture
		for(int c = 0; c < texture_tool.precolor_range.color_range.Count; c++){
			if(texture_tool.precolor_range.color_range[c].swap_select){
				swap_precolor_range = texture_tool.precolor_range;
				swap_color_range_number = c;
				// This is the last group, so leaving the loop ends the method just like the
				// returns above.
				break;
			}
		}
	}
	
	/// <summary>
	/// Uses the same search order as search_color_range_swap but returns the flagged color range
	/// itself, or a new color_range_class when none is flagged.
	/// </summary>
	public virtual color_range_class search_color_range_copy(){
		//Layers
		for(int w = 0; w < prelayers.Count; w++){
			for(int l = 0; l < prelayers[w].layer.Count; l++){
				//Color range	
				for(int p = 0; p < prelayers[w].layer[l].color_output.precolor_range.Count; p++){
					for(int c = 0; c < prelayers[w].layer[l].color_output.precolor_range[p].color_range.Count; c++){
						if(prelayers[w].layer[l].color_output.precolor_range[p].color_range[c].copy_select){
							return prelayers[w].layer[l].color_output.precolor_range[p].color_range[c];
						}
					}
				}
				for(int t = 0; t < prelayers[w].layer[l].tree_output.tree.Count; t++){
					for(int c = 0; c < prelayers[w].layer[l].tree_output.tree[t].precolor_range.color_range.Count; c++){
						if(prelayers[w].layer[l].tree_output.tree[t].precolor_range.color_range[c].copy_select){
							return prelayers[w].layer[l].tree_output.tree[t].precolor_range.color_range[c];
						}
					}
				}
			}
		}
		
		//Filters
		for(int f = 0; f < filter.Count; f++){
			for(int c = 0; c < filter[f].preimage.precolor_range.color_range.Count; c++){
				if(filter[f].preimage.precolor_range.color_range[c].copy_select){
					return filter[f].preimage.precolor_range.color_range[c];
				}
			}
		}
		
		//Subfilters
		for(int s = 0; s < subfilter.Count; s++){
			for(int c = 0; c < subfilter[s].preimage.precolor_range.color_range.Count; c++){
				if(subfilter[s].preimage.precolor_range.color_range[c].copy_select){
					return subfilter[s].preimage.precolor_range.color_range[c];
				}
			}
		}
		
		//Patterns
		for(int t = 0; t < pattern_tool.patterns.Count; t++){
			for(int c = 0; c < pattern_tool.patterns[t].precolor_range.color_range.Count; c++){
				if(pattern_tool.patterns[t].precolor_range.color_range[c].copy_select){
					return pattern_tool.patterns[t].precolor_range.color_range[c];
				}
			}
		}
		//Texture
		for(int c = 0; c < texture_tool.precolor_range.color_range.Count; c++){
			if(texture_tool.precolor_range.color_range[c].copy_select){
				return texture_tool.precolor_range.color_range[c];
			}
		}
		
		return new color_range_class();
	}
	
	/// <summary>
	/// Maps the powers of two 32 to 4096 onto list positions 0 to 7, one step per doubling, so 512
	/// gives 4. Any other value, including a power of two outside that range, gives -1.
	/// </summary>
	public virtual int get_import_resolution_to_list(int resolution){
	
		int resolution_index = -1;
	
		switch(resolution){
			case 32: 
				resolution_index = 0; 
				break;
			case 64: 
				resolution_index = 1; 
				break;
			case 128: 
				resolution_index = 2; 
				break;
			case 256: 
				resolution_index = 3; 
				break;
			case 512: 
				resolution_index = 4; 
				break;
			case 1024: 
				resolution_index = 5; 
				break;
			case 2048: 
				resolution_index = 6; 
				break;
			case 4096: 
				resolution_index = 7; 
				break;
		}
	 	
		 return resolution_index;
	}
	
	/// <summary>
	/// Inverse of get_import_resolution_to_list: 0 to 7 give 32 to 4096, so 4 gives 512, and any
	/// other index gives -1.
	/// </summary>
	public virtual int set_import_resolution_from_list(int resolution_index){
		
		int resolution = -1;

		switch(resolution_index){
			case 0: 
				resolution = 32; 
				break;
			case 1: 
				resolution = 64; 
				break;
			case 2: 
				resolution = 128; 
				break;
			case 3: 
				resolution = 256; 
				break;
			case 4: 
				resolution = 512; 
				break;
			case 5: 
				resolution = 1024; 
				break;
			case 6: 
				resolution = 2048; 
				break;
			case 7: 
				resolution = 4096; 
				break;
		}
	
		return resolution;
	}	

	
	/// <summary>
	/// Sets the popup list positions from the stored resolutions. Values that are not listed leave
	/// the matching list field as it was.
	/// </summary>
	public virtual void get_terrain_resolution_to_list(terrain_class preterrain){
	
		// Heightmap sizes are a power of two plus one and are listed largest first: 4097 is 0 and
		// 33 is 7, so 513 gives 3.
		switch(preterrain.heightmap_resolution){
			case 4097: 
				preterrain.heightmap_resolution_list = 0; 
				break;
			case 2049: 
				preterrain.heightmap_resolution_list = 1; 
				break;
			case 1025: 
				preterrain.heightmap_resolution_list = 2; 
				break;
			case 513: 
				preterrain.heightmap_resolution_list = 3; 
				break;
			case 257: 
				preterrain.heightmap_resolution_list = 4; 
				break;
			case 129: 
				preterrain.heightmap_resolution_list = 5; 
				break;
			case 65: 
				preterrain.heightmap_resolution_list = 6; 
				break;
			case 33: 
				preterrain.heightmap_resolution_list = 7; 
				break;
		}

		// Splatmap sizes are listed largest first, from 2048 at 0 down to 16 at 7.
		switch(preterrain.splatmap_resolution){
			case 2048: 
				preterrain.splatmap_resolution_list = 0; 
				break;
			case 1024: 
				preterrain.splatmap_resolution_list = 1; 
				break;
			case 512: 
				preterrain.splatmap_resolution_list = 2; 
				break;
			case 256: 
				preterrain.splatmap_resolution_list = 3; 
				break;
			case 128: 
				preterrain.splatmap_resolution_list = 4; 
				break;
			case 64: 
				preterrain.splatmap_resolution_list = 5; 
				break;
			case 32: 
				preterrain.splatmap_resolution_list = 6; 
				break;
			case 16: 
				preterrain.splatmap_resolution_list = 7; 
				break;
		}

		switch(preterrain.basemap_resolution){
			case 2048: 
				preterrain.basemap_resolution_list = 0; 
				break;
			case 1024: 
				preterrain.basemap_resolution_list = 1; 
				break;
			case 512: 
				preterrain.basemap_resolution_list = 2; 
				break;
			case 256: 
				preterrain.basemap_resolution_list = 3; 
				break;
			case 128: 
				preterrain.basemap_resolution_list = 4; 
				break;
			case 64: 
				preterrain.basemap_resolution_list = 5; 
				break;
			case 32: 
				preterrain.basemap_resolution_list = 6; 
				break;
			case 16: 
				preterrain.basemap_resolution_list = 7; 
				break;
		}
		
		// Detail patch sizes are listed smallest first, the reverse of the lists above: 8 is 0 and
		// 128 is 4.
		switch(preterrain.detail_resolution_per_patch){
			case 128: 
				preterrain.detail_resolution_per_patch_list = 4; 
				break;
			case 64: 
				preterrain.detail_resolution_per_patch_list = 3; 
				break;
			case 32: 
				preterrain.detail_resolution_per_patch_list = 2; 
				break;
			case 16: 
				preterrain.detail_resolution_per_patch_list = 1; 
				break;
			case 8: 
				preterrain.detail_resolution_per_patch_list = 0; 
				break;
		}
	}
	
	/// <summary>
	/// Inverse of get_terrain_resolution_to_list; a list index outside a switch's cases leaves that
	/// resolution unchanged.
	/// </summary>
	public virtual void set_terrain_resolution_from_list(terrain_class preterrain){

		switch(preterrain.heightmap_resolution_list){
			case 0: 
				preterrain.heightmap_resolution = 4097; 
				break;
			case 1: 
				preterrain.heightmap_resolution = 2049; 
				break;
			case 2: 
				preterrain.heightmap_resolution = 1025; 
				break;
			case 3: 
				preterrain.heightmap_resolution = 513; 
				break;
			case 4: 
				preterrain.heightmap_resolution = 257; 
				break;
			case 5: 
				preterrain.heightmap_resolution = 129; 
				break;
			case 6: 
				preterrain.heightmap_resolution = 65; 
				break;
			case 7: 
				preterrain.heightmap_resolution = 33; 
				break;
		}
				
		switch(preterrain.splatmap_resolution_list){
			case 0: 
				preterrain.splatmap_resolution = 2048; 
				break;
			case 1: 
				preterrain.splatmap_resolution = 1024; 
				break;
			case 2: 
				preterrain.splatmap_resolution = 512; 
				break;
			case 3: 
				preterrain.splatmap_resolution = 256; 
				break;
			case 4: 
				preterrain.splatmap_resolution = 128; 
				break;
			case 5: 
				preterrain.splatmap_resolution = 64; 
				break;
			case 6: 
				preterrain.splatmap_resolution = 32; 
				break;
			case 7: 
				preterrain.splatmap_resolution = 16; 
				break;
		}
		
		switch(preterrain.basemap_resolution_list){
			case 0: 
				preterrain.basemap_resolution = 2048; 
				break;
			case 1: 
				preterrain.basemap_resolution = 1024; 
				break;
			case 2: 
				preterrain.basemap_resolution = 512; 
				break;
			case 3: 
				preterrain.basemap_resolution = 256; 
				break;
			case 4: 
				preterrain.basemap_resolution = 128; 
				break;
			case 5: 
				preterrain.basemap_resolution = 64; 
				break;
			case 6: 
				preterrain.basemap_resolution = 32; 
				break;
			case 7: 
				preterrain.basemap_resolution = 16; 
				break;
		}

		// Ascending order here must match the per-patch cases above: 3 gives 64.
		switch(preterrain.detail_resolution_per_patch_list){
			case 0: 
				preterrain.detail_resolution_per_patch = 8; 
				break;
			case 1: 
				preterrain.detail_resolution_per_patch = 16; 
				break;
			case 2: 
				preterrain.detail_resolution_per_patch = 32; 
				break;
			case 3: 
				preterrain.detail_resolution_per_patch = 64; 
				break;
			case 4: 
				preterrain.detail_resolution_per_patch = 128; 
				break;
		}
	}
	
	/// <summary>
	/// Copies each terrain's world position and size into its rect, with world z going into the
	/// rect's y and height. The slice tool rect is refreshed the same way only when the tool is on
	/// and its terrain is assigned.
	/// </summary>
	public virtual void get_terrains_position(){
		for (int t = 0; t < terrains.Count; t++){
			terrains[t].rect.x = terrains[t].terrain.transform.position.x;				
			terrains[t].rect.y = terrains[t].terrain.transform.position.z;				
			terrains[t].rect.width = terrains[t].terrain.terrainData.size.x;				
			terrains[t].rect.height = terrains[t].terrain.terrainData.size.z;
		}
		if(slice_tool){
			if(slice_tool_terrain){
				slice_tool_rect.x = slice_tool_terrain.transform.position.x;
				slice_tool_rect.y = slice_tool_terrain.transform.position.z;
				slice_tool_rect.width = slice_tool_terrain.terrainData.size.x;
				slice_tool_rect.height = slice_tool_terrain.terrainData.size.z;
			}
		}
	}

	
	/// <summary>
	/// With more than one terrain the limit is tiles.x times the first terrain's stored width, so 4
	/// tiles of 1000 give 4000. Otherwise it is just that width. The value is cast to int, and the
	/// flag picks the editor or runtime field.
	/// </summary>
	public virtual void set_basemap_max(bool editor){
	
		if(terrains.Count > 1){
			if(editor){
				settings.editor_basemap_distance_max = (int)(terrains[0].tiles.x * terrains[0].size.x);
			}
			else{ 
				settings.runtime_basemap_distance_max = (int)(terrains[0].tiles.x * terrains[0].size.x);
			}
		}
		else{
			if(editor){
				settings.editor_basemap_distance_max = (int)(terrains[0].size.x);
			}
			else{
				settings.runtime_basemap_distance_max = (int)(terrains[0].size.x);
			}
		}
	}
	

	/*New Terrain Parameters*******************/

	//Get all
	public virtual void get_all_terrain_settings(string command){
	
		// Reads every terrain according to command and then checks its size against the others.
		for(int t = 0; t < terrains.Count; t++){
			get_terrain_settings(terrains[t], command);
			check_synchronous_terrain_size(terrains[t]);
		}
	}
	
	
	/// <summary>
	/// Fills preterrain from its Unity terrain according to tags in command, so "(siz)(res)" reads
	/// only size and resolution. It does nothing when no terrain is assigned and returns early when
	/// the terrain has no terrainData. The splat count and name are refreshed on every call.
	/// </summary>
	public virtual void get_terrain_settings(terrain_class preterrain, string command){
		
		if(preterrain.terrain){
			if(!preterrain.terrain.terrainData) return;
		
			bool get_terrain_size = false;
			bool get_terrain_resolution = false;
			bool get_terrain_conversion = false;
			bool get_all_terrain_parameters = false;
			bool get_terrain_parameter_setting = false;
			bool get_terrain_splat_texture = false;
			bool get_terrain_tree = false;
			bool get_terrain_detail = false;
		
			// IndexOf matches each tag anywhere in the string, so order does not matter. "(all)"
			// turns on size, resolution, conversion, splat, tree and detail reading but not
			// "(fir)".
			if(command.IndexOf("(siz)") != -1) get_terrain_size = true;
			if(command.IndexOf("(res)") != -1) get_terrain_resolution = true;
			if(command.IndexOf("(con)") != -1) get_terrain_conversion = true;
			if(command.IndexOf("(all)") != -1) get_all_terrain_parameters = true;
			if(command.IndexOf("(fir)") != -1) get_terrain_parameter_setting = true;
			if(command.IndexOf("(spl)") != -1) get_terrain_splat_texture = true;
			if(command.IndexOf("(tre)") != -1) get_terrain_tree = true;
			if(command.IndexOf("(gra)") != -1) get_terrain_detail = true;

			preterrain.splat_length = preterrain.terrain.terrainData.splatPrototypes.Length;
			
			preterrain.name = preterrain.terrain.name;

			if(get_terrain_size || get_all_terrain_parameters){
				preterrain.size = preterrain.terrain.terrainData.size;
				check_synchronous_terrain_size(preterrain);
				// Scale divides by the full heightmap resolution, so 1000 over 513 gives about
				// 1.949.
				preterrain.scale.x = preterrain.size.x / preterrain.terrain.terrainData.heightmapResolution;
				preterrain.scale.y = preterrain.size.y / preterrain.terrain.terrainData.heightmapResolution;
				preterrain.scale.z = preterrain.size.z / preterrain.terrain.terrainData.heightmapResolution;
			}
		
			if(get_terrain_resolution || get_all_terrain_parameters){
				preterrain.heightmap_resolution = preterrain.terrain.terrainData.heightmapResolution;
				preterrain.splatmap_resolution = preterrain.terrain.terrainData.alphamapResolution;
				preterrain.detail_resolution = preterrain.terrain.terrainData.detailResolution;
				preterrain.basemap_resolution = preterrain.terrain.terrainData.baseMapResolution;
				get_terrain_resolution_to_list(preterrain);
				check_synchronous_terrain_resolutions(preterrain);
			}
			
		
			if(get_terrain_conversion || get_all_terrain_parameters){
				// Conversion divides by resolution minus one, the spacing between samples, so 1000
				// over 513 minus 1 gives 1.953125. The y parts use world z.
				preterrain.heightmap_conversion.x = preterrain.terrain.terrainData.size.x / (preterrain.terrain.terrainData.heightmapResolution - 1);
				preterrain.heightmap_conversion.y = preterrain.terrain.terrainData.size.z / (preterrain.terrain.terrainData.heightmapResolution - 1);
				preterrain.splatmap_conversion.x = preterrain.terrain.terrainData.size.x / (preterrain.terrain.terrainData.alphamapResolution - 1);
            	preterrain.splatmap_conversion.y = preterrain.terrain.terrainData.size.z / (preterrain.terrain.terrainData.alphamapResolution - 1);	
				preterrain.detailmap_conversion.x = preterrain.terrain.terrainData.size.x / (preterrain.terrain.terrainData.detailResolution - 1);
            	preterrain.detailmap_conversion.y = preterrain.terrain.terrainData.size.z / (preterrain.terrain.terrainData.detailResolution - 1);	
				set_area_resolution(preterrain, preterrain.prearea);
			}
			
			// "(fir)" resets the edit area to the whole terrain before reading parameter settings.
			// The triplanar component is fetched only when settings.triplanar is on.
			if(get_terrain_parameter_setting){
				if(settings.triplanar){
					GameObject gameObject;
					gameObject = preterrain.terrain.gameObject;
					preterrain.script_triplanar = (TriPlanarTerrainScript_TC)gameObject.GetComponent(typeof(TriPlanarTerrainScript_TC));
				}
				preterrain.prearea.area_max = new Rect(0,0, preterrain.terrain.terrainData.size.x, preterrain.terrain.terrainData.size.z);
				preterrain.prearea.area = preterrain.prearea.area_max;
				preterrain.prearea.set_resolution_mode_text();
				get_terrain_parameter_settings(preterrain);
			}
			
			// Runs after the resolution fields are updated, because set_area_resolution reads the
			// stored heightmap, splatmap and detail resolutions. It recomputes the terrain's own
			// area and every prelayer's area.
			if(get_terrain_size || get_all_terrain_parameters || get_terrain_conversion || get_terrain_resolution || get_terrain_parameter_setting){
				set_area_resolution(preterrain, preterrain.prearea);
				set_area_resolution_prelayers(preterrain);
			}
			
			// Clamps the area to the terrain size on every call, whatever the tags; the rect's y
			// axis is world z.
			if(preterrain.prearea.area.xMax > preterrain.terrain.terrainData.size.x)	
				preterrain.prearea.area.xMax = preterrain.terrain.terrainData.size.x;
				
			if(preterrain.prearea.area.yMax > preterrain.terrain.terrainData.size.z)	
				preterrain.prearea.area.yMax = preterrain.terrain.terrainData.size.z;
			
			// Splat textures, trees and details are each read first and then checked against the
			// other terrains.
			if(get_terrain_splat_texture || get_all_terrain_parameters){
				get_terrain_splat_textures(preterrain);
				check_synchronous_terrain_splat_textures(preterrain);
			}
			if(get_terrain_tree || get_all_terrain_parameters){
				get_terrain_trees(preterrain);
				check_synchronous_terrain_trees(preterrain);
			}
			if(get_terrain_detail || get_all_terrain_parameters){
				get_terrain_details(preterrain);
				check_synchronous_terrain_detail(preterrain);
			}
		
		}
		
		
	}
	
	
	/// <summary>
	/// Applies the same terrain to every prelayer's area, so all prelayers share its resolutions.
	/// </summary>
	public virtual void set_area_resolution_prelayers(terrain_class preterrain){
		for(int p = 0; p < prelayers.Count; p++){
			set_area_resolution(preterrain, prelayers[p].prearea);
		}
	}
	
	
	/// <summary>
	/// Sets the world-space spacing between samples for the area's resolution mode and copies it to
	/// conversion_step. It returns early without changes when the terrain or its data is missing.
	/// </summary>
	public virtual void set_area_resolution(terrain_class preterrain, area_class prearea){
	
		if(!preterrain.terrain) return;
		if(!preterrain.terrain.terrainData) return;

		if(prearea.resolution_mode == resolution_mode_enum.Heightmap){
			// Heightmap mode divides by resolution minus one, so 1000 over 512 gives 1.953125. The
			// step comes from live terrainData while resolution comes from the stored field.
			prearea.step.x = preterrain.terrain.terrainData.size.x / (preterrain.terrain.terrainData.heightmapResolution - 1);
			prearea.step.y = preterrain.terrain.terrainData.size.z / (preterrain.terrain.terrainData.heightmapResolution - 1);
			prearea.conversion_step = prearea.step;	
			prearea.resolution = preterrain.heightmap_resolution;
		}
		else if(prearea.resolution_mode == resolution_mode_enum.Splatmap){
			// Splatmap mode divides by the full alphamap resolution, so a 512 map on 1000 units
			// also gives 1.953125.
			prearea.step.x = preterrain.terrain.terrainData.size.x / (preterrain.terrain.terrainData.alphamapResolution);
            prearea.step.y = preterrain.terrain.terrainData.size.z / (preterrain.terrain.terrainData.alphamapResolution);	
			prearea.conversion_step = prearea.step;	
			prearea.resolution = preterrain.splatmap_resolution;
		}
		else if(prearea.resolution_mode == resolution_mode_enum.Detailmap){
			prearea.step.x = preterrain.terrain.terrainData.size.x / preterrain.terrain.terrainData.detailResolution;
            prearea.step.y = preterrain.terrain.terrainData.size.z / preterrain.terrain.terrainData.detailResolution;	
			prearea.conversion_step = prearea.step;	
			prearea.resolution = preterrain.detail_resolution;
		}
		else if(prearea.resolution_mode == resolution_mode_enum.Tree){
			// Tree and Object modes use the area's own resolution fields rather than the
			// terrain's.
			prearea.step.x = preterrain.terrain.terrainData.size.x / prearea.tree_resolution;
            prearea.step.y = preterrain.terrain.terrainData.size.z / prearea.tree_resolution;	
			prearea.conversion_step = prearea.step;	
			prearea.resolution = prearea.tree_resolution;
		}
		else if(prearea.resolution_mode == resolution_mode_enum.Object){
			prearea.step.x = preterrain.terrain.terrainData.size.x / prearea.object_resolution;
            prearea.step.y = preterrain.terrain.terrainData.size.z / prearea.object_resolution;	
			prearea.conversion_step = prearea.step;	
			prearea.resolution = prearea.object_resolution;
		}
		else if(prearea.resolution_mode == resolution_mode_enum.Units){
			// Units mode samples once per world unit, so resolution equals the terrain width.
			prearea.step.x = 1;
            prearea.step.y = 1;	
			prearea.conversion_step = prearea.step;	
			prearea.resolution = preterrain.terrain.terrainData.size.x;
		}
		else if(prearea.resolution_mode == resolution_mode_enum.Custom){
			// Custom mode keeps the chosen step and derives resolution from it, so a width of 1000
			// with step 2.5 gives 400.
			prearea.resolution = preterrain.terrain.terrainData.size.x / prearea.step.x;		
			prearea.conversion_step = prearea.step;	
		}
	}	
	
}
