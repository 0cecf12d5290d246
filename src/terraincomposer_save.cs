/*
 * Holds the serialized state of a Unity terrain-generation component and edits its nested layer
 * data. The data is a list of prelayers, each holding layers that are grouped into descriptions by
 * lists of layer positions. Every layer's filters live in one shared filter list and are
 * referenced by position. Additions append or insert an entry, then register its position with the
 * owning description or prefilter. Removing a prelayer or a filter moves the last entry into the
 * freed slot and then hands that slot to a re-linking step, so positions stored elsewhere can
 * change after any removal. Layers move between descriptions by inserting a placeholder, copying
 * the source into it and erasing the source, and count_layers refreshes the per-output totals when
 * layer_count is on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

[System.Serializable]
public partial class terraincomposer_save : MonoBehaviour {
	public string software_version = "Beta";
	public GameObject Combine_Children;
	public float software_id;
	public string filename;

	public Texture2D tex1;
	/// <summary>
	/// The heightmap sizes are 2^n+1 values (4097 down to 33), while the splat, detail and import
	/// sizes are plain powers of two. The heightmap, splatmap and detailmap lists run in descending
	/// order; the per-patch and import lists ascend.
	/// </summary>
	public string[] heightmap_resolution_list = new string[] {"4097","2049","1025","513","257","129","65","33"};
	public string[] splatmap_resolution_list = new string[] {"2048","1024","512","256","128","64","32","16"};
	public string[] detailmap_resolution_list = new string[] {"2048","1024","512","256","128","64","32","16","8"};
	public string[] detail_resolution_per_patch_list = new string[] {"8","16","32","64","128"};
	public string[] image_import_max_settings = new string[] {"32","64","128","256","512","1024","2048","4096"};

	public TreeInstance[] trees;
	public int tree_number = 0;

	public List<subfilter_class> subfilter = new List<subfilter_class>();
	/// <summary>
	/// Shared pool of all filters. A prefilter's filter_index holds positions into this list, and
	/// add_filter always appends here, so filter[filter.Count-1] is the filter most recently added.
	/// </summary>
	public List<filter_class> filter = new List<filter_class>();
	public terraincomposer_save script;
	
	public int show_prelayer = 0;
	/// <summary>
	/// Each prelayer owns a flat layer list plus a predescription whose descriptions group those
	/// layers by index. An object output can create a child prelayer and refers to it by its
	/// position in this list, so reordering the list means fixing those positions (see
	/// erase_prelayer).
	/// </summary>
	public List<prelayer_class> prelayers = new List<prelayer_class>();
	public prelayer_class prelayer;
	public List<int> prelayer_stack = new List<int>();

	public List<Rect> area_stack = new List<Rect>();
	public bool area_stack_enabled;

	public bool area_skip;
	public int count_area;

	/// <summary>
	/// When false, count_layers returns at once and the six layer_* counters below keep their last
	/// values.
	/// </summary>
	public bool layer_count = true;
	public bool placed_count = true;

	/// <summary>
	/// Per-output layer totals across all prelayers, recomputed from zero by count_layers.
	/// </summary>
	public int layer_heightmap;
	public int layer_color;
	public int layer_splat;
	public int layer_tree;
	public int layer_grass;
	public int layer_object;
	public bool layer_heightmap_foldout;
	public bool layer_color_foldout;
	public bool layer_splat_foldout;
	public bool layer_tree_foldout;
	public bool layer_grass_foldout;
	public bool layer_object_foldout;
	public layer_class current_layer;

	public filter_class current_filter;
	public subfilter_class current_subfilter;

	public string terrain_text = "Terrain:";
	public List<terrain_class> terrains = new List<terrain_class>();

	public string raw_path = string.Empty; //This record the path used to import and export raw files
	public string raw_save_path = string.Empty;

	public bool terrains_foldout = true;
	public bool terrains_active = true;
	public bool terrains_foldout2 = true;

	public remarks_class remarks = new remarks_class();

	public int terrain_instances = 1;

	public bool terrain_asset_erase;

	public int terrain_tiles = 1;
	public string terrain_path;
	public Transform terrain_parent;
	public string terrain_scene_name = "Terrain";
	public string terrain_asset_name = "New Terrain";

	public string terrain_slice_path;
	public Transform terrain_slice_parent;

	public bool swap_color_range_select = false;
	public int swap_color_range_number;
	public precolor_range_class swap_precolor_range;

	public bool copy_color_range_select = false;
	
	public bool swap_tree_select;
	public tree_class swap_tree1;
	public tree_output_class swap_tree_output;
	public int swap_tree_position;

	public bool copy_tree_select;
	public tree_class copy_tree1;
	
	public bool swap_object_select;
	public object_output_class swap_object_output;
	public int swap_object_number;

	public bool copy_object_select;
	
	public bool swap_description_select;
	public int swap_description_prelayer_index;
	public int swap_description_position;

	public bool copy_description_select;
	public int copy_description_prelayer_index;
	public int copy_description_position;

	public bool swap_layer_select;
	public int swap_prelayer_index;
	public int swap_layer_index;

	public bool copy_layer_select;
	public int copy_prelayer_index;
	public int copy_layer_index;
	
	public bool swap_filter_select;
	
	public bool copy_filter_select;
	
	public bool swap_subfilter_select;
	public presubfilter_class swap_presubfilter;
	public int swap_subfilter_index;
	
	public bool copy_subfilter_select;
	public subfilter_class copy_subfilter1;

	//Generate
	public terrain_class preterrain;
	public float mix;
	public float xx;
	public float zz;
	public float resolution = 2048;

	public int splat_plus = 1;
	/// <summary>
	/// Degrees per radian, 180/π.
	/// </summary>
	public float Rad2Deg = 57.29578f;

	public detail_class[] grass_detail;
	public SplatPrototype splat1 = new SplatPrototype();
		
	public int count_value;
	public int count_color_range;
	public int count_prelayer;
	public int count_layer;
	public int count_tree;
	public int count_object;
	public int count_filter;
	public int count_subfilter;

	public int call_from;

	public float random_range;
	public float random_range2;

	public Color color1;
	public Color color2;
	public float color_r;
	public float color_g;
	public float color_b;
	public float color_a;

	public bool heightmap_output = true;
	public bool heightmap_output_layer;
	public bool color_output = true;
	public bool splat_output = true;
	public bool tree_output = true;
	public bool grass_output = true;
	public bool object_output = true;
	public bool line_output;
	
	public bool button1;
	public bool button_export;

	public string button_generate_text = "Generate";

	public Texture2D export_texture;
	public byte[] export_bytes;
	public string export_file = string.Empty;
	public string export_path;
	public string export_name;
	
	public bool export_color_advanced = true;
	public Color export_color = Color.white;
	public bool export_color_curve_advanced = true;
	public AnimationCurve export_color_curve = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve export_color_curve_red = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve export_color_curve_green = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve export_color_curve_blue = AnimationCurve.Linear(0, 0, 1, 1);

	public bool generate;
	public bool generate_manual;
	public int generate_speed = 10;
	public bool generate_speed_display;
	public int generate_speed_manual = 10;

	public bool generate_sub_break;
	public bool generate_pause;
	public float generate_call_time;
	public float generate_call_time2;
	public float generate_call_delay;
	public float generate_time;
	public float generate_time_start;

	public bool generate_on_top = true;
	public bool generate_world_mode;
	public bool generate_auto;
	public int generate_auto_mode = 1;
	public float generate_auto_delay1;
	public float generate_auto_delay2 = 0.2f;
	public bool generate_call;
	public bool generate_error;
	public int generate_export;

	public float[,] heights;
	public float[,,] alphamap;
	
	public List<TreeInstance> tree_instances = new List<TreeInstance>();
	public int grass_resolution_old;
	public Color color;

	public int object_speed = 3;
	public int object_speed_manual = 10;
	public bool runtime;
	public bool auto_speed;
	public float auto_speed_time;
	public float auto_speed_object_time;
	public int min_speed = 3;
	public float frames;
	public float object_frames;
	public int target_frame = 60;
	public bool only_heightmap;
	public int terrain_index_old = -1;
	public Color tree_color;
	public float layer_x;
	public float layer_y;

	public bool unload_textures = true;
	public bool clean_memory = true;

	public float splat_total;
	
	public List<distance_class> objects_placed = new List<distance_class>();
	public distance_class object_info = new distance_class();

	public int heightmap_x;
	public int heightmap_y;
	public int heightmap_x_old;
	public int heightmap_y_old;

	public int detailmap_x;
	public int detailmap_y;

	public int h_local_x;
	public int h_local_y;

	public int map_x;
	public int map_y;

	public bool measure_normal;
	public List<c> erosion_list = new List<c>();
	public bool erosion_move;
	
	public bool place = true;

	public Vector3 position;
	public Vector3 scale;
	public float height;
	public float height_interpolated;
	public float degree;
	public Vector3 normal;

	public float local_x_rot;
	public float local_y_rot;
	public float local_x;
	public float local_y;
	public float a;
	public float b;
	
	public System.Random random = new System.Random();

	public bool measure_tool;
	public bool measure_tool_foldout = true;
	public bool measure_tool_active;
	public bool measure_tool_undock;
	public bool measure_tool_clicked;
	public float measure_tool_range = 10000;
	public bool measure_tool_inrange;
	public Vector2 measure_tool_terrain_point;
	public Vector2 measure_tool_terrain_point_interpolated;

	public bool measure_tool_converter_foldout;
	public float measure_tool_converter_height_input;
	public float measure_tool_converter_height;
	public float measure_tool_converter_angle_input;
	public float measure_tool_converter_angle;
	
	public bool stitch_tool = true;
	public bool stitch_tool_foldout = true;
	public float stitch_tool_border_influence = 20;
	public AnimationCurve stitch_tool_curve = AnimationCurve.Linear(0, 0, 1, 1);
	public float stitch_tool_strength = 1;
	public bool stitch_command;

	public bool smooth_tool = true;
	public bool smooth_tool_foldout = true;
	public float smooth_tool_strength = 1;
	public int smooth_tool_repeat = 1;
	public bool smooth_tool_advanced;
	public float smooth_tool_layer_strength = 1;
	public bool smooth_command;

	public string[] smooth_tool_terrain;
	public int smooth_tool_terrain_select;

	public animation_curve_class smooth_tool_height_curve = new animation_curve_class();
	public animation_curve_class smooth_tool_angle_curve = new animation_curve_class();

	public bool quick_tools = true;
	public bool quick_tools_foldout;

	public bool slice_tool = true;
	public bool slice_tool_active;
	public bool slice_tool_foldout = true;
	public bool slice_tool_heightmap_foldout;
	public bool slice_tool_all_foldout;
	public Rect slice_tool_rect;
	public Terrain slice_tool_terrain;
	public bool slice_tool_erase_terrain_scene = true;
	public bool slice_tool_erase_terrain_data;
	public Vector2 slice_tool_offset = new Vector2();
	public float slice_tool_min_height;

	public bool sphere_draw = true;
	public float sphere_radius = 10;

	public Vector3 measure_tool_point_old;

	//Texture tools
	public bool image_tools;
	public texture_tool_class texture_tool = new texture_tool_class();
	public pattern_tool_class pattern_tool = new pattern_tool_class();
	public heightmap_tool_class heightmap_tool = new heightmap_tool_class();
	public bool description_display = true;
	public float description_space = 15;
	public animation_curve_class curve_in_memory_old;

	//MeshCapture Tool
	public bool meshcapture_tool = true;
	public bool meshcapture_tool_foldout = true;
	public GameObject meshcapture_tool_object;
	public Texture2D meshcapture_tool_image;
	public Transform meshcapture_tool_pivot;
	public int meshcapture_tool_image_width = 128;
	public int meshcapture_tool_image_height = 128;
	public float meshcapture_tool_scale = 1;
	public bool meshcapture_tool_save_scale = true;
	public bool meshcapture_tool_shadows;
	public Color meshcapture_tool_color = Color.white;
	public Color meshcapture_background_color = Color.black;

	public int break_x_step = 3;
	public int row_object_count;
	public bool break_x;
	public float break_time = 0.2f;
	public float break_time_set;

	public bool generate_settings = false;
	public bool generate_settings_foldout = true;
	public int tile_resolution = 1000;
	public int trees_maximum = 1000;

	public terraincomposer_save script_base;
	public save_trees tree_script;
	public save_grass grass_script;
	
	public int tc_id;

	/// <summary>
	/// Supplies area_max, which add_prelayer copies into each new prelayer's area.
	/// </summary>
	public settings_class settings = new settings_class();

	public RaycastHit hit;
	public int layerHit;

	public GameObject TerrainComposer_Parent;

	public List<raw_file_class> raw_files = new List<raw_file_class>();

	//Backwards Compatibility
	public bool converted_resolutions;
	public float converted_version;

	[HideInInspector]
	public float filter_value;
	[HideInInspector]
	public float filter_strength;
	[HideInInspector]
	public float filter_input;
	[HideInInspector]
	public float filter_combine;
	[HideInInspector]
	public float filter_combine_start;
	[HideInInspector]
	public float subfilter_value;

	[HideInInspector]
	public int byte_hi2;
	[HideInInspector]
	public int byte_hi;
	[HideInInspector]
	public int byte_lo;
	
	public GameObject RTP_LODmanager1;
	public Component rtpLod_script;

	////////////////prelayer
	public virtual void add_prelayer(bool search_level) {
		// Appends a new prelayer, records its list position as its index, sizes its area to
		// settings.area_max through prearea.max(), and refreshes its text. With search_level,
		// search_level_prelayer walks the tree from prelayer 0 to give it a nesting depth. That
		// depth is only found if some object output already points at the new index; otherwise the
		// level is left unchanged.
		prelayers.Add(new prelayer_class(0, prelayers.Count));
		prelayers[prelayers.Count-1].index = prelayers.Count-1;
		prelayers[prelayers.Count-1].prearea.area_max = settings.area_max;
		prelayers[prelayers.Count-1].prearea.max();
		prelayers[prelayers.Count-1].set_prelayer_text();
		if (search_level) search_level_prelayer(0, prelayers.Count-1, 0);
	}
	
	/// <summary>
	/// Removes a prelayer by swap-with-last: its layers and their filters are erased first, then it
	/// trades places with the last prelayer, and the last slot is removed. Example: with 5
	/// prelayers, erasing 1 swaps slots 1 and 4 and removes slot 4, so the former prelayer 4 now
	/// sits at 1.
	/// </summary>
	public virtual void erase_prelayer(int prelayer_index) {
		erase_layers(prelayers[prelayer_index]);
		if (prelayer_index < prelayers.Count-1) swap_prelayer1(prelayer_index, prelayers.Count-1);
		prelayers.RemoveAt(prelayers.Count-1);
		// This is false only when the erased prelayer was already last. Otherwise the moved
		// prelayer's old position equals the new Count (4 in the example). search_prelayer
		// rewrites that reference to prelayer_index before the moved prelayer's own index and text
		// are updated.
		if (prelayer_index < prelayers.Count) {
			search_prelayer(prelayer_index);
			prelayers[prelayer_index].index = prelayer_index;
			prelayers[prelayer_index].set_prelayer_text();
		}
	}
	
	/// <summary>
	/// Scans object outputs in order across every layer of every prelayer for the first whose
	/// prelayer_index equals prelayers.Count, the position the moved prelayer held before the list
	/// shrank. It points that output at prelayer_index and stops, so only one reference is
	/// rewritten.
	/// </summary>
	public virtual void search_prelayer(int prelayer_index) {
		for(int p = 0; p < prelayers.Count; p++) {
			for(int i = 0; i < prelayers[p].layer.Count; i++) {
				for(int o = 0; o < prelayers[p].layer[i].object_output.@object.Count; o++) if (prelayers[p].layer[i].object_output.@object[o].prelayer_index == prelayers.Count) {
					prelayers[p].layer[i].object_output.@object[o].prelayer_index = prelayer_index;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Depth-first walk over child prelayers created by object outputs, starting at prelayer_index.
	/// level is raised before each created child is checked and lowered after returning from it. On
	/// a match the child's level is set and the current call returns, while an enclosing call still
	/// continues with its remaining objects. Example: 0 creates 2 and 2 creates 5; searching for 5
	/// from 0 gives level 1 at 2, recurses, gives level 2 at 5, and sets prelayers[5].level = 2.
	/// </summary>
	public virtual void search_level_prelayer(int prelayer_index, int find_index, int level) {
		for(int i = 0; i < prelayers[prelayer_index].layer.Count; i++) {
			for(int o = 0; o < prelayers[prelayer_index].layer[i].object_output.@object.Count; o++) if (prelayers[prelayer_index].layer[i].object_output.@object[o].prelayer_created) {
				level += 1;
				if (prelayers[prelayer_index].layer[i].object_output.@object[o].prelayer_index == find_index) {
					prelayers[prelayers[prelayer_index].layer[i].object_output.@object[o].prelayer_index].level = level;
					return;
				}
				search_level_prelayer(prelayers[prelayer_index].layer[i].object_output.@object[o].prelayer_index, find_index, level);
				level -= 1;
			}
		}
	}
	
	/// <summary>
	/// Exchanges the two list entries only; their index fields and any object prelayer_index
	/// references are left for the caller to fix.
	/// </summary>
	public virtual void swap_prelayer1(int prelayer_index1, int prelayer_index2) {
		prelayer_class swap = prelayers[prelayer_index1];
		prelayers[prelayer_index1] = prelayers[prelayer_index2];
		prelayers[prelayer_index2] = swap;
	}
	
	//////////////////////////////////description//////layergroups>
	public virtual void new_layergroup(prelayer_class prelayer1, int description_number) {
		// Empties a description but keeps it. The count is read first because each erase_layer
		// call with description=true removes that layer's entry from layer_index, so the next
		// layer is always at entry 0. Counters are not refreshed here.
		int layer_erase_count = prelayer1.predescription.description[description_number].layer_index.Count;
		for (int i = 0; i < layer_erase_count; i++) {
			erase_layer(prelayer1, prelayer1.predescription.description[description_number].layer_index[0], description_number, 0, true, true, false);
		}
	}
	
	public virtual void erase_description(prelayer_class prelayer1, int description_number) {
		// The last remaining description is never removed, but count_layers runs in either case.
		if (prelayer1.predescription.description.Count > 1) {
			int layer_erase_count = prelayer1.predescription.description[description_number].layer_index.Count;
			for (int i = 0; i < layer_erase_count; i++) {
				erase_layer(prelayer1, prelayer1.predescription.description[description_number].layer_index[0], description_number, 0, true, true, false);
			}
			prelayer1.predescription.erase_description(description_number);
		}
		count_layers();
	}
	
	public virtual void swap_description(int description_number1, int description_number2, prelayer_class prelayer1) {
		// Only the second number is range-checked, so a move past either end of the list does
		// nothing; the first number must already be valid.
		if (description_number2 < 0 || description_number2 > prelayer1.predescription.description.Count-1) return;
		int layer_swap_count1 = prelayer1.predescription.description[description_number1].layer_index.Count;
		int layer_swap_count2 = prelayer1.predescription.description[description_number2].layer_index.Count;
		////////////////text
		int v;
		string t = prelayer1.predescription.description[description_number1].text;
		bool e = prelayer1.predescription.description[description_number1].edit;
		
		prelayer1.predescription.description[description_number1].text = prelayer1.predescription.description[description_number2].text;
		prelayer1.predescription.description[description_number2].text = t;
		prelayer1.predescription.description[description_number1].edit = prelayer1.predescription.description[description_number2].edit;
		prelayer1.predescription.description[description_number2].edit = e;
		bool foldout = prelayer1.predescription.description[description_number1].foldout;
		prelayer1.predescription.description[description_number1].foldout = prelayer1.predescription.description[description_number2].foldout;
		prelayer1.predescription.description[description_number2].foldout = foldout;
		// Layers are moved, not relabelled: each replace_layer appends the first layer of the
		// source description to the end of the target. Example: d1=[A,B] and d2=[C]; the first
		// loop gives d1=[] and d2=[C,A,B], and the second moves the original C, giving d1=[C] and
		// d2=[A,B]. Both counts are captured before either loop because both lists change size.
		for (v = 0; v < layer_swap_count1; v++) {
			replace_layer(0, description_number1, description_number2, prelayer1);
		}
		for (v = 0; v < layer_swap_count2; v++) {
			replace_layer(0, description_number2, description_number1, prelayer1);
		}
		prelayer1.predescription.set_description_enum();
	}
	
	
	public virtual void replace_layer(int source_layer_index, int source_description_number, int target_description_number, prelayer_class prelayer1) {
		// The target slot is the end of the target description's block in the flat layer list:
		// get_layer_position adds the sizes of all earlier descriptions to the target's current
		// size. An empty color layer without filters is inserted there as a placeholder and then
		// overwritten with a copy of the source layer. The copy is made before erase_layer, which
		// removes the source and its filters and refreshes the counters.
		int layer_number = get_layer_position(prelayer1.predescription.description[target_description_number].layer_index.Count, target_description_number, prelayer1);
		add_layer(prelayer1, layer_number, layer_output_enum.color, target_description_number, prelayer1.predescription.description[target_description_number].layer_index.Count, false, false, true);
		prelayer1.layer[layer_number] = copy_layer(prelayer1.layer[prelayer1.predescription.description[source_description_number].layer_index[source_layer_index]], true, true);
		erase_layer(prelayer1, prelayer1.predescription.description[source_description_number].layer_index[source_layer_index], source_description_number, source_layer_index, true, true, true);
	}

	public virtual void count_layers() {
		if (!layer_count) return;
		// The counters are reset first so repeated calls do not accumulate. A layer whose output
		// is none of the six checked values is not counted.
		layer_heightmap = layer_color = layer_splat = layer_tree = layer_grass = layer_object = 0;
		for(int p = 0; p < prelayers.Count; p ++) {
			for(int i = 0; i < prelayers[p].layer.Count; i ++) {
				layer_output_enum output = prelayers[p].layer[i].output;
				if (output == layer_output_enum.heightmap) layer_heightmap ++;
				else if (output == layer_output_enum.color)  layer_color ++;
				else if (output == layer_output_enum.splat)  layer_splat ++;
				else if (output == layer_output_enum.tree)  layer_tree ++;
				else if (output == layer_output_enum.grass)  layer_grass ++;
				else if (output == layer_output_enum.@object)  layer_object ++;
			}
		}
	}///////////////////////count..
	
	//this erases the total layer from all descriptions
	public virtual void erase_layers(prelayer_class prelayer1) {
		// Erases every layer by removing layer 0 a fixed number of times. description is false, so
		// the description index lists are not updated, and counters are not refreshed.
		int layer_erase_count = prelayer1.layer.Count;
		for (int i = 0 ; i < layer_erase_count; i ++) {
			erase_layer(prelayer1, 0, 0, 0, false, true, false);//0,0 omdat bij het totaal niet echt hoeft erased te worden aangezien het totaal verdwijnt,dit doet hij omdat hij in de tijd van de loop de lijsten weghaalt
		}
	}///////////////////////erase..

	public virtual void erase_layer(prelayer_class prelayer1, int layer_number, int description_number, int layer_index, bool description, bool loop_layer, bool count_layer) {
		// With an empty layer list nothing is removed, but the description index, counters and
		// text are still updated as requested. Before the layer is removed, its own filters and
		// those of each tree output are erased from the shared pool.
		if (prelayer1.layer.Count > 0) {
			if (loop_layer) this.loop_layer(prelayer1.layer[layer_number], -1);
			erase_filters(prelayer1.layer[layer_number].prefilter);
			for (int i = 0; i < prelayer1.layer[layer_number].tree_output.tree.Count; i ++) erase_filters(prelayer1.layer[layer_number].tree_output.tree[i].prefilter);
			prelayer1.layer.RemoveAt(layer_number);
		}
		// description=false is used by erase_layers, where the whole prelayer is being cleared.
		if (description) prelayer1.predescription.erase_layer_index(layer_number, layer_index, description_number);
		if (count_layer) count_layers();
		prelayer1.set_prelayer_text();
	}
	
	public virtual void strip_layer(prelayer_class prelayer1, int layer_number) {
		// Erases each child prelayer created by this layer's objects, then the layer's filters,
		// but keeps the layer itself. Erasing a child can move the last prelayer into its slot
		// (see erase_prelayer), so prelayer positions held by callers may change.
		for(int o = 0; o < prelayer1.layer[layer_number].object_output.@object.Count; o ++) if (prelayer1.layer[layer_number].object_output.@object[o].prelayer_created) erase_prelayer(prelayer1.layer[layer_number].object_output.@object[o].prelayer_index);
		erase_filters(prelayer1.layer[layer_number].prefilter);
	}

	public virtual void add_layer(prelayer_class prelayer1, int layer_number, layer_output_enum layer_output, int description_number, int layer_index, bool new_filter, bool count_layer, bool custom) {
		// Inserts at layer_number, shifting later layers up, and add_layer_index records the new
		// layer in the description at entry layer_index. With new_filter, one filter is appended
		// to the shared pool and linked as the layer's first filter.
		prelayer1.layer.Insert(layer_number, new layer_class());
		if (new_filter) add_filter(0, prelayer1.layer[layer_number].prefilter);
		prelayer1.layer[layer_number].output = layer_output;
		prelayer1.predescription.add_layer_index(layer_number, layer_index, description_number);
		if (count_layer) count_layers();
		prelayer1.set_prelayer_text();
		// Heightmap layers created with both custom and new_filter get a preset first filter. Its
		// condition is Always, curve 0 is a constant 1 marked Perlin, and curve 1 is the line from
		// (0,0) to (1,1) marked Normal. Each default_curve is a separate AnimationCurve built from
		// the same keys. This assumes the new filter's precurve_list already has at least two
		// entries.
		if (layer_output == layer_output_enum.heightmap) {
			if (custom) {
				if (new_filter) {
					filter[filter.Count-1].type = condition_type_enum.Always;
					filter[filter.Count-1].precurve_list[0].curve = AnimationCurve.Linear(0.0f, 1, 1, 1);
					filter[filter.Count-1].precurve_list[0].default_curve = new AnimationCurve(filter[filter.Count-1].precurve_list[0].curve.keys);
					filter[filter.Count-1].precurve_list[1].curve = AnimationCurve.Linear(0.0f, 0.0f, 1, 1);
					filter[filter.Count-1].precurve_list[1].default_curve = new AnimationCurve(filter[filter.Count-1].precurve_list[1].curve.keys);
					filter[filter.Count-1].precurve_list[0].type = curve_type_enum.Perlin;
					filter[filter.Count-1].precurve_list[1].type = curve_type_enum.Normal;
				}
			}
		}
	}
	
	public virtual void swap_layer(prelayer_class prelayer1, int layer_number1, prelayer_class prelayer2, int layer_number2) {
		// The two layers may belong to different prelayers. Only layer_number2 is range-checked;
		// an out-of-range second position makes the call do nothing, which lets callers pass a
		// neighbour index at either end.
		if (layer_number2 < 0 || layer_number2 > prelayer2.layer.Count-1) return;
		layer_class swap = prelayer1.layer[layer_number1];
		prelayer1.layer[layer_number1] = prelayer2.layer[layer_number2];
		prelayer2.layer[layer_number2] = swap;
		// After the swap, each layer whose color_layer red component is below 1.5 gets 1 added to
		// all four channels; at 1.5 or above it is unchanged. Example: red 0.3 becomes 1.3, a
		// later swap raises it to 2.3, and after that it stays.
		if (!(prelayer1.layer[layer_number1].color_layer[0] >= 1.5f)) prelayer1.layer[layer_number1].color_layer += new Color(1.0f, 1.0f, 1.0f, 1.0f);//is skip color..
		if (!(prelayer2.layer[layer_number2].color_layer[0] >= 1.5f)) prelayer2.layer[layer_number2].color_layer += new Color(1.0f, 1.0f, 1.0f, 1.0f);//is skip color..
	}

	public virtual int get_layer_position(int layer_index, int description_number, prelayer_class prelayer1) {
		// Converts an entry within a description into a position in the flat layer list by summing
		// the sizes of all earlier descriptions. Example: sizes [2,3,1] with description 2 and
		// entry 1 give 2+3+1 = 6. It returns -1 when description_number matches no description.
		int layer_number = 0;
		for (int d = 0; d < prelayer1.predescription.description.Count; d++) {
			if (d == description_number) return layer_number + layer_index;//1. die current gevonden wordt, next index plaatsen
			layer_number += prelayer1.predescription.description[d].layer_index.Count;
		}
		return -1;
	}

	public virtual int get_layer_description(prelayer_class prelayer1, int layer_index) {
		// Returns the first description whose layer_index list contains layer_index, or -1 if none
		// does.
		for (int d = 0; d < prelayer1.predescription.description.Count; d++) {
			for (int l = 0; l < prelayer1.predescription.description[d].layer_index.Count; l++) if (prelayer1.predescription.description[d].layer_index[l] == layer_index) return d;
		}
		return -1;
	}
	
	/// <summary>
	/// Selection sort over one description's entries. For each entry ld it finds, among ld and
	/// later entries, the first layer of each output type. It then swaps layer ld with the
	/// highest-priority one found, in the order heightmap, color, splat, tree, grass, object. Swaps
	/// move layer objects inside prelayer.layer, while the layer_index lists stay as they are.
	/// Example: outputs [splat, heightmap, color] become [heightmap, splat, color] and then
	/// [heightmap, color, splat].
	/// </summary>
	public virtual void layer_sort(prelayer_class prelayer, int description_number) {
		int i;
		bool heightmap;
		bool color;
		bool splat;
		bool tree;
		bool grass;
		bool @object;
		int heightmap_index = default(int);
		int color_index = default(int);
		int splat_index = default(int);
		int tree_index = default(int);
		int grass_index = default(int);
		int object_index = default(int);
		for (int ld = 0; ld < prelayer.predescription.description[description_number].layer_index.Count; ld++) {
			heightmap = false;
			color = false;
			splat = false;
			tree = false;
			grass = false;
			@object = false;
			for (int l = ld; l < prelayer.predescription.description[description_number].layer_index.Count; l++) {
				if (!heightmap && prelayer.layer[prelayer.predescription.description[description_number].layer_index[l]].output == layer_output_enum.heightmap) {
					heightmap_index = l;
					heightmap = true;
				}
				if (!color && prelayer.layer[prelayer.predescription.description[description_number].layer_index[l]].output == layer_output_enum.color) {
					color_index = l;
					color = true;
				}
				if (!splat && prelayer.layer[prelayer.predescription.description[description_number].layer_index[l]].output == layer_output_enum.splat) {
					splat_index = l;
					splat = true;
				}
				if (!tree && prelayer.layer[prelayer.predescription.description[description_number].layer_index[l]].output == layer_output_enum.tree) {
					tree_index = l;
					tree = true;
				}
				if (!grass && prelayer.layer[prelayer.predescription.description[description_number].layer_index[l]].output == layer_output_enum.grass) {
					grass_index = l;
					grass = true;
				}
				if (!@object && prelayer.layer[prelayer.predescription.description[description_number].layer_index[l]].output == layer_output_enum.@object) {
					object_index = l;
					@object = true;
				}
			}
			// When the chosen layer is already at ld, it is swapped with itself, which still runs
			// swap_layer's color_layer adjustment.
			if (heightmap) swap_layer(prelayer, prelayer.predescription.description[description_number].layer_index[ld], prelayer, prelayer.predescription.description[description_number].layer_index[heightmap_index]);
			else if (color) swap_layer(prelayer, prelayer.predescription.description[description_number].layer_index[ld], prelayer, prelayer.predescription.description[description_number].layer_index[color_index]);
			else if (splat) swap_layer(prelayer, prelayer.predescription.description[description_number].layer_index[ld], prelayer, prelayer.predescription.description[description_number].layer_index[splat_index]);
			else if (tree) swap_layer(prelayer, prelayer.predescription.description[description_number].layer_index[ld], prelayer, prelayer.predescription.description[description_number].layer_index[tree_index]);
			else if (grass) swap_layer(prelayer, prelayer.predescription.description[description_number].layer_index[ld], prelayer, prelayer.predescription.description[description_number].layer_index[grass_index]);
			else if (@object) swap_layer(prelayer, prelayer.predescription.description[description_number].layer_index[ld], prelayer, prelayer.predescription.description[description_number].layer_index[object_index]);
		}
	}
	
	public virtual void layers_sort(prelayer_class prelayer) {
		// Sorts each description on its own; layers never move from one description to another.
		for (int d = 0; d < prelayer.predescription.description.Count; d++) layer_sort(prelayer, d);
	}
	
	public virtual void erase_filters(prefilter_class prefilter) {
		// The count is captured first because each erase_filter removes entry 0 of filter_index;
		// the prefilter ends up empty.
		int filter_erase_count = prefilter.filter_index.Count;
		for (int i = 0; i < filter_erase_count; i ++) {
			erase_filter(0, prefilter);
		}
	}///////////////////////erase..
	
	public virtual void add_filter(int filter_number, prefilter_class prefilter) {
		// The filter itself goes into the shared pool, and the prefilter stores only its pool
		// position, inserted at filter_number. With more than one terrain, the new filter's image
		// defaults to MultiTerrain mode.
		filter.Add(new filter_class());
		prefilter.filter_index.Insert(filter_number, filter.Count-1);
		if (terrains.Count > 1) filter[filter.Count-1].preimage.image_mode = image_mode_enum.MultiTerrain;
		prefilter.set_filter_text();
	}
	
	public virtual void add_animation_curve(List<animation_curve_class> precurve_list, int curve_number, bool copy) {
		// Without copy, a flat curve from (0,0) to (1,0) is inserted along with a separate
		// default_curve built from the same keys. With copy, the entry before curve_number is
		// duplicated into curve_number, so curve_number must be at least 1.
		if (!copy) {
			precurve_list.Insert(curve_number, new animation_curve_class());
			precurve_list[curve_number].curve = AnimationCurve.Linear(0.0f, 0.0f, 1, 0.0f);
			precurve_list[curve_number].default_curve = new AnimationCurve(precurve_list[curve_number].curve.keys);
		}
		else precurve_list.Insert(curve_number, copy_animation_curve(precurve_list[curve_number-1]));
	}
	
	///////////////////////erase..
	public virtual void erase_animation_curve(List<animation_curve_class> precurve_list, int curve_number) {
		// Only an empty list is guarded against; curve_number must still be in range.
		if (precurve_list.Count > 0) precurve_list.RemoveAt(curve_number);
	}
	
	public virtual void swap_animation_curve(List<animation_curve_class> curve_list, int curve_number1, int curve_number2) {
		animation_curve_class swap = curve_list[curve_number1];
		curve_list[curve_number1] = curve_list[curve_number2];
		curve_list[curve_number2] = swap;
	}

	//////////////filter delete//////8/8delete filter////////////////
	public virtual void erase_filter(int filter_number, prefilter_class prefilter) {
		// An empty prefilter makes this a no-op. Otherwise the filter's subfilters are erased
		// first, then the pool entry is removed by swap-with-last, and relink_filter_index
		// receives the slot the former last filter now fills. Example: in a pool of 10, erasing
		// entry 3 moves filter 9 into slot 3. Finally the prefilter's own entry is dropped.
		if (prefilter.filter_index.Count > 0) {
			erase_subfilters(filter[prefilter.filter_index[filter_number]]);
			int filter_index = prefilter.filter_index[filter_number];
			
			swap_filter2(filter_index, filter.Count-1, false);
			filter.RemoveAt(filter.Count-1);
			prefilter.filter_index.RemoveAt(filter_number);
			
			relink_filter_index(filter_index);
			prefilter.set_filter_text();
		}
	}
	
	public virtual void erase_filter_reference(prefilter_class prefilter, int filter_index) {
		// Unlinks a filter from one prefilter by list position; the filter stays in the shared
		// pool.
		prefilter.filter_index.RemoveAt(filter_index);
		prefilter.set_filter_text();
	}
	
	public virtual void erase_filter_unlinked(int filter_number) {
		// Removes pool entry filter_number by swap-with-last like erase_filter. It touches no
		// prefilter list and erases no subfilters, and relink_filter_index is given the slot now
		// holding the former last filter.
		swap_filter2(filter_number, filter.Count-1, false);
		filter.RemoveAt(filter.Count-1);
		relink_filter_index(filter_number);
	}
}
