using System;
using UnityEngine;

// Generation on one terrain, then on a 2x2 set of tiles: the component's editor adds the terrains and
// builds the layer tree, Generate runs generate_begin, the engine runs frames (the component's Update).
public static class terrain_scene
{
	static Terrain make_terrain(string name, float x, float z)
	{
		Terrain terrain = new GameObject(name).AddComponent<Terrain>();
		terrain.transform.position = new Vector3(x, 0, z);
		TerrainData data = new TerrainData();
		data.size = new Vector3(64, 20, 64);
		data.alphamapResolution = 32;
		data.SetDetailResolution(32, 8);
		data.splatPrototypes = new SplatPrototype[] { new SplatPrototype(), new SplatPrototype() };
		data.treePrototypes = new TreePrototype[] { new TreePrototype() };
		data.detailPrototypes = new DetailPrototype[] { new DetailPrototype() };
		terrain.terrainData = data;
		return terrain;
	}

	static void generate(string title, int tiles)
	{
		Console.WriteLine("== terrain scene: " + title);
		Frame.reset();
		terraincomposer_save tc = new GameObject("TerrainComposer").AddComponent<terraincomposer_save>();
		for (int z = 0; z < tiles; z++) for (int x = 0; x < tiles; x++)
			tc.terrains.Add(new terrain_class { terrain = make_terrain("Terrain_" + x + "_" + z, x * 64, z * 64), tile_x = x, tile_z = z, tiles = new Vector2(tiles, tiles) });
		tc.add_prelayer(false);
		prelayer_class prelayer = tc.prelayers[0];

		// Heightmap: the editor's new heightmap layer, an Always filter through a flat Perlin curve.
		tc.add_layer(prelayer, 0, layer_output_enum.heightmap, 0, 0, true, true, true);
		filter_class hills = tc.filter[prelayer.layer[0].prefilter.filter_index[0]];
		hills.curve_position = 0;
		hills.precurve_list[0].abs = true;
		hills.precurve_list[0].frequency = 40;
		// Splat: prototype 0 below half the height, 1 above, by a Height filter.
		tc.add_layer(prelayer, 1, layer_output_enum.splat, 0, 1, true, true, false);
		splat_output_class splats = prelayer.layer[1].splat_output;
		for (int s = 0; s < 2; s++) { splats.splat.Add(s); splats.splat_value.value.Add(1); splats.splat_value.active.Add(true); }
		splats.splat_value.calc_value();
		// Trees: one in twenty points, 4 to 8 units high by height; grass of density 4 everywhere.
		tc.add_layer(prelayer, 2, layer_output_enum.tree, 0, 2, true, true, false);
		prelayer.layer[2].strength = 0.05f;
		tree_output_class trees = prelayer.layer[2].tree_output;
		trees.tree.Add(new tree_class(tc, true) { height_start = 4, height_end = 8 });
		trees.tree_value.value.Add(1);
		trees.tree_value.active.Add(true);
		trees.tree_value.calc_value();
		tc.add_layer(prelayer, 3, layer_output_enum.grass, 0, 3, true, true, false);
		grass_output_class grass = prelayer.layer[3].grass_output;
		grass.grass.Add(new grass_class());
		grass.grass_value.value.Add(1);
		grass.grass_value.active.Add(true);
		grass.grass_value.calc_value();
		tc.settings.grass_density = 4;

		tc.disable_outputs();
		tc.heightmap_output = tc.splat_output = tc.tree_output = tc.grass_output = true;
		// A layer reads the terrain as the run found it, so the second run's splat, trees and grass
		// follow the heights that the first one made. generate_begin moves the terrain areas into world
		// coordinates, so the editor reads the terrains afresh before each Generate.
		int frames = 0;
		for (int run = 0; run < 2; run++) {
			tc.get_all_terrain_settings("(all)(fir)");
			// The editor's Generate button: generate_begin turns generate on when it starts (1).
			Console.WriteLine("  generate_begin: " + tc.generate_begin());
			for (; tc.generate; frames++) {
				tc.Update();
				Frame.advance(1 / 60f);
			}
		}
		Console.WriteLine("  frames: " + frames);

		float low = float.MaxValue, high = float.MinValue;
		int tree_count = 0, grass_count = 0;
		foreach (terrain_class t in tc.terrains) {
			TerrainData data = t.terrain.terrainData;
			foreach (float h in data.GetHeights(0, 0, data.heightmapResolution, data.heightmapResolution)) {
				low = Math.Min(low, h * data.size.y);
				high = Math.Max(high, h * data.size.y);
			}
			tree_count += data.treeInstances.Length;
			foreach (int g in data.GetDetailLayer(0, 0, data.detailResolution, data.detailResolution, 0)) grass_count += g;
		}
		Console.WriteLine("  height: lowest " + low.ToString("0.00") + ", highest " + high.ToString("0.00"));
		TerrainData first = tc.terrains[0].terrain.terrainData;
		foreach (int p in new int[] { 4, 16, 28 }) {
			float[,,] w = first.GetAlphamaps(p, p, 1, 1);
			Console.WriteLine("  splat at " + p + "," + p + " (height " + first.GetInterpolatedHeight(p / 31f, p / 31f).ToString("0.00") + "): " + w[0, 0, 0].ToString("0.##") + " / " + w[0, 0, 1].ToString("0.##"));
		}
		Console.WriteLine("  trees: " + tree_count + ", grass: " + grass_count);
	}

	public static void run()
	{
		generate("one terrain", 1);
		generate("2x2 tiles", 2);
	}
}
