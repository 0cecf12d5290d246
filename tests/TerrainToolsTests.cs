// The terrain tools of terraincomposer_save, run on terrains and textures built in the stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

// Found by name by get_rtp_lodmanager (GetComponent("RTP_LODmanager")).
public class RTP_LODmanager : MonoBehaviour {}

/// <summary>
/// Each test calls one group of the terrain tools directly on terrains built with add, with no
/// generation frames. xUnit builds a new instance for every test, so each test starts from its own
/// empty component.
/// </summary>
public class TerrainToolsTests
{
	/// <summary>
	/// Derives from c only to count erosion calls. TilesAndHelpers uses it to see that
	/// erosion_alive drops the destroyed entry and runs erosion once on the live one.
	/// </summary>
	class counting_erosion : c { public int steps; public override void erosion() { steps++; } }

	/// <summary>
	/// Color(r, g, b) sets alpha to 1, so these compare equal to the pixels the pattern and texture
	/// tools write with full alpha, such as Color.white and Color.black.
	/// </summary>
	static readonly Color red = new Color(1, 0, 0), green = new Color(0, 1, 0);
	readonly terraincomposer_save tc;

	public TerrainToolsTests()
	{
		// Frame.reset runs before the component is created, in the same order as
		// GenerationTests.make.
		Frame.reset();
		tc = new GameObject("Composer").AddComponent<terraincomposer_save>();
	}

