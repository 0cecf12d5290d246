using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Generation: each test builds terrains in the stand-in, a layer tree as the editor would,
// presses Generate (generate_begin) and runs frames through the component's Update, then reads the
// terrains back.
public class GenerationTests
{
	// A component with tiles x tiles terrains of 64 x 20 x 64 (heightmap 33, alphamap and detail 32) at
	// flat height h, with splats splat prototypes, one tree and one detail prototype, every output off.
	static terraincomposer_save make(int tiles = 1, int splats = 2, float h = 0.5f)
	{
		Frame.reset();
		terraincomposer_save tc = new GameObject("tc").AddComponent<terraincomposer_save>();
		for (int z = 0; z < tiles; z++) for (int x = 0; x < tiles; x++) {
			Terrain terrain = new GameObject("T" + x + z).AddComponent<Terrain>();
			terrain.transform.position = new Vector3(x * 64, 0, z * 64);
			TerrainData data = terrain.terrainData = new TerrainData();
			data.size = new Vector3(64, 20, 64);
			data.alphamapResolution = 32;
			data.SetDetailResolution(32, 8);
			data.splatPrototypes = Enumerable.Range(0, splats).Select(i => new SplatPrototype()).ToArray();
			data.treePrototypes = new TreePrototype[] { new TreePrototype() };
			data.detailPrototypes = new DetailPrototype[] { new DetailPrototype() };
			heights(terrain, (i, j) => h);
			tc.terrains.Add(new terrain_class { terrain = terrain, tile_x = x, tile_z = z, tiles = new Vector2(tiles, tiles) });
		}
		tc.get_all_terrain_settings("(all)(fir)");
		tc.add_prelayer(false);
		tc.disable_outputs();
		return tc;
	}

	static void heights(Terrain terrain, Func<int, int, float> h)
	{
		float[,] a = new float[33, 33];
		for (int y = 0; y < 33; y++) for (int x = 0; x < 33; x++) a[y, x] = h(x, y);
		terrain.terrainData.SetHeights(0, 0, a);
	}

	// A new layer of the prelayer (its output turned on) with one filter of the type; returns the filter.
	static filter_class layer(terraincomposer_save tc, layer_output_enum output, condition_type_enum type, float strength = 1, int prelayer = 0)
	{
		prelayer_class p = tc.prelayers[prelayer];
		tc.add_layer(p, p.layer.Count, output, 0, p.layer.Count, true, true, false);
		p.layer[p.layer.Count - 1].strength = strength;
		typeof(terraincomposer_save).GetField(output + "_output").SetValue(tc, true);
		filter_class f = tc.filter[tc.filter.Count - 1];
		f.type = type;
		return f;
	}

	static filter_class filter(terraincomposer_save tc, int layer_index, condition_type_enum type, float curve_position = 1)
	{
		tc.add_filter(tc.prelayers[0].layer[layer_index].prefilter.filter_index.Count, tc.prelayers[0].layer[layer_index].prefilter);
		filter_class f = tc.filter[tc.filter.Count - 1];
		f.type = type;
		f.curve_position = curve_position;
		return f;
	}

	static void entries(value_class value, int count)
	{
		for (int i = 0; i < count; i++) { value.value.Add(1); value.active.Add(true); }
		value.calc_value();
	}

	// Generate (which turns generate on), then frames until generate is off; returns the frames run.
	static int generate(terraincomposer_save tc)
	{
		Assert.Equal(1, tc.generate_begin());
		int frames = 0;
		for (; tc.generate && frames < 3000; frames++) {
			tc.Update();
			Frame.advance(1 / 60f);
		}
		Assert.False(tc.generate);
		return frames;
	}

