/*
 * Computes per-sample values for terrain generation filters and subfilters from random numbers,
 * height, steepness, images, 16-bit raw heightmaps, splatmaps and physics sphere casts.
 * calc_subfilter_value picks a source value by subfilter type, calls calc_image_value or
 * calc_raw_value to read a pixel at the current layer position, and reshapes the value through the
 * subfilter's curve list. It then either blends the shared filter_input against stored neighbour
 * values or folds the value into the shared subfilter_value. Results pass through class fields
 * such as color, tree_color, h_local_x, filter_strength and the image and raw objects' output_pos,
 * which calc_subfilter_value reads right after each call. generate_filter renders a grayscale
 * filter preview, and set_image_terrain_mode points per-terrain images at a terrain before
 * sampling.
 */
using UnityEngine;
public partial class terraincomposer_save : MonoBehaviour {

/// <summary>
/// Returns nothing: the result lands in subfilter_value in strength mode or in filter_input in
/// smooth and lerp modes. preplace_value starts at 0, so a type with no branch here, or an Image
/// subfilter whose image reported no output, contributes 0 before curves run.
/// </summary>
public virtual void calc_subfilter_value (filter_class filter,subfilter_class subfilter,float counter_y,float x)
{
float preplace_value=0;
// Drawn on every call, even when unused, so each call advances Unity's random sequence.
float preplace_random=Random.Range(0,1.0f);
float preplace_value2=0;
float preplace_value3;
int pp2;

// The random value passes only when the field random_range lies within range_start..range_end,
// otherwise preplace_value stays 0; range_count counts the samples that passed.
if (subfilter.type == condition_type_enum.RandomRange) {
			if (random_range < subfilter.range_start || random_range > subfilter.range_end) {

			} else {
				preplace_value=preplace_random;
				subfilter.range_count=subfilter.range_count+1;
			}
}
else if (subfilter.type == condition_type_enum.Random) {
preplace_value=preplace_random;
}
else if (subfilter.type == condition_type_enum.Height) {
preplace_value=height;
}
else if (subfilter.type == condition_type_enum.Steepness) {
// Degrees normalised by 90: a 45 degree slope gives 0.5 and a vertical face gives 1.
preplace_value=degree/90;
}
else if (subfilter.type == condition_type_enum.Always) {
preplace_value=subfilter.curve_position;
}
else if (subfilter.type == condition_type_enum.Image) {
				// The pixel is kept in the shared color field; preplace_value only changes when
				// the image reported output, which colour ranges in calc_image_value can switch
				// off.
				color = calc_image_value (subfilter.preimage, layer_x, layer_y);

if (subfilter.preimage.output == true) {
preplace_value = subfilter.preimage.output_pos;

// Tree tint takes the scaled RGB through Normal curves only, so Random and Perlin curves change
// placement but not the tint.
if (current_layer.output==layer_output_enum.tree && subfilter.from_tree==true) {
tree_color[0]=color[0]*subfilter.strength;
tree_color[1]=color[1]*subfilter.strength;
tree_color[2]=color[2]*subfilter.strength;

				pp2 = 0;
				while (pp2 < subfilter.precurve_list.Count) {
if (subfilter.precurve_list[pp2].type==curve_type_enum.Normal) {
tree_color[0]=subfilter.precurve_list[pp2].curve.Evaluate (tree_color[0]);
tree_color[1]=subfilter.precurve_list[pp2].curve.Evaluate (tree_color[1]);
tree_color[2]=subfilter.precurve_list[pp2].curve.Evaluate (tree_color[2]);
}
pp2 += 1;
}
}
	}
}

else if (subfilter.type == condition_type_enum.RawHeightmap) {
// calc_raw_value stores its result in raw.output_pos instead of returning it.
calc_raw_value(subfilter.raw,layer_x,layer_y);
preplace_value=subfilter.raw.output_pos;
}
else if (subfilter.type == condition_type_enum.MaxCount) {
// MaxCount adds no value of its own: after output_max counted samples it zeroes subfilter_value
// and returns before curves and mixing. Otherwise a sample counts only when the running
// subfilter_value reaches output_count_min.
if (subfilter.output_count >= subfilter.output_max) {
subfilter_value=0;
return;
}

if (subfilter_value>=subfilter.output_count_min) {
subfilter.output_count=subfilter.output_count+1;
}
}
else if (subfilter.type == condition_type_enum.Splatmap) {
// Each splat_alpha texture holds four layers in RGBA, so the channel is splat_index minus four
// times the texture number: splat_index 6 with splatmap 1 reads channel 2. A texture index past
// the array yields 1.
if (current_subfilter.splatmap<preterrain.splat_alpha.Length) {
color = preterrain.splat_alpha[current_subfilter.splatmap].GetPixel (map_x,map_y);
preplace_value=color[current_subfilter.splat_index-current_subfilter.splatmap*4];
}
else {
preplace_value=1;
}
}
else if (subfilter.type == condition_type_enum.RayCast) {
// The sphere starts half a sample step right of x, at terrain height plus cast_height, with radius
// half a step times ray_radius. A hit on the mask gives 0 and a miss gives 1.
if (Physics.SphereCast(new Vector3(x+prelayer.prearea.step.x/2,height*preterrain.size.y+current_subfilter.cast_height,prelayer.counter_y), prelayer.prearea.step.x/2*current_subfilter.ray_radius,current_subfilter.ray_direction,out hit, current_subfilter.ray_length,current_subfilter.layerMask)) {

// Turns the layer number into its bit, so layer 8 becomes 256 for the mask test.
layerHit = (int)Mathf.Pow(2,hit.transform.gameObject.layer);
if ((layerHit & current_subfilter.layerMask) != 0) {
preplace_value=0;
}

else {
preplace_value=1;
}
}
else {
preplace_value=1;
}
}

				// Curves run in list order, each taking the previous result: Normal maps the
				// value, Random adds noise sized by the curve, Perlin adds noise scaled by the
				// curve and strength.
				pp2 = 0;
				while (pp2 < subfilter.precurve_list.Count) {

if (subfilter.precurve_list[pp2].type==curve_type_enum.Normal) {
preplace_value=subfilter.precurve_list[pp2].curve.Evaluate (preplace_value);
}
else if (subfilter.precurve_list[pp2].type==curve_type_enum.Random) {
				preplace_value2 = subfilter.precurve_list [pp2].curve.Evaluate (preplace_value);
			
				if (subfilter.precurve_list [pp2].abs == false) {
					// With a curve result of 0.2, noise spans -0.2..0.2 without abs and 0..0.2
					// with it.
					preplace_value = preplace_value + Random.Range (-preplace_value2, preplace_value2);
			} else {
				preplace_value=preplace_value+Random.Range (0, preplace_value2);
			}
}
else if (subfilter.precurve_list[pp2].type==curve_type_enum.Perlin) {
				preplace_value3 = subfilter.precurve_list [pp2].curve.Evaluate (preplace_value);
// Noise is sampled at prelayer.x and prelayer.counter_y, not at the x and counter_y arguments.
preplace_value2=(perlin_noise(prelayer.x,prelayer.counter_y,subfilter.precurve_list[pp2].offset.x,subfilter.precurve_list[pp2].offset.y,
                                                             subfilter.precurve_list[pp2].frequency,subfilter.precurve_list[pp2].detail,
                                             subfilter.precurve_list[pp2].detail_strength)*preplace_value3)*subfilter.precurve_list[pp2].strength;

if (subfilter.precurve_list [pp2].abs == false) {
// 2*value2 - value3 recentres the noise: with strength 1, noise 0.5 adds nothing, while 0 and 1
// add -value3 and +value3.
preplace_value=preplace_value+preplace_value2*2-preplace_value3;
} else {
preplace_value=preplace_value+preplace_value2;
}
}

pp2 += 1;
}

	// Preplace_value 1 keeps the stored neighbour value and 0 keeps the current input, both then
	// scaled by strength.
	if (subfilter.mode != subfilter_mode_enum.strength) {
		float FilterInput = filter_input;
		float FilterInput2 = filter_input;
		// posX is the column of x within the area, used to index last_value_y.
		int posX = (int)((x - prelayer.prearea.area.xMin) / prelayer.prearea.step.x);
		// The horizontal blend with last_value_x[0] applies only when posX is within step.x of
		// filter.last_pos_x.
		if (Mathf.Abs (posX - filter.last_pos_x) <= prelayer.prearea.step.x) {
			if (subfilter.mode == subfilter_mode_enum.smooth) FilterInput = Mathf.SmoothStep (filter.last_value_x [0], FilterInput, 1 - preplace_value) * subfilter.strength;
			if (subfilter.mode == subfilter_mode_enum.lerp) FilterInput = Mathf.Lerp (filter.last_value_x [0], FilterInput, 1 - preplace_value) * subfilter.strength;
		}

		// The vertical blend applies only when the point, snapped to the heightmap grid and
		// shifted one conversion step in y, lies in the current terrain's rect; otherwise
		// FilterInput2 stays unblended.
		for (int i = 0; i < terrains.Count; i++) {
			if (terrains [i].rect.Contains (new Vector2 (Mathf.Round (x / preterrain.heightmap_conversion.x) * preterrain.heightmap_conversion.x, counter_y + preterrain.heightmap_conversion.y))) {
				if (i == preterrain.index) {
					if (subfilter.mode == subfilter_mode_enum.smooth) FilterInput2 = Mathf.SmoothStep (filter.last_value_y [posX], FilterInput2, 1 - preplace_value) * subfilter.strength; else if (subfilter.mode == subfilter_mode_enum.lerp) FilterInput2 = Mathf.Lerp (filter.last_value_y [posX], FilterInput2, 1 - preplace_value) * subfilter.strength;
				}
			}
		}
			
		// Averaging the two blends means a point blended on one axis only is half smoothed.
		filter_input = (FilterInput + FilterInput2) / 2;
	}
	else {
		// With strength 0.5, value 0.4 and subfilter_value 0.8, min gives 0.2 + 0.4 = 0.6, a blend
		// rather than a replacement. Average divides each contribution by the filter's subfilter
		// count, so the sum over all subfilters is their mean.
		if (subfilter.output==subfilter_output_enum.add)
			subfilter_value=subfilter_value+preplace_value*subfilter.strength;
		else if (subfilter.output==subfilter_output_enum.subtract)
			subfilter_value=subfilter_value-preplace_value*subfilter.strength;
		else if (subfilter.output==subfilter_output_enum.min) {
			if (preplace_value*subfilter.strength<subfilter_value)
				subfilter_value=(preplace_value*subfilter.strength)+subfilter_value*(1-subfilter.strength);
		}
		else if (subfilter.output==subfilter_output_enum.max) {
			if (preplace_value*subfilter.strength>subfilter_value)
				subfilter_value=(preplace_value*subfilter.strength)+subfilter_value*(1-subfilter.strength);
		}
		else if (subfilter.output==subfilter_output_enum.average)
			subfilter_value=subfilter_value+(preplace_value*subfilter.strength/filter.presubfilter.subfilter_index.Count);
	}
}

/// <summary>
/// Reads one 16-bit sample, normalised to 0..1, into raw.output_pos and leaves the clamped pixel in
/// h_local_x and h_local_y. If the pixel lies past the byte data, output_pos is not written.
/// </summary>
public virtual void calc_raw_value (raw_class raw,float local_x,float local_y)
{

// When preterrain.index has a file_index entry, index_old selects the file; otherwise file 0.
if (raw.raw_list_mode == list_condition_enum.Terrain) {
	if (preterrain.index>raw.file_index.Count-1) {
		raw.raw_number=0;
	}
	else {
		raw.raw_number=preterrain.index_old;
	}
}

// Keeps raw_number below the file count for the lookups that follow.
if (raw.raw_number > raw.file_index.Count-1) {
	raw.raw_number=0;
}

Vector2 preplace_value;

float h_flip_x=0;
float h_flip_y=0;
float h_flip_direction_x=1;
float h_flip_direction_y=1;

if (raw.flip_x == true) {
	h_flip_direction_x=-1;
	// When flipped, the coordinate is mirrored as resolution - 1 - x, so no valid index is lost.
	h_flip_x=raw_files[raw.file_index[raw.raw_number]].resolution.x-1;
}
if (raw.flip_y == true) {
	h_flip_direction_y=-1;
	h_flip_y=raw_files[raw.file_index[raw.raw_number]].resolution.y-1;
}

float tile_start_x;
float tile_start_y;


if (raw.raw_mode == image_mode_enum.MultiTerrain) {
				tile_start_x = (raw_files [raw.file_index [raw.raw_number]].resolution.x / preterrain.tiles.x) * preterrain.tile_x;
				tile_start_y = (raw_files [raw.file_index [raw.raw_number]].resolution.y / preterrain.tiles.y) * preterrain.tile_z;
				// In MultiTerrain mode tile_start_x and tile_start_y shift the lookup to this terrain's
				// tile within one shared file. Example: resolution 2048 over 4 tiles, tile_x 2, gives
				// tile_start_x = 1024.
				preplace_value.x = Mathf.Round (((local_x / raw.conversion_step.x + tile_start_x) * h_flip_direction_x - raw.tile_offset_x + h_flip_x) / raw.tile_x);
				preplace_value.y = Mathf.Round (((local_y / raw.conversion_step.y + tile_start_y) * h_flip_direction_y - raw.tile_offset_y + h_flip_y) / raw.tile_y);
				
}
else if (raw.raw_mode == image_mode_enum.Terrain) {

// Example: local_x 100, conversion_step 0.5, no flip, offset 0, tile_x 1 gives pixel 200.
preplace_value.x=Mathf.Round(((local_x/raw.conversion_step.x)*h_flip_direction_x-raw.tile_offset_x+h_flip_x)/raw.tile_x);
preplace_value.y=Mathf.Round(((local_y/raw.conversion_step.y)*h_flip_direction_y-raw.tile_offset_y+h_flip_y)/raw.tile_y);
}
else {
// Other modes measure from prelayer.prearea.area_old before the same scaling.
preplace_value.x=Mathf.Round((((local_x-prelayer.prearea.area_old.x)/raw.conversion_step.x)*h_flip_direction_x-raw.tile_offset_x+h_flip_x)/raw.tile_x);
preplace_value.y=Mathf.Round((((local_y-prelayer.prearea.area_old.y)/raw.conversion_step.y)*h_flip_direction_y-raw.tile_offset_y+h_flip_y)/raw.tile_y);
}

// Rotation turns the pixel about the file centre expressed in sample steps.
if (raw.rotation==true) {
preplace_value=calc_rotation_pixel(preplace_value.x,preplace_value.y,raw_files[raw.file_index[raw.raw_number]].resolution.x/2/raw.conversion_step.x,raw_files[raw.file_index[raw.raw_number]].resolution.y/2/raw.conversion_step.y,raw.rotation_value);
}
h_local_x=(int)preplace_value.x;
h_local_y=(int)preplace_value.y;

// Clamping makes positions past an edge repeat the border sample.
if (h_local_y<0) {
h_local_y=0;
}
if (h_local_y>raw_files[raw.file_index[raw.raw_number]].resolution.y-1) {
h_local_y=(int)(raw_files[raw.file_index[raw.raw_number]].resolution.y-1);
}
if (h_local_x<0) {
h_local_x=0;
}
if (h_local_x>raw_files[raw.file_index[raw.raw_number]].resolution.x-1) {
h_local_x=(int)(raw_files[raw.file_index[raw.raw_number]].resolution.x-1);
}
// Two bytes per sample, row by row: pixel x 3, y 1 in a 1024-wide file starts at byte 2054.
int p=(int)(h_local_y*raw_files[raw.file_index[raw.raw_number]].resolution.x*2+h_local_x*2);
// On a short file it logs both sizes, moves prelayer.x and counter_y far out of range and clears
// generate.
if (p>raw_files[raw.file_index[raw.raw_number]].bytes.Length-1) {

Debug.Log ("The Raw Heightmap file '"+raw_files[raw.file_index[raw.raw_number]].file+"' has a lower resolution than selected. Please check the File size. It should be X*Y*2 = "+raw_files[raw.file_index[raw.raw_number]].resolution.x+"*"+raw_files[raw.file_index[raw.raw_number]].resolution.y+"*2 = "+raw_files[raw.file_index[raw.raw_number]].resolution.x*raw_files[raw.file_index[raw.raw_number]].resolution.y*2+" Bytes ("+raw_files[raw.file_index[raw.raw_number]].resolution.x+"*"+raw_files[raw.file_index[raw.raw_number]].resolution.y+" resolution). But the File size is "+raw_files[raw.file_index[raw.raw_number]].bytes.Length+" Bytes ("+Mathf.Round(Mathf.Sqrt(raw_files[raw.file_index[raw.raw_number]].bytes.Length/2))+"x"+Mathf.Round(Mathf.Sqrt(raw_files[raw.file_index[raw.raw_number]].bytes.Length/2))+" resolution).");
prelayer.x=999999999999;
prelayer.counter_y=-99999999999;
generate=false;
}
else {

// Mac reads the high byte first, Windows the low byte first: bytes 0x12 0x34 give 4660 or 13330,
// then divided by 65535.
if (raw_files[raw.file_index[raw.raw_number]].mode == raw_mode_enum.Mac) {
raw.output_pos=((raw_files[raw.file_index[raw.raw_number]].bytes[p]*256f+raw_files[raw.file_index[raw.raw_number]].bytes[p+1])/65535f);
}
else if (raw_files[raw.file_index[raw.raw_number]].mode == raw_mode_enum.Windows) {
raw.output_pos=((raw_files[raw.file_index[raw.raw_number]].bytes[p]+raw_files[raw.file_index[raw.raw_number]].bytes[p+1]*256f)/65535f);
}
}
}
/// <summary>
/// Samples the first terrain's area on a grid of about 128 by 128 and writes each filter_value as a
/// grey preview pixel. It replaces current_layer with a new heightmap layer and leaves it in place
/// after returning.
/// </summary>
public virtual void generate_filter (filter_class filter)
{
					layer_class layer = new layer_class ();
					Rect rect = terrains [0].prearea.area;
					// A 1000-unit wide area gives a step of 7.8125.
					Vector2 resolution = new Vector2 (rect.width / 128, rect.height / 128);
				Color tColor = new Color (1, 1, 1, 1);


current_layer=layer;
current_layer.output=layer_output_enum.heightmap;

for (float counter_y = rect.yMin; counter_y < rect.yMax; counter_y = counter_y + resolution.y) {
for (float x = rect.xMin; x < rect.xMax; x = x + resolution.x) {
// The result is read from filter_value, so it is zeroed before each call.
filter_value = 0;
calc_filter_value (filter,counter_y,x);
tColor[0]=filter_value;
tColor[1]=filter_value;
tColor[2]=filter_value;
// Pixel coordinates start at 0 only when the area's minimum is 0.
filter.preview_texture.SetPixel((int)(x/resolution.x), (int)(counter_y/resolution.y), tColor);
} 
}

// Apply uploads all SetPixel changes once after the loops.
filter.preview_texture.Apply ();
}
/// <summary>
/// Points each Terrain-mode Image filter and subfilter (not short_list) at the image for
/// terrain_index's index_old, clamped to the last image in its list.
/// </summary>
public virtual void set_image_terrain_mode (int terrain_index)
{
for (int p=0;p<filter.Count;p++) {

if (filter[p].type == condition_type_enum.Image && filter[p].preimage.image_list_mode == list_condition_enum.Terrain && filter[p].preimage.short_list!=true) {
{
filter[p].preimage.image_number=terrains[terrain_index].index_old;

if (filter[p].preimage.image_number>filter[p].preimage.image.Count-1) {
filter[p].preimage.image_number=filter[p].preimage.image.Count-1;
}
}
}
}
for (int p=0;p<subfilter.Count;p++) {

if (subfilter[p].type == condition_type_enum.Image && subfilter[p].preimage.image_list_mode == list_condition_enum.Terrain && subfilter[p].preimage.short_list!=true) {
{
subfilter[p].preimage.image_number=terrains[terrain_index].index_old;

if (subfilter[p].preimage.image_number>subfilter[p].preimage.image.Count-1) {
subfilter[p].preimage.image_number=subfilter[p].preimage.image.Count-1;
}
}
}
}
}
/// <summary>
/// Returns the tinted pixel and sets preimage.output and output_pos from the red channel or from
/// matching colour ranges. An empty image slot returns black and leaves output and output_pos as
/// they were, which calc_subfilter_value then reads.
/// </summary>
public virtual Color calc_image_value (image_class preimage,float local_x,float local_y)
{

if (preimage.image [preimage.image_number] == null) {
		return new Color(0,0,0);
	} else {



		float h_flip_x = 0;
		float h_flip_y = 0;
		float h_flip_direction_x = 1;
		float h_flip_direction_y = 1;															
		Color h;
		float wert = 0;

		// image_offset shifts every image lookup before mapping.
		local_x = local_x - prelayer.prearea.image_offset.x;
		local_y = local_y - prelayer.prearea.image_offset.y;

		Vector2 preplace_value;


if (preimage.flip_x == true) {
	
h_flip_direction_x=-1;
// Image flips mirror with width-1, so they map 0 to the last pixel, as raw flips do.
h_flip_x=preimage.image[preimage.image_number].width-1;
}
if (preimage.flip_y == true) {
	
h_flip_direction_y=-1;
h_flip_y=preimage.image[preimage.image_number].height-1;
}


float tile_start_x;
float tile_start_y;


// Mapping matches calc_raw_value; in MultiTerrain, width 1024 over 2 tiles at tile_x 1 starts at
// 512.
if (preimage.image_mode == image_mode_enum.Terrain) {
preplace_value.x=Mathf.Round((((local_x/preimage.conversion_step.x)*h_flip_direction_x-preimage.tile_offset_x+h_flip_x)/preimage.tile_x));
preplace_value.y=Mathf.Round((((local_y/preimage.conversion_step.y)*h_flip_direction_y-preimage.tile_offset_y+h_flip_y)/preimage.tile_y));
}
else if (preimage.image_mode == image_mode_enum.MultiTerrain) {
				tile_start_x = (preimage.image[preimage.image_number].width / preterrain.tiles.x) * preterrain.tile_x;
				tile_start_y = (preimage.image[preimage.image_number].height / preterrain.tiles.y) * preterrain.tile_z;
				preplace_value.x = Mathf.Round (((local_x / preimage.conversion_step.x + tile_start_x) * h_flip_direction_x - preimage.tile_offset_x + h_flip_x) / preimage.tile_x);
				preplace_value.y = Mathf.Round (((local_y / preimage.conversion_step.y + tile_start_y) * h_flip_direction_y - preimage.tile_offset_y + h_flip_y) / preimage.tile_y);
			}
else {
// This mode is not rounded; the int cast at GetPixel truncates, so 3.7 reads pixel 3.
preplace_value.x=((((local_x-prelayer.prearea.area_old.x)/preimage.conversion_step.x)*h_flip_direction_x-preimage.tile_offset_x+h_flip_x)/preimage.tile_x);
preplace_value.y=((((local_y-prelayer.prearea.area_old.y)/preimage.conversion_step.y)*h_flip_direction_y-preimage.tile_offset_y+h_flip_y)/preimage.tile_y);
}

if (preimage.rotation==true) {
preplace_value=calc_rotation_pixel(preplace_value.x,preplace_value.y,preimage.image[preimage.image_number].width/2/preimage.conversion_step.x, preimage.image[preimage.image_number].height/2/preimage.conversion_step.y,preimage.rotation_value);
}


				bool isDraw = true;

// With clamp set, positions outside the image give black; without it GetPixel follows the
// texture's wrap mode.
if (preimage.clamp) {
	if (
		(
			preplace_value.x > preimage.image [preimage.image_number].width || preplace_value.x < 0
		)
	||
		(
			preplace_value.y > preimage.image [preimage.image_number].height || preplace_value.y < 0
		)
	)
						isDraw = false;
}


if (isDraw)
				h = preimage.image [preimage.image_number].GetPixel ((int)preplace_value.x, (int)preplace_value.y);
else
				h = Color.black;

				// The tint scales every channel; red 0.8 with tint red 0.5 gives output_pos 0.4.
				h *= preimage.image_color;
				preimage.output = true;
				preimage.output_pos = h [0];

// Colour ranges run unless edge blur is on for a splat layer, which takes the branch below.
if (preimage.edge_blur==false || current_layer.output!=layer_output_enum.splat) {

// Output starts false and only a matching range sets it; a later match overwrites an earlier
// output_pos.
if (preimage.precolor_range.color_range.Count>0) {
preimage.output=false;
count_color_range=0;
while (count_color_range < preimage.precolor_range.color_range.Count) {
Color color_start = preimage.precolor_range.color_range[count_color_range].color_start;
Color color_end = preimage.precolor_range.color_range[count_color_range].color_end;

// wert is not reset per range, so a splat layer without splats keeps the previous wert, 0 on the
// first range.
if (preimage.select_mode == select_mode_enum.free)
wert = preimage.precolor_range.color_range[count_color_range].output;
else {
if (current_layer.output == layer_output_enum.color)
wert = current_layer.color_output.precolor_range [0].color_range_value.select_value [preimage.precolor_range.color_range [count_color_range].select_output];
else if (current_layer.output == layer_output_enum.splat)
{
if (current_layer.splat_output.splat.Count>0)
wert = current_layer.splat_output.splat_value.select_value [preimage.precolor_range.color_range [count_color_range].select_output];
}
else if (current_layer.output == layer_output_enum.tree)
wert = current_layer.tree_output.tree_value.select_value [preimage.precolor_range.color_range [count_color_range].select_output];
else if (current_layer.output == layer_output_enum.grass)
wert = current_layer.grass_output.grass_value.select_value [preimage.precolor_range.color_range [count_color_range].select_output];
else if (current_layer.output == layer_output_enum.@object)
wert = current_layer.object_output.object_value.select_value [preimage.precolor_range.color_range [count_color_range].select_output];
}

// invert makes a one_color range fire for every colour except color_start.
if (preimage.precolor_range.color_range[count_color_range].one_color) {
if (preimage.precolor_range.color_range[count_color_range].color_start == h && preimage.precolor_range.color_range[count_color_range].invert == false) {
preimage.output_pos = wert;
preimage.output = true;
}
else if (preimage.precolor_range.color_range[count_color_range].color_start != h && preimage.precolor_range.color_range[count_color_range].invert == true) {
preimage.output_pos = wert;
preimage.output = true;
}
}
else if (color_in_range (h,color_start,color_end)) {

// Free mode maps the position of h between start and end through the range curve; select modes
// store that position in output_alpha and filter_strength and use wert.
if (preimage.precolor_range.color_range[count_color_range].invert == false) {
if (preimage.select_mode == select_mode_enum.free)
preimage.output_pos = preimage.precolor_range.color_range[count_color_range].precurve.curve.Evaluate (calc_color_pos (h,color_start,color_end));
else {
preimage.output_pos = wert;
preimage.output_alpha = calc_color_pos (h,color_start,color_end);
this.filter_strength = calc_color_pos (h,color_start,color_end);
}

preimage.output = true;
}
}
else if (preimage.precolor_range.color_range[count_color_range].invert == true) {
// An inverted range fires for colours outside start..end, without setting filter_strength.
if (preimage.select_mode == select_mode_enum.free) {
preimage.output_pos = preimage.precolor_range.color_range [count_color_range].precurve.curve.Evaluate (calc_color_pos (h,color_start,color_end));
preimage.output=true;
}
else {
preimage.output_pos = wert;
preimage.output_alpha = calc_color_pos (h,color_start,color_end);
preimage.output=true;
}
}
count_color_range=count_color_range+1;
}
}
}
else {
// Radius 2 reads a 5 by 5 block starting two pixels left and below the sample.
float edge_blur_radius = preimage.edge_blur_radius;
float edge_blur_size = edge_blur_radius * 2 + 1;
preplace_value.x=preplace_value.x-edge_blur_radius;
preplace_value.y=preplace_value.y-edge_blur_radius;


// Each edge clamp shrinks the shared side by the radius: radius 2 at x -1 moves to 0 with side 3.
if (preplace_value.x < 0) {
preplace_value.x=0;
edge_blur_size=edge_blur_size-edge_blur_radius;
}

if (preplace_value.y < 0) {
preplace_value.y=0;
edge_blur_size=edge_blur_size-edge_blur_radius;
}

if (preplace_value.x > preimage.image [preimage.image_number].width - edge_blur_size - 1) {
preplace_value.x=preimage.image [preimage.image_number].width - edge_blur_size - 1;
edge_blur_size=edge_blur_size-edge_blur_radius;
}

if (preplace_value.y > preimage.image [preimage.image_number].height - edge_blur_size - 1) {
preplace_value.y=preimage.image [preimage.image_number].height - edge_blur_size - 1;
edge_blur_size=edge_blur_size-edge_blur_radius;
}

Color[] color = preimage.image [preimage.image_number].GetPixels ((int)preplace_value.x, (int)preplace_value.y,(int)edge_blur_size,(int)edge_blur_size);




					// Cleared each call so splat_calc holds this sample's weights alone.
					for (int p = 0; p < current_layer.splat_output.splat_calc.Count; p++) {
						current_layer.splat_output.splat_calc [p]=0.0f;
					}



for (int p2 = 0; p2 < color.Length; p2++) {


if (current_layer.splat_output.splat.Count>0) {
count_color_range = 0;
while (count_color_range < preimage.precolor_range.color_range.Count) {


						// Block pixels are compared untinted. Free mode adds output divided by
						// block size onto the tinted red output_pos; splat select adds 1/block
						// size to the splat picked by wert, e.g. wert 0.5 with 4 splats picks
						// splat[2].
						if ((color [p2] == preimage.precolor_range.color_range [count_color_range].color_start)) {

							if (preimage.select_mode == select_mode_enum.free)
							preimage.output_pos = preimage.output_pos + (preimage.precolor_range.color_range [count_color_range].output / (color.Length * 1.0f));
							else {
							if (current_layer.output == layer_output_enum.splat)
							{
							wert = current_layer.splat_output.splat_value.select_value [preimage.precolor_range.color_range [count_color_range].select_output];
							current_layer.splat_output.splat_calc[current_layer.splat_output.splat[(int)(wert*current_layer.splat_output.splat.Count)]] = current_layer.splat_output.splat_calc[current_layer.splat_output.splat[(int)(wert*current_layer.splat_output.splat.Count)]]+(1f / (color.Length * 1.0f));
								}
							}
}

count_color_range=count_color_range+1;
}
}
}


}
// Callers read range results from preimage, not from this colour.
return h;
}
}
}