	// A terrain of size (size, size, size) at (x, 0, z) with a res x res heightmap, added to tc.terrains.
	terrain_class add(string name, float x, float z, int res = 33, float size = 32, float height = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, z);
		Terrain terrain = go.AddComponent<Terrain>();
		// The terrain is a cube of side size, so the x and z values the tools derive from it are
		// equal unless a test resizes it.
		terrain.terrainData = new TerrainData { heightmapResolution = res, size = new Vector3(size, size, size) };
		float[,] h = new float[res, res];
		// Every sample gets the same height, so any difference a tool leaves can only come from
		// that tool.
		for (int y = 0; y < res; y++) for (int i = 0; i < res; i++) h[y, i] = height;
		terrain.terrainData.SetHeights(0, 0, h);
		// The entry holds only the Terrain. Name, resolutions, conversions and rect stay unset
		// until get_terrain_settings, get_all_terrain_settings or get_terrains_position reads
		// them.
		terrain_class entry = new terrain_class { terrain = terrain };
		tc.terrains.Add(entry);
		return entry;
	}

	static Texture2D tex(int w, int h, Color c)
	{
		Texture2D t = new Texture2D(w, h);
		t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
		return t;
	}

	static SplatPrototype splat(Texture2D t) => new SplatPrototype { texture = t };
	/// <summary>
	/// Reads the whole heightmap at the terrain's own resolution, indexed [y, x] as GetHeights
	/// returns it.
	/// </summary>
	static float[,] heights(terrain_class e) { int r = e.terrain.terrainData.heightmapResolution; return e.terrain.terrainData.GetHeights(0, 0, r, r); }

	[Fact]
	public void TerrainSettingsTagsResolutionListsAreaAndTerrainList()
	{
		terrain_class e = add("TileA", 10, 20, 65);
		TerrainData td = e.terrain.terrainData;
		// A non-square size makes the x and z results differ, so a swapped axis would show in the
		// asserts.
		td.size = new Vector3(128, 40, 256);
		td.alphamapResolution = 64;
		td.baseMapResolution = 32;
		td.SetDetailResolution(32, 8);
		td.splatPrototypes = new[] { splat(tex(2, 2, Color.white)) };
		td.treePrototypes = new[] { new TreePrototype { prefab = new GameObject("Tree") } };
		td.detailPrototypes = new[] { new DetailPrototype() };
		e.prearea.resolution_mode = resolution_mode_enum.Heightmap;
		tc.prelayers.Add(new prelayer_class(0, 0));
		// The prelayer's area takes its step from the detail map, while the entry's own area uses
		// the heightmap. The two steps below can then be told apart.
		tc.prelayers[0].prearea.resolution_mode = resolution_mode_enum.Detailmap;

		// "(fir)": the area becomes the whole terrain, the terrain's own resolutions are read and the steps follow.
		tc.get_terrain_settings(e, "(fir)");
		Assert.Equal(new Rect(0, 0, 128, 256), e.prearea.area);
		Assert.Equal("TileA", e.name);
		Assert.Equal(1, e.splat_length);
		Assert.Equal(new Vector3(128, 40, 256), e.size);
		Assert.Equal((65f, 64f, 32f, 32f), (e.heightmap_resolution, e.splatmap_resolution, e.detail_resolution, e.basemap_resolution));
		Assert.Equal((6, 5, 6), (e.heightmap_resolution_list, e.splatmap_resolution_list, e.basemap_resolution_list));
		// In Heightmap mode the step is size over resolution minus one, 128 / 64 = 2 and 256 / 64
		// = 4, while the resolution stays 65.
		Assert.Equal((new Vector2(2, 4), 65f), (e.prearea.step, e.prearea.resolution));
		// In Detailmap mode the step is size over detail resolution, 128 / 32 = 4 and 256 / 32 =
		// 8.
		Assert.Equal(new Vector2(4, 8), tc.prelayers[0].prearea.step);

		// "(siz)" derives scale and clamps an area that runs past the terrain; "(con)" the units per sample.
		e.prearea.area = new Rect(0, 0, 500, 500);
		tc.get_terrain_settings(e, "(siz)(con)");
		// The 500 x 500 area is cut back to the terrain's 128 x 256.
		Assert.Equal((128f, 256f), (e.prearea.area.xMax, e.prearea.area.yMax));
		Assert.Equal(128f / 65, e.scale.x, 5);
		// The heightmap conversion equals the heightmap step (2, 4). Splat and detail conversions
		// divide size by resolution minus one: 128 / 63 with 64 and 128 / 31 with 32.
		Assert.Equal((new Vector2(2, 4), new Vector2(128f / 63, 256f / 63), new Vector2(128f / 31, 256f / 31)), (e.heightmap_conversion, e.splatmap_conversion, e.detailmap_conversion));

		// "(res)", "(spl)", "(tre)", "(gra)", all of them through "(all)" on every terrain.
		tc.get_all_terrain_settings("(all)");
		Assert.True(e.size_synchronous && e.resolutions_synchronous && e.splat_synchronous && e.tree_synchronous && e.detail_synchronous);
		Assert.Equal((1, 1, 1), (e.splatPrototypes.Count, e.treePrototypes.Count, e.detailPrototypes.Count));

		// Resolution lists both ways.
		(e.heightmap_resolution_list, e.splatmap_resolution_list, e.basemap_resolution_list, e.detail_resolution_per_patch_list) = (3, 2, 1, 4);
		// All four list indices are set before the one call. Each map kind has its own list: 3
		// gives a 513 heightmap, 2 a 512 splatmap, 1 a 1024 basemap and 4 a detail patch of 128.
		tc.set_terrain_resolution_from_list(e);
		Assert.Equal((513f, 512f, 1024f, 128), (e.heightmap_resolution, e.splatmap_resolution, e.basemap_resolution, e.detail_resolution_per_patch));
		// The import list maps 512 to index 4 and back. A resolution not in it, such as 500, gives
		// -1.
		Assert.Equal((4, 512, -1), (tc.get_import_resolution_to_list(512), tc.set_import_resolution_from_list(4), tc.get_import_resolution_to_list(500)));

		// Custom keeps the step and derives the resolution; automatic picks the largest active output.
		area_class area = new area_class { resolution_mode = resolution_mode_enum.Custom, step = new Vector2(4, 4) };
		tc.set_area_resolution(e, area);
		// With step 4 on the 128-wide terrain, Custom derives resolution 128 / 4 = 32.
		Assert.Equal(32f, area.resolution);
		tc.select_automatic_step_resolution(e, area);
		Assert.Equal(resolution_mode_enum.Heightmap, area.resolution_mode);
		area.tree_resolution_active = true;
		tc.select_automatic_step_resolution(e, area);
		// Turning on tree resolution makes the automatic choice Tree instead of Heightmap.
		Assert.Equal(resolution_mode_enum.Tree, area.resolution_mode);

		// Terrain list: positions, basemap distance, doubles and erasing.
		tc.get_terrains_position();
		// The rect is built from the transform position (10, 20) and the terrain size.
		Assert.Equal(new Rect(10, 20, 128, 256), e.rect);
		tc.set_basemap_max(true);
		Assert.Equal(128, tc.settings.editor_basemap_distance_max);
		terrain_class twin = new terrain_class { terrain = e.terrain };
		tc.terrains.Add(twin);
		e.tiles = new Vector2(2, 1);
		// With false the runtime maximum is filled rather than the editor one. It is read after
		// tiles became (2, 1).
		tc.set_basemap_max(false);
		Assert.Equal(256, tc.settings.runtime_basemap_distance_max);
		// twin points at the same Terrain as e, so it is reported as a double and its reference is
		// cleared.
		Assert.True(tc.terrains_check_double(twin));
		Assert.Null(twin.terrain);
		e.tile_x = 1;
		// Erasing entry 1 leaves only e. Its tile_x and tiles go back to a single tile, and the
		// smooth tool's name list and label are rebuilt for one terrain.
		tc.erase_terrain(1);
		Assert.Single(tc.terrains);
		Assert.Equal((0, new Vector2(1, 1)), (e.tile_x, e.tiles));
		Assert.Equal(new[] { "TileA" }, tc.smooth_tool_terrain);
		Assert.Equal("Terrain:", tc.terrain_text);
	}

	[Fact]
	public void PrototypesReadWrittenCopiedSwappedAndChecked()
	{
		// B sits right of A, so the copy and set-all calls below reach a second terrain.
		terrain_class e = add("A", 0, 0), e2 = add("B", 32, 0);
		TerrainData td = e.terrain.terrainData;
		Texture2D rock = tex(2, 2, new Color(0.5f, 0.5f, 0.5f));
		GameObject oak = new GameObject("Oak"), pine = new GameObject("Pine"), stone = new GameObject("Stone");
		td.splatPrototypes = new[] { splat(tex(2, 2, Color.white)), new SplatPrototype { texture = rock, tileSize = new Vector2(5, 5), tileOffset = new Vector2(1, 2) } };
		td.treePrototypes = new[] { new TreePrototype { prefab = oak, bendFactor = 0.3f }, new TreePrototype { prefab = pine } };
		td.detailPrototypes = new[] { new DetailPrototype { prototypeTexture = rock }, new DetailPrototype() };

		tc.get_terrain_settings(e, "(spl)(tre)(gra)");
		// The terrain's tileSize is kept in tileSize_old, while tileOffset keeps its own name.
		Assert.Equal((rock, new Vector2(5, 5), new Vector2(1, 2)), (e.splatPrototypes[1].texture, e.splatPrototypes[1].tileSize_old, e.splatPrototypes[1].tileOffset));
		Assert.Equal((oak, 0.3f), (e.treePrototypes[0].prefab, e.treePrototypes[0].bendFactor));
		Assert.True(e.splat_synchronous && e.tree_synchronous && e.detail_synchronous);

		// A swap in the stored list is out of sync until written to the terrain.
		tc.swap_terrain_splat(e, 0, 1);
		tc.check_synchronous_terrain_splat_textures(e);
		Assert.False(e.splat_synchronous);
		tc.swap_terrain_tree(e, 0, 1);
		tc.check_synchronous_terrain_trees(e);
		Assert.False(e.tree_synchronous);
		// Writing the swapped list puts pine first on the terrain and brings the two back in sync.
		tc.set_terrain_trees(e);
		tc.check_synchronous_terrain_trees(e);
		Assert.True(e.tree_synchronous);
		Assert.Equal(pine, td.treePrototypes[0].prefab);

		// Mesh details go to the terrain with min -1 and max + 1, and come back as they were.
		e.detailPrototypes[1].usePrototypeMesh = true;
		e.detailPrototypes[1].prototype = stone;
		e.detailPrototypes[1].maxWidth = 3;
		tc.set_terrain_details(e);
		// The mesh detail is written with minWidth -1 and maxWidth 3 + 1 = 4. Reading it back
		// below undoes both, which is why it is in sync again.
		Assert.Equal((stone, -1f, 4f), (td.detailPrototypes[1].prototype, td.detailPrototypes[1].minWidth, td.detailPrototypes[1].maxWidth));
		tc.get_terrain_details(e);
		tc.check_synchronous_terrain_detail(e);
		Assert.Equal(3f, e.detailPrototypes[1].maxWidth);
		Assert.True(e.detail_synchronous);
		e.detail_scale = 2;
		tc.change_terrain_detail_scale(e);
		// detail_scale 2 gives stored widths twice those on the terrain.
		Assert.Equal(2 * td.detailPrototypes[0].maxWidth, e.detailPrototypes[0].maxWidth);

		// Copies between entries, and the whole set shared with every terrain.
		tc.copy_terrain_splats(e, e2);
		tc.copy_terrain_trees(e, e2);
		tc.copy_terrain_details(e, e2);
		Assert.Equal((rock, pine, stone), (e2.splatPrototypes[0].texture, e2.treePrototypes[0].prefab, e2.detailPrototypes[1].prototype));
		// A mesh detail stays a mesh detail in the copy.
		Assert.True(e2.detailPrototypes[1].usePrototypeMesh);
		// The set-all calls write e's lists to every terrain, B included, and mark B in sync.
		tc.set_all_terrain_trees(e);
		tc.set_all_terrain_details(e);
		TerrainData td2 = e2.terrain.terrainData;
		Assert.Equal((pine, stone), (td2.treePrototypes[0].prefab, td2.detailPrototypes[1].prototype));
		Assert.True(e2.tree_synchronous && e2.detail_synchronous);
		// After the shared write, B's color_terrain is (0.5, 1, 0.5).
		Assert.Equal(new Color(.5f, 1, .5f), e2.color_terrain);

		// An entry without a prefab, or without a mesh and a texture, is left out; the ones after it still go.
		e.treePrototypes.Insert(0, new treePrototype_class());
		e.detailPrototypes.Insert(0, new detailPrototype_class());
		tc.set_terrain_trees(e);
		tc.set_terrain_details(e);
		// The blank tree is skipped and the swapped order, pine then oak, follows.
		Assert.Equal(new[] { pine, oak }, td.treePrototypes.Select(p => p.prefab));
		Assert.Equal((2, rock, stone), (td.detailPrototypes.Length, td.detailPrototypes[0].prototypeTexture, td.detailPrototypes[1].prototype));
		// Read into a new entry, a mesh detail comes back as one; a list three times the terrain's is cut to it.
		e2.detailPrototypes.Clear();
		// B's list was cleared, so it is rebuilt from the terrain. The stored mesh width is the
		// terrain's maxWidth minus 1.
		tc.get_terrain_details(e2);
		Assert.Equal((true, stone, td2.detailPrototypes[1].maxWidth - 1), (e2.detailPrototypes[1].usePrototypeMesh, e2.detailPrototypes[1].prototype, e2.detailPrototypes[1].maxWidth));
		// The entry now holds three details against one on the terrain, and reading cuts it to
		// that one.
		e2.detailPrototypes.Add(new detailPrototype_class());
		td2.detailPrototypes = new[] { td2.detailPrototypes[0] };
		tc.get_terrain_details(e2);
		tc.check_synchronous_terrain_detail(e2);
		Assert.Equal((1, true), (e2.detailPrototypes.Count, e2.detail_synchronous));
	}

	[Fact]
	public void ResetsOfSplatTreesGrassPlacedOutputsAndMaps()
	{
		terrain_class e = add("A", 0, 0), e2 = add("B", 32, 0);
		TerrainData td = e.terrain.terrainData;
		// Five layers, with layers 1 and 4 at half weight on every pixel of the 16 x 16 alphamap.
		td.splatPrototypes = Enumerable.Range(0, 5).Select(i => splat(tex(2, 2, Color.white))).ToArray();
		float[,,] map = new float[16, 16, 5];
		for (int y = 0; y < 16; y++) for (int x = 0; x < 16; x++) { map[y, x, 1] = 0.5f; map[y, x, 4] = 0.5f; }
		td.SetAlphamaps(0, 0, map);

		// Alphamap textures: the first is filled with layer 0, the others with nothing.
		e.splat_alpha = td.alphamapTextures;
		tc.terrain_reset_splat(e);
		float[,,] back = td.GetAlphamaps(0, 0, 16, 16);
		// After the reset, layer 0 holds all the weight at every pixel and the others hold none.
		Assert.Equal((1f, 0f, 0f), (back[7, 9, 0], back[7, 9, 1], back[7, 9, 4]));
		Assert.Equal(new Color(0.5f, 0.5f, 1, 1), e.color_terrain);

		// Runtime-created terrains get the shared alphamap, which terrain_all_reset_splat empties after use.
		tc.settings.runtime_create_terrain = true;
		TerrainData td2 = e2.terrain.terrainData;
		td2.splatPrototypes = new[] { splat(tex(2, 2, Color.white)), splat(tex(2, 2, Color.white)) };
		td2.SetAlphamaps(0, 0, new float[16, 16, 2]);
		tc.terrain_reset_splat(e2);
		Assert.Equal((1f, 0f), (td2.GetAlphamaps(3, 4, 1, 1)[0, 0, 0], td2.GetAlphamaps(3, 4, 1, 1)[0, 0, 1]));
		// Resetting all terrains clears that shared alphamap afterwards.
		tc.terrain_all_reset_splat();
		Assert.Empty(tc.alphamap);

		// Trees of all terrains, grass of one.
		td.treeInstances = new TreeInstance[3];
		td2.treeInstances = new TreeInstance[2];
		// With all set, trees are cleared on B as well as on A.
		tc.terrain_reset_trees(e, true);
		Assert.Equal((0, 0), (td.treeInstances.Length, td2.treeInstances.Length));
		td.detailPrototypes = new[] { new DetailPrototype() };
		td2.detailPrototypes = new[] { new DetailPrototype() };
		td.SetDetailLayer(0, 0, 0, new int[,] { { 7 } });
		td2.SetDetailLayer(0, 0, 0, new int[,] { { 7 } });
		// With all off, only A's grass is cleared and B keeps its 7.
		tc.terrain_reset_grass(e, false);
		Assert.Equal((0, 7), (td.GetDetailLayer(0, 0, 1, 1, 0)[0, 0], td2.GetDetailLayer(0, 0, 1, 1, 0)[0, 0]));
		// Passed an entry without a Terrain: alone nothing happens, with all every tile is still reset.
		tc.terrain_reset_grass(new terrain_class(), false);
		tc.terrain_reset_grass(new terrain_class(), true);
		Assert.Equal(0, td2.GetDetailLayer(0, 0, 1, 1, 0)[0, 0]);

		// Placed counts of tree layers, outputs, and the tree/grass map checks.
		tc.prelayer = new prelayer_class(0, 0);
		tc.prelayer.layer.Add(new layer_class { output = layer_output_enum.tree });
		tc.prelayer.layer[0].tree_output.tree.Add(new tree_class(tc, false) { placed = 5 });
		tc.tree_placed_reset();
		Assert.Equal(0, tc.prelayer.layer[0].tree_output.tree[0].placed);
		tc.disable_outputs();
		Assert.False(tc.heightmap_output || tc.color_output || tc.splat_output || tc.tree_output || tc.grass_output || tc.object_output);
		// The first treemap is not marked load. The second is, and has a map.
		tc.settings.treemap.Add(new treemap_class { map = tex(2, 2, Color.white) });
		tc.settings.treemap.Add(new treemap_class { map = tex(2, 2, Color.white), load = true });
		// The grass entry is marked load but has no map, and check_grassmap gives false.
		tc.settings.grassmap.Add(new grassmap_class { load = true });
		Assert.Equal((true, false), (tc.check_treemap(), tc.check_grassmap()));
	}

	[Fact]
	public void StitchBlendsSeamsWithNeighboursAboveAndLeftAndCopiesSplatEdges()
	{
		// A at the origin is low at 0.2. B to its right and C above it at z 32 are both at 0.6, so
		// each seam of A has one neighbour.
		terrain_class a = add("A", 0, 0, height: 0.2f), b = add("B", 32, 0, height: 0.6f), c2 = add("C", 0, 32, height: 0.6f);
		// Resolutions, conversions and positions must be read first, since the stitch finds
		// neighbours by rect.
		tc.get_all_terrain_settings("(res)(con)");
		tc.get_terrains_position();
		Assert.Equal(1, tc.check_terrains_same_resolution());

		Assert.True(tc.stitch_terrains(4));
		float[,] ha = heights(a), hb = heights(b), hc = heights(c2);
		// Seams meet at the mean and ramp back over 4 samples to the untouched anchors.
		Assert.Equal(0.4f, ha[32, 16], 4);
		Assert.Equal(0.4f, hc[0, 16], 4);
		Assert.Equal(0.4f, ha[16, 32], 4);
		Assert.Equal(0.4f, hb[16, 0], 4);
		// The ramp falls from 0.4 at row 32 to the 0.2 anchor at row 29, in three steps of 0.2 /
		// 3. Row 31 is therefore 0.4 - 0.2 / 3.
		Assert.Equal(0.4f - 0.2f / 3, ha[31, 16], 4);
		Assert.Equal(0.4f + 0.2f / 3, hb[16, 1], 4);
		// Three samples in from the seam, column 29 of A and column 3 of B keep their own heights.
		Assert.Equal((0.2f, 0.6f), (ha[16, 29], hb[16, 3]));
		Assert.Equal(0.5f, a.color_terrain.r);

		// Splat edges: tiles column by column, tiles.y per column.
		terrain_class s0 = add("S0", 0, 100), s1 = add("S1", 32, 100);
		// Dropping the three height tiles leaves only the splat pair to stitch.
		tc.terrains.RemoveRange(0, 3);
		foreach (terrain_class s in tc.terrains) s.terrain.terrainData.splatPrototypes = new[] { splat(tex(2, 2, Color.white)), splat(tex(2, 2, Color.white)) };
		float[,,] full1 = new float[16, 16, 2];
		for (int y = 0; y < 16; y++) for (int x = 0; x < 16; x++) full1[y, x, 1] = 1;
		s0.terrain.terrainData.SetAlphamaps(0, 0, full1);
		TerrainData t1 = s1.terrain.terrainData;
		s0.tiles = new Vector2(2, 1);
		// With tiles (2, 1), S1 follows S0 in the same row. Only S1's column 0 takes S0's full
		// layer 1, and column 1 stays at 0.
		tc.stitch_splatmap();
		Assert.Equal((1f, 0f), (t1.GetAlphamaps(0, 5, 1, 1)[0, 0, 1], t1.GetAlphamaps(1, 5, 1, 1)[0, 0, 1]));
		s0.tiles = new Vector2(1, 2);
		// With tiles (1, 2), the same pair is read as one column. S1's row 15 takes the edge and
		// row 14 stays at 0.
		tc.stitch_splatmap();
		Assert.Equal((1f, 0f), (t1.GetAlphamaps(5, 15, 1, 1)[0, 0, 1], t1.GetAlphamaps(5, 14, 1, 1)[0, 0, 1]));
	}

	[Fact]
	public void SmoothLowersASpikePlainAndHonoursTheAdvancedCurves()
	{
		terrain_class a = add("A", 0, 0), b = add("B", 32, 0);
		// One 0.8 spike at sample (16, 16) on flat ground in each of the two tiles.
		foreach (terrain_class e in tc.terrains) e.terrain.terrainData.SetHeights(16, 16, new float[,] { { 0.8f } });

		// Advanced: a height curve or an angle curve at 0 keeps every height.
		tc.smooth_tool_advanced = true;
		// A height curve that is 0 everywhere gives no smoothing anywhere. The angle curve below
		// does the same on its own.
		tc.smooth_tool_height_curve.curve = AnimationCurve.Linear(0, 0, 1, 0);
		tc.smooth_all_terrain(1);
		Assert.Equal((0.8f, 0.8f), (heights(a)[16, 16], heights(b)[16, 16]));
		tc.smooth_tool_height_curve.curve = AnimationCurve.Linear(0, 1, 1, 1);
		tc.smooth_tool_angle_curve.curve = AnimationCurve.Linear(0, 0, 1, 0);
		tc.smooth_terrain(a, 1);
		Assert.Equal(0.8f, heights(a)[16, 16]);

		// Plain: the spike spreads into its neighbours; the tile's corner stays.
		tc.smooth_tool_advanced = false;
		// Plain smoothing runs on both tiles. It lowers the spike and raises its neighbours, while
		// flat ground far away stays at 0.
		tc.smooth_all_terrain(1);
		foreach (terrain_class e in tc.terrains) {
			float[,] h = heights(e);
			Assert.InRange(h[16, 16], 0.01f, 0.5f);
			Assert.True(h[16, 17] > 0 && h[15, 16] > 0);
			Assert.Equal(0f, h[0, 0]);
		}

		// An angle curve that passes only slopes (columns 16 on rise along x): the spike on the slope is
		// smoothed into it, the one on flat ground stays.
		terrain_class c = add("C", 96, 0);
		float[,] s = new float[33, 33];
		// Columns 16 and up rise 0.02 a sample, so only the right half has a slope.
		for (int y = 0; y < 33; y++) for (int x = 0; x < 33; x++) s[y, x] = x < 16 ? 0.2f : 0.2f + (x - 16) * 0.02f;
		s[4, 24] = s[24, 4] = 0.8f;
		c.terrain.terrainData.SetHeights(0, 0, s);
		tc.smooth_tool_advanced = true;
		// The curve is 0 at angle 0, so flat ground is left alone.
		tc.smooth_tool_angle_curve.curve = AnimationCurve.Linear(0, 0, 0.2f, 1);
		tc.smooth_terrain(c, 1);
		// The spike at column 24 lies on the slope and is pulled down to about its neighbours. The
		// one at column 4 lies on flat ground and keeps 0.8.
		Assert.InRange(heights(c)[4, 24], 0.36f, 0.4f);
		Assert.Equal(0.8f, heights(c)[24, 4]);
	}

	[Fact]
	public void PerlinHeightmapToolFillsPreviewOutputAndRawBytes()
	{
		heightmap_tool_class tool = tc.heightmap_tool;
		tool.perlin.frequency = 8;
		tool.perlin.octaves = 2;
		tool.preview_texture = new Texture2D(8, 8);
		tool.output_texture = new Texture2D(8, 8);
		// With false only the preview is filled. Every pixel is grey, each within 0 to 1, with
		// more than eight distinct values.
		tc.create_perlin(8, 32, export_mode_enum.Image, false);
		Color[] preview = tool.preview_texture.GetPixels();
		Assert.All(preview, p => Assert.True(p.r == p.g && p.g == p.b && p.r >= 0 && p.r <= 1));
		Assert.True(preview.Select(p => p.r).Distinct().Count() > 8);
		// With true the same noise also goes to the output texture.
		tc.create_perlin(8, 32, export_mode_enum.Image, true);
		Assert.Equal(preview, tool.output_texture.GetPixels());
		tool.output_texture = new Texture2D(32, 32); // saved at the 8 x 8 made
		tc.create_perlin(8, 32, export_mode_enum.Image, true);
		Assert.Equal(preview, tool.output_texture.GetPixels());

		// Raw: 2 bytes a sample, high byte first on Mac, low byte first on Windows.
		tool.raw_save_file.mode = raw_mode_enum.Mac;
		// A 4 x 4 raw export takes 4 * 4 * 2 = 32 bytes.
		tc.create_perlin(4, 4, export_mode_enum.Raw, true);
		byte[] mac = tool.raw_save_file.bytes;
		tool.raw_save_file.mode = raw_mode_enum.Windows;
		tc.create_perlin(4, 4, export_mode_enum.Raw, true);
		byte[] win = tool.raw_save_file.bytes;
		Assert.Equal(32, mac.Length);
		Assert.Contains(mac, v => v != 0);
		// Each Windows pair is the Mac pair with its two bytes swapped.
		for (int i = 0; i < 32; i += 2) Assert.Equal((mac[i], mac[i + 1]), (win[i + 1], win[i]));
	}

	[Fact]
	public void PatternToolStampsUntilEveryPatternIsPlaced()
	{
		// A fixed seed keeps the random placement the same on every run.
		Random.seed = 5;
		pattern_tool_class tool = tc.pattern_tool;
		tool.output_texture = tex(16, 16, red);
		tool.output_resolution = new Vector2(16, 16);
		tool.clear = true;
		// An 8 x 4 input cut into count_x 2 pieces gives 4 x 4 patterns. place_max 3 sets the
		// place total.
		pattern_class p = new pattern_class { input_texture = tex(8, 4, Color.white), count_x = 2, place_max = 3, output = condition_output_enum.change };
		p.precolor_range.color_range.Add(new color_range_class());
		tool.patterns.Add(p);

		// With clear set, the start blackens the red output before any stamp, as pixel (3, 3)
		// shows.
		Assert.True(tc.generate_pattern_start());
		Assert.Equal((4, 4, 3), (p.width, p.height, tool.place_total));
		Assert.Equal(Color.black, tool.output_texture.GetPixel(3, 3));
		int calls = 0;
		while (!tc.generate_pattern() && calls < 50) calls++;
		Assert.True(p.placed_max);
		Assert.Equal(3, p.pattern_placed.Count);
		Assert.Contains(tool.output_texture.GetPixels(), px => px == Color.white);
	}

	[Fact]
	public void TextureToolKeepsPixelsOfActiveRangesAndBlacksTheRest()
	{
		// SetPixels runs row by row from the bottom left: red and green on row 0, blue and white
		// on row 1.
		Texture2D src = new Texture2D(2, 2);
		src.SetPixels(new[] { red, green, new Color(0, 0, 1), Color.white });
		texture_tool_class tool = tc.texture_tool;
		tool.preimage.image[0] = src;
		tool.precolor_range.color_range.Add(new color_range_class { color_start = new Color(0.9f, 0, 0), color_end = new Color(1, 0.1f, 0.1f) });
		tool.precolor_range.color_range.Add(new color_range_class { color_start = green, one_color = true });
		tool.precolor_range.color_range.Add(new color_range_class { color_start = Color.black, color_end = new Color(1, 1, 0.5f), invert = true });
		// The active flags are written directly. The second, green range is off.
		tool.precolor_range.color_range_value.active.AddRange(new[] { true, false, true });

		// The filtered result goes to image[1], next to the source in image[0].
		tc.filter_texture();
		// Red by its range; green's range is off; blue and white lie outside the inverted range.
		Color[] outp = tool.preimage.image[1].GetPixels();
		Assert.Equal(new[] { red, Color.black, new Color(0, 0, 1), Color.white }, outp);
	}

	[Fact]
	public void MeshCaptureDrawsTopDownAndPacksTheScale()
	{
		GameObject obj = new GameObject("Capture");
		// The object sits far from the origin, so the capture must be centred on its pivot and not
		// on world zero.
		obj.transform.position = new Vector3(100, 5, 100);
		Mesh mesh = new Mesh { vertices = new[] { new Vector3(-4, 0, -4), new Vector3(4, 0, -4), new Vector3(0, 0, 4) }, normals = Enumerable.Repeat(Vector3.up, 3).ToArray(), triangles = new[] { 0, 1, 2 } };
		obj.AddComponent<MeshFilter>().sharedMesh = mesh;
		(tc.meshcapture_tool_object, tc.meshcapture_tool_image_width, tc.meshcapture_tool_image_height, tc.meshcapture_tool_scale) = (obj, 20, 20, 1.5f);

		// Returns 1 when an object is set. ToolsRefuseMissingInput shows -1 without one.
		Assert.Equal(1, tc.export_meshcapture());
		Texture2D img = tc.meshcapture_tool_image;
		Assert.Equal((20, 20), (img.width, img.height));
		// Scaled by 1.5 around the pivot at the image centre: corners (4, 4), (16, 4) and apex (10, 16).
		Assert.Equal((1f, 1f, 1f), (img.GetPixel(10, 4).r, img.GetPixel(4, 4).g, img.GetPixel(10, 16).b));
		Assert.Equal(0f, img.GetPixel(10, 10).r);
		Assert.Equal(0f, img.GetPixel(15, 15).r);
		// The scale packed into the image reads back as 1.5.
		Assert.Equal(1.5f, tc.get_scale_from_image(img));
	}

	[Fact]
	public void ReferencesAreStoredByNameAndFoundAgain()
	{
		terrain_class e = add("Island", 0, 0);
		GameObject rock = new GameObject("Rock"), rocks = new GameObject("Rocks");
		object_class o = new object_class { object1 = rock, parent = rocks.transform };
		tc.prelayers.Add(new prelayer_class(0, 0));
		tc.prelayers[0].layer.Add(new layer_class());
		tc.prelayers[0].layer[0].object_output.@object.Add(o);

		// set_references stores the names of the terrain, the object and its parent.
		// restore_references finds each again by its name once the links are cleared.
		tc.set_references();
		Assert.Equal(("Island", "Rock", "Rocks"), (e.name, o.name, o.parent_name));
		Terrain island = e.terrain;
		(e.terrain, o.object1, o.parent) = (null, null, null);
		tc.restore_references();
		Assert.Equal((island, rock, rocks.transform), (e.terrain, o.object1, o.parent));
	}

	[Fact]
	public void TilesAndHelpers()
	{
		terrain_class a = add("A", 0, 0), b = add("B", 32, 0);
		b.tile_x = 1;
		tc.get_terrains_position();
		// (40, 0, 10) lies inside B's rect and gives 1. A point left of A gives -1, and B's
		// Terrain found by name gives 1.
		Assert.Equal((1, -1, 1), (tc.find_terrain_by_position(new Vector3(40, 0, 10)), tc.find_terrain_by_position(new Vector3(-5, 0, 0)), tc.find_terrain_by_name(b.terrain)));
		Assert.Equal(1, tc.find_terrain(1, 0));
		// With x 4 tiles per row, index 9 is tile (1, 2), since 9 = 2 * 4 + 1. calc_terrain_index2
		// maps it back to 9.
		tile_class tile = tc.calc_terrain_tile(9, new tile_class { x = 4 });
		Assert.Equal((1, 2, 9), (tile.x, tile.y, tc.calc_terrain_index2(tile, new tile_class { x = 4 })));
		a.tiles = new Vector2(2, 2);
		// The first entry's 2 x 2 tiles grow by one to 3, with instances 8.
		tc.calc_terrain_one_more_tile();
		Assert.Equal((3, 8), (tc.terrain_tiles, tc.terrain_instances));
		// reset_terrains_tiles puts every entry back to one tile at x 0.
		tc.reset_terrains_tiles(tc);
		Assert.Equal((new Vector2(1, 1), 0), (a.tiles, b.tile_x));

		// Splat weights 0.2 and 0.6 become 0.25 and 0.75.
		TerrainData td = a.terrain.terrainData;
		td.splatPrototypes = new[] { splat(tex(2, 2, Color.white)), splat(tex(2, 2, Color.white)) };
		float[,,] map = new float[16, 16, 2];
		// The weights sum to 0.8, and normalizing gives 0.2 / 0.8 = 0.25 and 0.6 / 0.8 = 0.75.
		for (int y = 0; y < 16; y++) for (int x = 0; x < 16; x++) (map[y, x, 0], map[y, x, 1]) = (0.2f, 0.6f);
		td.SetAlphamaps(0, 0, map);
		tc.get_terrain_settings(a, "(res)");
		tc.normalize_splat(a);
		Assert.Equal(0.25f, td.GetAlphamaps(5, 6, 1, 1)[0, 0, 0], 5);
		Assert.Equal(0.75f, td.GetAlphamaps(15, 15, 1, 1)[0, 0, 1], 5);
		// The whole alphamap, whatever resolution the entry holds.
		td.SetAlphamaps(0, 0, map);
		// The entry now claims resolution 8, yet pixel (15, 15) of the 16 x 16 alphamap is still
		// normalized.
		a.splatmap_resolution = 8;
		tc.normalize_splat(a);
		Assert.Equal(0.75f, td.GetAlphamaps(15, 15, 1, 1)[0, 0, 1], 5);

		// A slope rising one unit a unit (45 degrees) measured over 3 samples: atan(2 / (3 * 32 / 33)).
		float[,] h = new float[33, 33];
		for (int y = 0; y < 33; y++) for (int x = 0; x < 33; x++) h[y, x] = x / 32f;
		b.terrain.terrainData.SetHeights(0, 0, h);
		// Flat ground at sample (16, 16) of A gives 0.
		Assert.Equal(Mathf.Atan(2 / (3 * 32f / 33)) * Mathf.Rad2Deg, tc.calc_terrain_angle(b, 16, 16, 1), 3);
		Assert.Equal(0f, tc.calc_terrain_angle(a, 16, 16, 1));

		// 75.456 seconds gives "1:15.45" with the fraction and "1:15" without. Under a minute,
		// 12.5 gives "12.50" even without.
		Assert.Equal(("1:15.45", "1:15", "12.50"), (tc.sec_to_timeMin(75.456f, true), tc.sec_to_timeMin(75.456f, false), tc.sec_to_timeMin(12.5f, false)));

		counting_erosion live = new GameObject("E1").AddComponent<counting_erosion>(), gone = new GameObject("E2").AddComponent<counting_erosion>();
		tc.erosion_list.AddRange(new c[] { gone, live });
		// gone is destroyed before erosion_alive runs. It is removed from the list, and live
		// counts one erosion call.
		Object.DestroyImmediate(gone.gameObject);
		tc.erosion_alive();
		Assert.Equal((1, 1), (tc.erosion_list.Count, live.steps));

		// The GameObject's name differs from the type name, and get_rtp_lodmanager still finds the
		// component.
		new GameObject("_RTP_LODmanager").AddComponent<RTP_LODmanager>();
		tc.get_rtp_lodmanager();
		Assert.IsType<RTP_LODmanager>(tc.rtpLod_script);
	}

	// Branches and error paths of the tools.

	[Fact]
	public void StitchNeedsOneAndAHalfSamplesAndEqualResolutions()
	{
		terrain_class a = add("A", 0, 0, height: 0.2f), b = add("B", 32, 0, height: 0.6f);
		tc.get_all_terrain_settings("(res)(con)");
		tc.get_terrains_position();
		// A width of 1.4 samples is under the 1.5 needed, so the stitch returns false and A's seam
		// keeps 0.2.
		Assert.False(tc.stitch_terrains(1.4f));
		Assert.Equal(0.2f, heights(a)[16, 32]);
		// A third terrain at resolution 65 against 33 gives -1. An entry with no Terrain gives -2.
		add("C", 64, 0, 65);
		Assert.Equal(-1, tc.check_terrains_same_resolution());
		tc.terrains[2] = new terrain_class();
		Assert.Equal(-2, tc.check_terrains_same_resolution());
	}

	[Fact]
	public void FindTerrainWithoutAMatchResetsTheTilesOnceAndGivesZero()
	{
		terrain_class a = add("A", 0, 0);
		a.tiles = new Vector2(2, 2);
		a.tile_x = 1;
		tc.script_base = tc;
		// No tile at (5, 5) matches. The call sets generate_error, resets A's tiles to one at x 0
		// and returns 0. script_base is set first because the call goes through it.
		Assert.Equal(0, tc.find_terrain(5, 5));
		Assert.True(tc.generate_error);
		Assert.Equal((new Vector2(1, 1), 0), (a.tiles, a.tile_x));
	}

	[Fact]
	public void ToolsRefuseMissingInput()
	{
		// No capture object is set, so the export returns -1.
		Assert.Equal(-1, tc.export_meshcapture());
		tc.pattern_tool.output_texture = new Texture2D(4, 4);
		// A pattern with no input texture makes the start return false.
		tc.pattern_tool.patterns.Add(new pattern_class());
		Assert.False(tc.generate_pattern_start());
		// With no source image, filtering adds no output image, and the list keeps its single
		// slot.
		tc.filter_texture();
		Assert.Single(tc.texture_tool.preimage.image);
	}

	[Fact]
	public void ErasingTheLastTerrainKeepsANullEntry()
	{
		add("A", 0, 0);
		// Erasing the only terrain keeps one entry in the list, set to null, rather than an empty
		// list.
		tc.erase_terrain(0);
		Assert.Single(tc.terrains);
		Assert.Null(tc.terrains[0]);
	}
}