	// A splat layer with entries for the two prototypes and an Image filter in select mode on red (left
	// half) and green (right half); returns the filter.
	static filter_class halves(terraincomposer_save tc, int left, int right)
	{
		filter_class f = layer(tc, layer_output_enum.splat, condition_type_enum.Image);
		splat_output_class splat = tc.prelayers[0].layer[0].splat_output;
		splat.splat.AddRange(new[] { left, right });
		entries(splat.splat_value, 2);
		Texture2D image = new Texture2D(32, 32);
		for (int y = 0; y < 32; y++) for (int x = 0; x < 32; x++) image.SetPixel(x, y, x < 16 ? new Color(1, 0, 0) : new Color(0, 1, 0));
		f.preimage.image[0] = image;
		f.preimage.image_auto_scale = false;
		f.preimage.conversion_step = new Vector2(64f / 31, 64f / 31);
		f.preimage.select_mode = select_mode_enum.select;
		return f;
	}

	static float[,] heights_of(terraincomposer_save tc, int t) => tc.terrains[t].terrain.terrainData.GetHeights(0, 0, 33, 33);
	static float[] weights(terraincomposer_save tc, int x, int y, int t = 0) => tc.terrains[t].terrain.terrainData.GetAlphamaps(x, y, 1, 1).Cast<float>().ToArray();

	[Fact]
	public void Heightmap_layer_shapes_one_terrain_and_tiles()
	{
		terraincomposer_save tc = make();
		layer(tc, layer_output_enum.heightmap, condition_type_enum.Always, 0.5f).curve_position = 0.6f;
		Assert.True(generate(tc) > 1);
		foreach (float h in heights_of(tc, 0)) Assert.Equal(0.3f, h, 4);

		// 2x2 tiles with the editor's Perlin heightmap layer: hills that differ per tile and meet at the seams.
		tc = make(2);
		tc.add_layer(tc.prelayers[0], 0, layer_output_enum.heightmap, 0, 0, true, true, true);
		tc.heightmap_output = true;
		tc.filter[0].curve_position = 0;
		tc.filter[0].precurve_list[0].abs = true;
		tc.filter[0].precurve_list[0].frequency = 30;
		generate(tc);
		float[][,] h4 = Enumerable.Range(0, 4).Select(t => heights_of(tc, t)).ToArray();
		Assert.NotEqual(h4[0][10, 10], h4[3][10, 10]);
		Assert.True(h4.All(a => a.Cast<float>().Max() - a.Cast<float>().Min() > 0.1f));
		for (int i = 0; i < 33; i++) {
			Assert.Equal(h4[0][i, 32], h4[1][i, 0]);
			Assert.Equal(h4[0][32, i], h4[2][0, i]);
		}
		// After the last tile the tiles are linked to their neighbours.
		Terrain[] t4 = tc.terrains.Select(t => t.terrain).ToArray();
		Assert.Equal(new[] { null, t4[2], t4[1], null }, new[] { t4[0].leftNeighbor, t4[0].topNeighbor, t4[0].rightNeighbor, t4[0].bottomNeighbor });
		Assert.Equal(new[] { t4[2], null, null, t4[1] }, new[] { t4[3].leftNeighbor, t4[3].topNeighbor, t4[3].rightNeighbor, t4[3].bottomNeighbor });
	}

	[Fact]
	public void World_mode_paints_every_tile_in_one_pass()
	{
		terraincomposer_save tc = make(2, 3, 0.2f);
		heights(tc.terrains[3].terrain, (x, y) => 0.8f);
		tc.prelayers[0].prearea.active = true;
		tc.prelayers[0].prearea.area = new Rect(0, 0, 128, 128);
		layer(tc, layer_output_enum.splat, condition_type_enum.Height);
		tc.prelayers[0].layer[0].splat_output.splat.AddRange(new[] { 1, 2 });
		entries(tc.prelayers[0].layer[0].splat_output.splat_value, 2);
		// A frame of 41 rows from the top (y 128 to 48) marks the tiles that its last row crosses.
		tc.generate_speed = 40;
		tc.generate_begin();
		tc.Update();
		Assert.Equal((true, false), (tc.terrains[0].on_row, tc.terrains[2].on_row));
		generate(tc);
		for (int t = 0; t < 4; t++) Assert.Equal(t == 3 ? new float[] { 0, 0, 1 } : new float[] { 0, 1, 0 }, weights(tc, 10, 20, t));
	}

	[Fact]
	public void Splat_layer_fills_four_layers_a_texture_and_colour_layer_the_colour_map()
	{
		// Height picks prototype 1 below half and 4 above it, which is channel r of the second texture.
		terraincomposer_save tc = make(1, 5);
		heights(tc.terrains[0].terrain, (x, y) => x < 16 ? 0.2f : 0.8f);
		layer(tc, layer_output_enum.splat, condition_type_enum.Height);
		splat_output_class splat = tc.prelayers[0].layer[0].splat_output;
		splat.splat.AddRange(new[] { 1, 4 });
		entries(splat.splat_value, 2);
		generate(tc);
		Assert.Equal(new float[] { 0, 1, 0, 0, 0 }, weights(tc, 4, 10));
		Assert.Equal(new float[] { 0, 0, 0, 0, 1 }, weights(tc, 28, 10));
		Assert.Equal(1, tc.terrains[0].terrain.terrainData.alphamapTextures[1].GetPixel(28, 10).r);

		// Colour from red to blue by height, into the alphamap textures, the runtime alphamap or ColorGlobal.
		for (int mode = 0; mode < 3; mode++) {
			tc = make(1, 3);
			heights(tc.terrains[0].terrain, (x, y) => 0.2f);
			tc.settings.runtime_create_terrain = mode == 1;
			tc.settings.direct_colormap = mode == 2;
			tc.terrains[0].ColorGlobal = new Texture2D(32, 32);
			layer(tc, layer_output_enum.color, condition_type_enum.Height);
			precolor_range_class range = tc.prelayers[0].layer[0].color_output.precolor_range[0];
			range.color_range.Add(new color_range_class { color_start = new Color(1, 0, 0), color_end = new Color(0, 0, 1) });
			entries(range.color_range_value, 1);
			generate(tc);
			float[] rgb = mode == 2 ? new float[] { tc.terrains[0].ColorGlobal.GetPixel(9, 9).r, tc.terrains[0].ColorGlobal.GetPixel(9, 9).g, tc.terrains[0].ColorGlobal.GetPixel(9, 9).b } : weights(tc, 9, 9);
			Assert.Equal(new float[] { 0.8f, 0, 0.2f }, rgb.Select(v => (float)Math.Round(v, 4)).ToArray());
			if (mode == 2) Assert.Equal(new float[] { 1, 0, 0 }, weights(tc, 9, 9));
		}
	}

	[Fact]
	public void Splat_image_filter_with_edge_blur_blends_the_border_of_two_ranges()
	{
		// Red on the left half selects entry 0 (prototype 2), green on the right entry 1 (prototype 3); a 5 x 5 block blurs.
		terraincomposer_save tc = make(splats: 4);
		filter_class f = halves(tc, 2, 3);
		f.preimage.edge_blur = true;
		f.preimage.edge_blur_radius = 2;
		for (int r = 0; r < 2; r++) f.preimage.precolor_range.color_range.Add(new color_range_class { color_start = r == 0 ? new Color(1, 0, 0) : new Color(0, 1, 0), select_output = r });
		entries(f.preimage.precolor_range.color_range_value, 2);
		generate(tc);
		Assert.Equal(new float[] { 0, 0, 1, 0 }, weights(tc, 8, 10));
		Assert.Equal(new float[] { 0, 0, 0.6f, 0.4f }, weights(tc, 15, 10), new Close());
		Assert.Equal(new float[] { 0, 0, 0.4f, 0.6f }, weights(tc, 16, 10), new Close());
		Assert.Equal(new float[] { 0, 0, 0, 1 }, weights(tc, 24, 10));
	}

	[Fact]
	public void Splat_image_filter_with_an_inverted_range_selects_every_other_colour()
	{
		// Red on the left half, green on the right: the inverted red range selects entry 1 (prototype 1) off red.
		terraincomposer_save tc = make();
		filter_class f = halves(tc, 0, 1);
		f.preimage.precolor_range.color_range.Add(new color_range_class { color_start = new Color(1, 0, 0), color_end = new Color(1, 0, 0), invert = true, select_output = 1 });
		entries(f.preimage.precolor_range.color_range_value, 1);
		generate(tc);
		Assert.Equal(new float[] { 1, 0 }, weights(tc, 8, 10));
		Assert.Equal(new float[] { 0, 1 }, weights(tc, 24, 10));
	}

	[Fact]
	public void MaxCount_filter_stops_a_splat_layer_after_output_max_points()
	{
		terraincomposer_save tc = make();
		layer(tc, layer_output_enum.splat, condition_type_enum.Always).curve_position = 0.75f;
		splat_output_class splat = tc.prelayers[0].layer[0].splat_output;
		splat.splat.AddRange(new[] { 0, 1 });
		entries(splat.splat_value, 2);
		filter(tc, 0, condition_type_enum.MaxCount).output_max = 10;
		generate(tc);
		int painted = Enumerable.Range(0, 32 * 32).Count(i => weights(tc, i % 32, i / 32)[1] > 0);
		Assert.Equal(10, painted);
	}

	[Fact]
	public void Tree_layer_places_trees_by_their_entries_and_grass_layer_fills_details()
	{
		terraincomposer_save tc = make();
		layer(tc, layer_output_enum.tree, condition_type_enum.Always);
		tree_output_class trees = tc.prelayers[0].layer[0].tree_output;
		tree_class tree = new tree_class(tc, true) { height_start = 2, height_end = 6, width_start = 1, width_end = 3, min_distance = new Vector3(10, 0, 0) };
		tc.filter[tc.filter.Count - 1].type = condition_type_enum.Always;
		tc.filter[tc.filter.Count - 1].curve_position = 0.25f;
		tree.precolor_range.color_range.Add(new color_range_class { color_start = new Color(0, 1, 0), color_end = new Color(0, 1, 0) });
		entries(tree.precolor_range.color_range_value, 1);
		trees.tree.Add(tree);
		entries(trees.tree_value, 1);
		layer(tc, layer_output_enum.grass, condition_type_enum.Always);
		tc.prelayers[0].layer[1].grass_output.grass.Add(new grass_class());
		entries(tc.prelayers[0].layer[1].grass_output.grass_value, 1);
		tc.settings.grass_density = 3;
		generate(tc);

		TerrainData data = tc.terrains[0].terrain.terrainData;
		TreeInstance[] placed = data.treeInstances;
		Assert.True(placed.Length > 10);
		Assert.Equal(placed.Length, trees.placed);
		foreach (TreeInstance t in placed) {
			Assert.Equal(3, t.heightScale, 4);
			Assert.Equal(1.5f, t.widthScale, 4);
			Assert.Equal(new Color(0, 1, 0, 0), t.color);
			Assert.Equal(0.5f, t.position.y, 4);
			foreach (TreeInstance o in placed) if (!o.Equals(t)) Assert.True(Vector3.Distance(new Vector3(t.position.x, 0, t.position.z) * 64, new Vector3(o.position.x, 0, o.position.z) * 64) >= 10);
		}
		int[,] grass = data.GetDetailLayer(0, 0, 32, 32, 0);
		Assert.All(grass.Cast<int>(), g => Assert.True(g > 0 && g % 3 == 0));
	}

	[Fact]
	public void Object_layer_places_objects_with_parents_combine_and_a_nested_prelayer()
	{
		terraincomposer_save tc = make();
		tc.Combine_Children = new GameObject("combine");
		layer(tc, layer_output_enum.@object, condition_type_enum.Always);
		GameObject houses = new GameObject("houses");
		object_class house = new object_class { object1 = new GameObject("house"), parent = houses.transform, combine = true, mesh_combine = 2,
			place_maximum = true, place_max = 3, min_distance = new Vector3(12, 0, 0), prelayer_created = true, prelayer_index = 1,
			rotation_start = new Vector3(0, 90, 0), rotation_end = new Vector3(0, 90, 0) };
		tc.prelayers[0].layer[0].object_output.@object.Add(house);
		entries(tc.prelayers[0].layer[0].object_output.object_value, 1);
		// The nested prelayer: pebbles in the 8 x 8 area around each house.
		tc.add_prelayer(false);
		tc.prelayers[1].prearea.active = true;
		tc.prelayers[1].prearea.area = new Rect(-4, -4, 8, 8);
		layer(tc, layer_output_enum.@object, condition_type_enum.Always, 0.5f, 1);
		tc.prelayers[1].layer[0].object_output.@object.Add(new object_class { object1 = new GameObject("pebble") });
		entries(tc.prelayers[1].layer[0].object_output.object_value, 1);
		generate(tc);

		// Three houses under two combine parents (two and one), turned 90, at least 12 apart, on the ground.
		Transform[] combines = houses.transform.Cast<Transform>().ToArray();
		Assert.Equal(new[] { 2, 1 }, combines.Select(c => c.childCount).ToArray());
		Transform[] placed = combines.SelectMany(c => c.Cast<Transform>()).ToArray();
		Assert.All(combines, c => Assert.Equal("house", c.name));
		foreach (Transform h in placed) {
			Assert.Equal(10, h.position.y, 3);
			Assert.Equal(90, h.rotation.eulerAngles.y, 2);
			Assert.InRange(h.localScale.x, 1, 2);
			Assert.Equal(h.localScale.x, h.localScale.y, 4);
			foreach (Transform o in placed) if (o != h) Assert.True(Vector3.Distance(h.position, o.position) >= 12);
			// Its pebbles are its children, within its area.
			Assert.True(h.childCount > 0);
			foreach (Transform p in h) {
				Assert.StartsWith("pebble", p.name);
				Assert.InRange(p.position.x - h.position.x, -4 * h.localScale.x - 1.5f, 4 * h.localScale.x + 1.5f);
			}
		}
	}

	[Fact]
	public void Line_placement_records_points_and_places_pieces_along_them()
	{
		terraincomposer_save tc = make();
		tc.script_base = tc;
		layer(tc, layer_output_enum.@object, condition_type_enum.Always);
		object_output_class output = tc.prelayers[0].layer[0].object_output;
		output.object_mode = object_mode_enum.LinePlacement;
		Transform fences = new GameObject("fences").transform;
		output.@object.Add(new object_class { object1 = new GameObject("fence"), parent = fences, mesh_size = new Vector3(0.8f, 1, 1) });
		entries(output.object_value, 1);
		// Red pixels mark the line; blue x 255 (0, 1, 2) orders its three points.
		Texture2D image = new Texture2D(64, 64);
		image.SetPixel(10, 10, new Color(1, 0, 0.5f / 255));
		image.SetPixel(40, 10, new Color(1, 0, 1.5f / 255));
		image.SetPixel(40, 40, new Color(1, 0, 2.5f / 255));
		output.line_placement.preimage.image[0] = image;
		output.line_placement.line_list[0].color = new Color(1, 0, 0);
		output.line_placement.line_list[0].point_length = 3;
		generate(tc);

		Assert.Equal(new[] { new Vector3(10, 10, 10), new Vector3(40, 10, 10), new Vector3(40, 10, 40) }, output.line_placement.line_list[0].points);
		// Pieces 1.6 long: 18 along each stretch of 30, each on the ground.
		Assert.Equal(36, fences.childCount);
		Assert.All(fences.Cast<Transform>(), f => Assert.Equal(10, f.position.y, 3));
	}

	[Fact]
	public void Export_fills_the_export_texture_and_leaves_the_terrain()
	{
		terraincomposer_save tc = make();
		heights(tc.terrains[0].terrain, (x, y) => x < 16 ? 0.2f : 0.8f);
		tc.button_export = true;
		layer(tc, layer_output_enum.splat, condition_type_enum.Height);
		tc.prelayers[0].layer[0].splat_output.splat.AddRange(new[] { 0, 1 });
		entries(tc.prelayers[0].layer[0].splat_output.splat_value, 2);
		generate(tc);
		Assert.Equal(new Color(1, 0, 0, 1), tc.export_texture.GetPixel(4, 10));
		Assert.Equal(new Color(0, 1, 0, 1), tc.export_texture.GetPixel(28, 10));
		Assert.Equal(1, tc.generate_export);
		Assert.Equal(new float[] { 1, 0 }, weights(tc, 28, 10));

		// A heightmap layer (half the terrain's height, which rises with y; another output on so that it is
		// read) fills export_bytes: rows by heightmap y, 16 bit hi/lo, non-zero above row 0; the heights stay.
		tc = make();
		heights(tc.terrains[0].terrain, (x, y) => y / 64f);
		tc.button_export = true;
		tc.tree_output = true;
		layer(tc, layer_output_enum.heightmap, condition_type_enum.Height, 0.5f);
		generate(tc);
		Assert.Equal(33 * 33 * 2, tc.export_bytes.Length);
		for (int y = 0; y < 33; y++) for (int x = 0; x < 33; x++) {
			Assert.Equal(y / 128f, (tc.export_bytes[(y * 33 + x) * 2] * 256 + tc.export_bytes[(y * 33 + x) * 2 + 1]) / 65535f, 1e-4f);
			Assert.Equal(y / 64f, heights_of(tc, 0)[y, x], 4);
		}
	}

	[Fact]
	public void Filter_preview_draws_the_filter()
	{
		terraincomposer_save tc = make();
		filter_class f = layer(tc, layer_output_enum.heightmap, condition_type_enum.Always);
		f.curve_position = 0.3f;
		f.preview_texture = new Texture2D(128, 128);
		tc.generate_filter(f);
		Assert.All(f.preview_texture.GetPixels(), c => Assert.Equal(new[] { 0.3f, 0.3f, 0.3f, 1 }, new[] { c.r, c.g, c.b, c.a }, new Close()));
	}

	[Fact]
	public void Condition_types_give_the_filter_input()
	{
		// Each heightmap filter on a ramp terrain (0 at the left to 0.5 at the right).
		Texture2D image = new Texture2D(33, 33);
		image.SetPixel(20, 7, new Color(0.7f, 0, 0));
		var cases = new (condition_type_enum type, Action<terraincomposer_save, filter_class> set, float expect)[] {
			(condition_type_enum.Height, (tc, f) => {}, 20 / 64f),
			(condition_type_enum.Image, (tc, f) => { f.preimage.image[0] = image; f.preimage.image_auto_scale = false; f.preimage.conversion_step = new Vector2(2, 2); }, 0.7f),
			// An inverted one-colour range gives its output to every colour but its own.
			(condition_type_enum.Image, (tc, f) => { f.preimage.image[0] = image; f.preimage.image_auto_scale = false; f.preimage.conversion_step = new Vector2(2, 2);
				f.preimage.precolor_range.color_range.Add(new color_range_class { color_start = new Color(0.7f, 0, 0), one_color = true, invert = true });
				entries(f.preimage.precolor_range.color_range_value, 1); }, 0),
			(condition_type_enum.Always, (tc, f) => f.curve_position = 0.35f, 0.35f),
			// The ramp's angle by the default smooth_angle: its corners a sample either side, atan(rise / run) / 90.
			(condition_type_enum.Steepness, (tc, f) => {}, Mathf.Atan(Mathf.Round(40f / 64 * 101) / 101 / (64f / 33 * 3)) * Mathf.Rad2Deg / 90),
			// A lerp subfilter at 0 takes the point's own input times its strength wherever it blends with
			// the neighbour values (buffers made by the "(slv)" pass).
			(condition_type_enum.Always, (tc, f) => { f.curve_position = 0.35f; tc.subfilter.Add(new subfilter_class { type = condition_type_enum.Always, mode = subfilter_mode_enum.lerp, curve_position = 0, strength = 0.5f }); f.presubfilter.subfilter_index.Add(tc.subfilter.Count - 1); }, 0.175f),
			(condition_type_enum.RandomRange, (tc, f) => f.range_end = 0, 0),
			(condition_type_enum.Splatmap, (tc, f) => { f.splat_index = 1; tc.texture_fill(tc.terrains[0].terrain.terrainData.alphamapTextures[0], new Color(0.4f, 0.6f, 0, 0), true); }, 0.6f),
		};
		foreach (var c in cases) {
			terraincomposer_save tc = make();
			heights(tc.terrains[0].terrain, (x, y) => x / 64f);
			// A heightmap-only run reads no heights (only_heightmap), so another output is on.
			tc.tree_output = true;
			c.set(tc, layer(tc, layer_output_enum.heightmap, c.type));
			generate(tc);
			Assert.Equal(c.expect, heights_of(tc, 0)[7, 20], 3);
		}
	}

	[Fact]
	public void Output_modes_mix_the_filter_in_by_strength()
	{
		// 0.6 from a first filter, then 0.2 mixed in at strength 0.5.
		var expect = new Dictionary<condition_output_enum, float> {
			[condition_output_enum.add] = 0.7f, [condition_output_enum.subtract] = 0.5f, [condition_output_enum.change] = 0.4f,
			[condition_output_enum.multiply] = 0.36f, [condition_output_enum.devide] = 1, [condition_output_enum.difference] = 0.5f,
			[condition_output_enum.average] = 0.5f, [condition_output_enum.max] = 0.6f, [condition_output_enum.min] = 0.4f };
		foreach (var e in expect) {
			terraincomposer_save tc = make();
			layer(tc, layer_output_enum.heightmap, condition_type_enum.Always).curve_position = 0.6f;
			filter_class second = filter(tc, 0, condition_type_enum.Always, 0.2f);
			second.output = e.Key;
			second.strength = 0.5f;
			generate(tc);
			Assert.Equal(e.Value, heights_of(tc, 0)[5, 5], 4);
		}
	}

	[Fact]
	public void Strength_subfilter_masks_the_filter_and_the_placing()
	{
		// An image subfilter, white on the left half: heights and trees only there.
		terraincomposer_save tc = make(1, 2, 0);
		Texture2D mask = new Texture2D(33, 33);
		mask.wrapMode = TextureWrapMode.Clamp;
		for (int y = 0; y < 33; y++) for (int x = 0; x < 33; x++) mask.SetPixel(x, y, x < 16 ? Color.white : Color.black);
		foreach (layer_output_enum output in new[] { layer_output_enum.heightmap, layer_output_enum.tree }) {
			filter_class f = layer(tc, output, condition_type_enum.Always);
			f.curve_position = 0.8f;
			tc.subfilter.Add(new subfilter_class { type = condition_type_enum.Image });
			tc.subfilter[tc.subfilter.Count - 1].preimage.image[0] = mask;
			f.presubfilter.subfilter_index.Add(tc.subfilter.Count - 1);
		}
		tree_output_class trees = tc.prelayers[0].layer[1].tree_output;
		trees.tree.Add(new tree_class(tc, false));
		entries(trees.tree_value, 1);
		generate(tc);
		Assert.Equal(0.8f, heights_of(tc, 0)[10, 8], 4);
		Assert.Equal(0, heights_of(tc, 0)[10, 24], 4);
		Assert.NotEmpty(tc.terrains[0].terrain.terrainData.treeInstances);
		Assert.All(tc.terrains[0].terrain.terrainData.treeInstances, t => Assert.True(t.position.x < 0.5f));
	}

	[Fact]
	public void Generate_begin_and_output_report_errors()
	{
		terraincomposer_save tc = make(1, 0);
		layer(tc, layer_output_enum.splat, condition_type_enum.Height);
		Assert.Equal(-3, tc.generate_begin());
		tc = make(1, 1);
		layer(tc, layer_output_enum.splat, condition_type_enum.Height);
		Assert.Equal(-5, tc.generate_begin());
		tc = make();
		layer(tc, layer_output_enum.heightmap, condition_type_enum.Height);
		tc.terrains[0].terrain = null;
		Assert.Equal(-2, tc.generate_begin());

		// A zero step stops the run at its first frame.
		tc = make();
		layer(tc, layer_output_enum.heightmap, condition_type_enum.Height);
		Assert.Equal(1, tc.generate_begin());
		Assert.True(tc.generate);
		tc.prelayer.prearea.step = Vector2.zero;
		tc.Update();
		Assert.False(tc.generate);
		Assert.Equal(-1, tc.generate_output(tc.prelayer));
	}

	class Close : IEqualityComparer<float>
	{
		public bool Equals(float a, float b) => Math.Abs(a - b) < 1e-5f;
		public int GetHashCode(float a) => 0;
	}
}
