// The data model of terraincomposer_save and the editing of its layer tree, run on trees built here as the editor builds them.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets its own instance from xUnit, so the constructor below gives every test a fresh
/// composer holding a single prelayer, and the helpers build layers, entries and filters the way
/// the editor does. Filters and subfilters live in the composer's shared lists, and layers, trees
/// and filters refer to them by index. That is why most assertions check index lists as well as
/// object identity.
/// </summary>
public class DataModelTests
{
	/// <summary>
	/// The composer under test. Its script field points back at itself, and its filter and
	/// subfilter lists are the pools that every index in these tests refers to.
	/// </summary>
	readonly terraincomposer_save tc;
	/// <summary>
	/// Prelayer 0 is the one made by the constructor; every test builds its tree from here.
	/// </summary>
	prelayer_class p0 => tc.prelayers[0];

	public DataModelTests()
	{
		// Frame.reset runs first, so the composer's GameObject is created in an emptied scene and
		// no object left by an earlier test can be found.
		Frame.reset();
		tc = new GameObject("Composer").AddComponent<terraincomposer_save>();
		tc.script = tc; // set by the editor; search_tree_copy builds through it
		// This gives prelayer 0. Its level is 0 in the first test and it is never erased there.
		tc.add_prelayer(false);
	}

	// A layer of output o appended to group g of p (with a new filter when filtered), as the editor's add button does.
	layer_class layer(prelayer_class p, layer_output_enum o, int g = 0, bool filtered = false)
	{
		// n is the number of layers already in group g, so the new layer goes at the end of that
		// group. get_layer_position turns (n, g) into an index in p.layer. For example, with
		// heightmap and colour layers in group 0, the first slot of group 1 is index 2.
		int n = p.predescription.description[g].layer_index.Count, at = tc.get_layer_position(n, g, p);
		// When filtered is true, one new filter is appended to tc.filter and referenced from the
		// layer's prefilter. The second test shows such a filter starting with type Always and two
		// curves.
		tc.add_layer(p, at, o, g, n, filtered, true, true);
		return p.layer[at];
	}
	// An entry of an output with its value and active flag, which the value list keeps parallel.
	static T entry<T>(List<T> list, value_class v, T e, bool active = true) { list.Add(e); v.value.Add(1); v.active.Add(active); return e; }
	object_class obj(layer_class l) => entry(l.object_output.@object, l.object_output.object_value, new object_class());
	/// <summary>
	/// A filtered tree gets a filter of its own in tc.filter. The copy tests compare its index
	/// against the index in the tree's copy.
	/// </summary>
	tree_class tree(layer_class l, bool filtered = true) => entry(l.tree_output.tree, l.tree_output.tree_value, new tree_class(tc, filtered));
	// An object of l that opens a new prelayer.
	object_class child(layer_class l)
	{
		// The index is read before add_prelayer runs, so it equals the new prelayer's position.
		// The first test checks this through the levels and the erase.
		object_class o = obj(l);
		o.prelayer_created = true;
		o.prelayer_index = tc.prelayers.Count;
		tc.add_prelayer(true);
		return o;
	}
	/// <summary>
	/// The subfilter goes at the end of the shared pool, and the filter records only its index.
	/// Tests that erase or copy filters then check that this index is moved or duplicated.
	/// </summary>
	subfilter_class sub(filter_class f)
	{
		tc.subfilter.Add(new subfilter_class());
		f.presubfilter.subfilter_index.Add(tc.subfilter.Count - 1);
		return tc.subfilter[tc.subfilter.Count - 1];
	}
	/// <summary>
	/// F and S resolve an index held by a prefilter or presubfilter into the pooled object.
	/// </summary>
	filter_class F(prefilter_class pf, int i) => tc.filter[pf.filter_index[i]];
	subfilter_class S(filter_class f, int i) => tc.subfilter[f.presubfilter.subfilter_index[i]];
	/// <summary>
	/// This gives the layer order of a prelayer by output type, so moves and sorts can be compared
	/// without object references.
	/// </summary>
	static List<layer_output_enum> outputs(prelayer_class p) => p.layer.ConvertAll(l => l.output);

	[Fact]
	public void Prelayers_AddSetsAreaAndLevel_EraseMovesTheLastIntoTheSlotAndRepointsItsObject()
	{
		// A new prelayer's area comes from settings.area_max. Prelayer 3, made after this line, is
		// expected to hold exactly this rectangle.
		tc.settings.area_max = new Rect(0, 0, 500, 400);
		layer_class l0 = layer(p0, layer_output_enum.@object), l1 = layer(p0, layer_output_enum.@object, 0, true);
		child(l0);                                                      // prelayer 1
		child(layer(tc.prelayers[1], layer_output_enum.@object));       // prelayer 2, inside 1
		object_class c = child(l1);                                     // prelayer 3
		// A level is one more than the level of the prelayer holding the opening object: prelayer
		// 2 sits inside 1 (2), while 1 and 3 open from prelayer 0 (1).
		Assert.Equal(new[] { 0, 1, 2, 1 }, tc.prelayers.ConvertAll(p => p.level));
		Assert.Equal(new Rect(0, 0, 500, 400), tc.prelayers[3].prearea.area);

		// The reference is kept so the test can show that prelayer 3 itself, not a copy, fills
		// slot 1 after the erase.
		prelayer_class last = tc.prelayers[3];
		tc.erase_prelayer(1); // takes prelayer 2 with it through its layer's object
		// Prelayers 1 and 2 are gone. The old last one fills slot 1, and its index, its text
		// prefix and the object c that opens it all follow it to 1.
		Assert.Equal(2, tc.prelayers.Count);
		Assert.Same(last, tc.prelayers[1]);
		Assert.Equal(1, last.index);
		Assert.Equal(1, c.prelayer_index);
		Assert.StartsWith("Prelayer1 ", last.prelayer_text);
		tc.strip_layer(p0, 1); // the layer stays; the prelayer its object opened and its filter go
		// l1 held the only filter in the document, so the filter count drops to zero. l0 and l1
		// both stay in p0.
		Assert.Equal((1, 0, 2), (tc.prelayers.Count, tc.filter.Count, p0.layer.Count));
	}

	[Fact]
	public void LayerGroups_NewHeightmapCurves_SwapGroupsSortEraseAndCount()
	{
		// p0 starts with a single group whose text is "Layer Group", as the swap result shows, so
		// "B" becomes group 1.
		p0.predescription.description.Add(new description_class { text = "B" });
		layer_class h = layer(p0, layer_output_enum.heightmap, 0, true);
		filter_class hf = F(h.prefilter, 0);
		Assert.Equal(condition_type_enum.Always, hf.type);
		Assert.Equal(curve_type_enum.Perlin, hf.precurve_list[0].type);
		// A new heightmap filter's first curve is Perlin and evaluates to 1 at 0.3. Its second
		// curve is Normal and passes 0.3 through unchanged.
		Assert.Equal(1, hf.precurve_list[0].curve.Evaluate(0.3f), 4);
		Assert.Equal(curve_type_enum.Normal, hf.precurve_list[1].type);
		Assert.Equal(0.3f, hf.precurve_list[1].curve.Evaluate(0.3f), 4);
		layer(p0, layer_output_enum.color, 0);
		layer(p0, layer_output_enum.splat, 1, true);
		Assert.Equal(2, tc.get_layer_position(0, 1, p0));
		// get_layer_description maps a layer index to its group. Index 3 is past the three layers,
		// so the answer is -1.
		Assert.Equal(1, tc.get_layer_description(p0, 2));
		Assert.Equal(-1, tc.get_layer_description(p0, 3));
		// Each output counter counts the layers of that kind over the whole composer.
		Assert.Equal((1, 1, 1), (tc.layer_heightmap, tc.layer_color, tc.layer_splat));

		// the layers move between the groups as copies with their filters; the originals' filters are freed
		tc.swap_description(0, 1, p0);
		Assert.Equal(new[] { "B", "Layer Group" }, p0.predescription.description_enum);
		// The splat layer of group "B" comes first now because its group moved to the front. The
		// two group-0 layers follow in their old order.
		Assert.Equal(new[] { layer_output_enum.splat, layer_output_enum.heightmap, layer_output_enum.color }, outputs(p0));
		Assert.Equal(new[] { 1, 2 }, p0.predescription.description[1].layer_index);
		// Only the filtered heightmap and splat layers have filters, so two remain once the
		// originals' filters are released.
		Assert.Equal(2, tc.filter.Count);
		Assert.Equal(condition_type_enum.Always, F(p0.layer[1].prefilter, 0).type);

		tc.add_layer(p0, 1, layer_output_enum.@object, 1, 0, false, true, true); // at the front of group 1
		tc.layers_sort(p0);
		// After sorting, the object layer inserted at position 1 ends up last, behind the three
		// layers that were already there.
		Assert.Equal(new[] { layer_output_enum.splat, layer_output_enum.heightmap, layer_output_enum.color, layer_output_enum.@object }, outputs(p0));

		tc.erase_description(p0, 0);
		// Erasing group 0 removes its splat layer and that layer's filter. The remaining group's
		// index list is renumbered to 0..2.
		Assert.Equal(new[] { "Layer Group" }, p0.predescription.description_enum);
		Assert.Equal(new[] { 0, 1, 2 }, p0.predescription.description[0].layer_index);
		Assert.Equal((1, 0, 1), (tc.filter.Count, tc.layer_splat, tc.layer_object));
		tc.erase_description(p0, 0); // the last group stays
		Assert.Equal(3, p0.layer.Count);
		tc.new_layergroup(p0, 0);    // empties it
		// The single group stays even when it is emptied. The heightmap's filter, the last one
		// held, goes with its layer.
		Assert.Equal((0, 0, 1), (p0.layer.Count, tc.filter.Count, p0.predescription.description.Count));
	}

	[Fact]
	public void Filters_MultiTerrainMode_Curves_AndUnlinkedEntriesErasedWithReferencesMoved()
	{
		// With two terrains in the list, a newly added filter starts in MultiTerrain image mode.
		tc.terrains.Add(new terrain_class());
		tc.terrains.Add(new terrain_class());
		layer_class l = layer(p0, layer_output_enum.splat);
		tc.add_filter(0, l.prefilter);
		Assert.Equal(image_mode_enum.MultiTerrain, tc.filter[0].preimage.image_mode);

		List<animation_curve_class> curves = tc.filter[0].precurve_list;
		// The new curve goes at index 2, after the filter's two default curves, and it evaluates
		// to 0.
		tc.add_animation_curve(curves, 2, false);
		Assert.Equal(0, curves[2].curve.Evaluate(0.5f));
		curves[2].curve = AnimationCurve.Linear(0, 0.5f, 1, 0.5f);
		tc.add_animation_curve(curves, 3, true); // a copy of curve 2
		curves[3].curve = AnimationCurve.Linear(0, 1, 1, 1);
		// Changing curve 3 leaves curve 2 at 0.5, so a copied curve owns a separate
		// AnimationCurve.
		Assert.Equal(0.5f, curves[2].curve.Evaluate(0.5f));
		tc.swap_animation_curve(curves, 0, 3);
		tc.erase_animation_curve(curves, 3);
		// Swapping 0 and 3 puts the flat-1 curve first and the original first curve last. The
		// erase then drops that last curve, and curves 1 and 2 keep their places.
		Assert.Equal(new[] { 1f, 0f, 0.5f }, curves.ConvertAll(a => a.curve.Evaluate(0.5f)));

		// filter 1 and subfilter 0 are used by nothing; the last ones move into their slots
		tc.filter.Add(new filter_class());
		tc.add_filter(1, l.prefilter);
		// This is subfilter 0, unused. sub(f2) then appends subfilter 1 and references it from f2.
		tc.subfilter.Add(new subfilter_class());
		filter_class f2 = tc.filter[2];
		subfilter_class s = sub(f2);
		tc.reset_link_filter();
		tc.reset_link_subfilter();
		// The links are cleared first and then set again by searching every index. Without the
		// reset, an earlier mark could hide an unused entry.
		for (int i = 0; i < tc.filter.Count; i++) tc.search_filter_index(i);
		for (int i = 0; i < tc.subfilter.Count; i++) tc.search_subfilter_index(i);
		Assert.Equal(new[] { true, false, true }, tc.filter.ConvertAll(f => f.linked));
		tc.erase_unlinked_filter(true);
		tc.erase_unlinked_subfilter(true);
		// f2 moved from slot 2 into slot 1, so l's reference to it is rewritten from 2 to 1.
		// Subfilter s moved from 1 to 0, and f2's reference follows it.
		Assert.Equal(new[] { 0, 1 }, l.prefilter.filter_index);
		Assert.Same(f2, tc.filter[1]);
		Assert.Equal(new[] { s }, tc.subfilter);
		Assert.Equal(new[] { 0 }, f2.presubfilter.subfilter_index);

		tc.erase_filter_reference(l.prefilter, 0); // the filter itself stays
		Assert.Equal((2, 1), (tc.filter.Count, l.prefilter.filter_index.Count));
		tc.erase_filters(l.prefilter);
		// erase_filters removes the filters the prefilter still lists (only f2 after the line
		// above) together with their subfilters. Filter 0 remains, now unreferenced.
		Assert.Equal((1, 0), (tc.filter.Count, tc.subfilter.Count));
	}

	[Fact]
	public void Copies_OfLayersGroupsAndPrelayersTakeTheirOwnFiltersAndPrelayers_AndSelectionsAreFound()
	{
		layer_class l = layer(p0, layer_output_enum.@object, 0, true);
		sub(F(l.prefilter, 0));
		tree_class t = tree(l);
		object_class o = child(l);
		layer(tc.prelayers[1], layer_output_enum.color, 0, true);
		l.copy_select = t.copy_select = o.swap_select = true;
		// That makes three filters: l's own, tree t's, and the one in prelayer 1's colour layer.
		int filters = tc.filter.Count;

		layer_class copy = tc.copy_layer(l, true, true);
		Assert.False(copy.copy_select);
		// The copy has its selection mark cleared, and its layer colour is (2, 2, 2, 1), whatever
		// the source's was.
		Assert.Equal(new Color(2, 2, 2, 1), copy.color_layer);
		Assert.Equal(filters + 3, tc.filter.Count);   // layer, tree and nested prelayer filters copied
		Assert.Equal(2, tc.subfilter.Count);
		Assert.NotSame(F(l.prefilter, 0), F(copy.prefilter, 0));
		Assert.NotEqual(t.prefilter.filter_index[0], copy.tree_output.tree[0].prefilter.filter_index[0]);
		// The copy's object opens prelayer 2, a new copy of prelayer 1. Object o still opens
		// prelayer 1, and the nested layers of the two prelayers refer to different filters.
		Assert.Equal(2, copy.object_output.@object[0].prelayer_index); // its own copy of prelayer 1
		Assert.Equal((1, 2), (o.prelayer_index, tc.prelayers[2].index));
		Assert.NotEqual(tc.prelayers[1].layer[0].prefilter.filter_index[0], tc.prelayers[2].layer[0].prefilter.filter_index[0]);
		copy.strength = 0.5f;
		copy.object_output.@object[0].scale_end = Vector3.zero;
		// Strength 1 and scale (2, 2, 2) are the source's values, left untouched by changes to the
		// copy's fields.
		Assert.Equal((1f, new Vector3(2, 2, 2)), (l.strength, o.scale_end));

		tc.search_layer_copy();
		// The marked layer is found at prelayer 0, layer 0, and search_tree_copy returns the
		// marked tree itself.
		Assert.Equal((0, 0), (tc.copy_prelayer_index, tc.copy_layer_index));
		Assert.Same(t, tc.search_tree_copy());
		tc.search_object_swap();
		// This gives the output holding the swap-marked object, not the object.
		Assert.Same(l.object_output, tc.swap_object_output);
		tc.prelayers[1].layer[0].swap_select = true;
		tc.loop_object_copy(o); // clears the marks in the object's prelayer
		Assert.False(tc.prelayers[1].layer[0].swap_select);
		tc.loop_layer_copy(l);
		Assert.False(l.copy_select || t.copy_select || o.swap_select);
		Assert.NotSame(t, tc.search_tree_copy()); // a new tree when none is marked

		// a group copied into another group of the same prelayer, and a group taken out as a prelayer of its own
		p0.predescription.description.Add(new description_class());
		tc.copy_description(p0, 0, p0, 1);
		// A group copied into another group keeps its text with "#" appended. Its one layer lands
		// at index 1, and that layer's object opens prelayer 3, another new copy of prelayer 1.
		Assert.Equal("Layer Group#", p0.predescription.description[1].text);
		Assert.Equal(new[] { 1 }, p0.predescription.description[1].layer_index);
		Assert.Equal(3, p0.layer[1].object_output.@object[0].prelayer_index);
		prelayer_class group = tc.copy_layergroup(p0, 1, false);
		Assert.Single(group.layer);
		// copy_layergroup returns a prelayer of its own, holding a layer object distinct from the
		// source layer.
		Assert.NotSame(p0.layer[1], group.layer[0]);
		filters = tc.filter.Count;
		group = tc.copy_layergroup(p0, 1, true); // with copies of its layer's filter and tree filter
		Assert.Single(group.layer);
		// The copied filters are appended, so the group layer's first filter index equals the
		// count taken before the call.
		Assert.Equal((filters + 2, filters), (tc.filter.Count, group.layer[0].prefilter.filter_index[0]));
	}

	[Fact]
	public void Presets_SaveLoopLayerFlattensALayerAndLoadLoopLayerRebuildsIt()
	{
		layer_class l = layer(p0, layer_output_enum.tree, 0, true);
		F(l.prefilter, 0).strength = 0.25f;
		sub(F(l.prefilter, 0)).strength = 0.5f;
		F(tree(l).prefilter, 0).type = condition_type_enum.Random;
		// Two objects open prelayers 1 and 3; the first layer of prelayer 1 opens prelayer 2.
		child(l);
		child(layer(tc.prelayers[1], layer_output_enum.@object));
		F(layer(tc.prelayers[2], layer_output_enum.color, 0, true).prefilter, 0).strength = 0.1f;
		F(layer(tc.prelayers[1], layer_output_enum.heightmap, 0, true).prefilter, 0).strength = 0.75f;
		child(l);
		F(layer(tc.prelayers[3], layer_output_enum.color, 0, true).prefilter, 0).strength = 0.6f;

		save_template preset = new GameObject("Preset").AddComponent<save_template>();
		// The preset starts with a copy of p0, and save_loop_layer walks it and everything it
		// opens, copying filters, subfilters and prelayers into the preset's own lists.
		preset.prelayers.Add(tc.copy_prelayer(p0, false));
		tc.save_loop_layer(0, 0, 0, 0, preset);
		Assert.Equal((5, 1, 4), (preset.filters.Count, preset.subfilters.Count, preset.prelayers.Count));
		layer_class saved = preset.prelayers[0].layer[0];
		// Filters are renumbered in the order the walk meets them: the layer's filter 0, the
		// tree's 1, and the nested prelayers continuing in the next line. The objects still open
		// prelayers 1 and 3.
		Assert.Equal((0, 1, 1, 3), (saved.prefilter.filter_index[0], saved.tree_output.tree[0].prefilter.filter_index[0], saved.object_output.@object[0].prelayer_index, saved.object_output.@object[1].prelayer_index));
		// The walk finishes prelayer 1's first layer, going down into prelayer 2 (filter 2),
		// before reaching prelayer 1's heightmap layer (filter 3). Prelayer 3's colour layer comes
		// last (filter 4).
		Assert.Equal((2, 3, 4), (preset.prelayers[2].layer[0].prefilter.filter_index[0], preset.prelayers[1].layer[1].prefilter.filter_index[0], preset.prelayers[3].layer[0].prefilter.filter_index[0]));

		// tc2 is a second composer with empty lists, so every count below comes only from the
		// preset.
		terraincomposer_save tc2 = new GameObject("Composer2").AddComponent<terraincomposer_save>();
		tc2.prelayers.Add(tc2.copy_prelayer(preset.prelayers[0], false));
		tc2.load_loop_layer(0, 0, 0, 0, preset);
		layer_class loaded = tc2.prelayers[0].layer[0];
		filter_class f = tc2.filter[loaded.prefilter.filter_index[0]];
		Assert.Equal((5, 1, 4), (tc2.filter.Count, tc2.subfilter.Count, tc2.prelayers.Count));
		Assert.NotSame(preset.filters[0], f);
		// Loading makes new filter objects in tc2 that carry the saved values. The Random type of
		// the tree's filter and the subfilter strength come back the same way.
		Assert.Equal(0.25f, f.strength);
		Assert.Equal(0.5f, tc2.subfilter[f.presubfilter.subfilter_index[0]].strength);
		Assert.Equal(condition_type_enum.Random, tc2.filter[loaded.tree_output.tree[0].prefilter.filter_index[0]].type);
		Assert.Equal((1, 3), (loaded.object_output.@object[0].prelayer_index, loaded.object_output.@object[1].prelayer_index));
		// The prelayer numbering saved in the preset is kept, including prelayer 1's object
		// opening prelayer 2.
		Assert.Equal(2, tc2.prelayers[1].layer[0].object_output.@object[0].prelayer_index);
		Assert.Equal((0.1f, 0.75f, 0.6f), (tc2.filter[tc2.prelayers[2].layer[0].prefilter.filter_index[0]].strength,
			tc2.filter[tc2.prelayers[1].layer[1].prefilter.filter_index[0]].strength, tc2.filter[tc2.prelayers[3].layer[0].prefilter.filter_index[0]].strength));
	}

	[Fact]
	public void Database_InfoOnlyCountsLinks_FixSplitsASharedFilterClearsADanglingPrelayerAndErasesUnlinked()
	{
		layer_class k = layer(p0, layer_output_enum.@object);
		object_class o = child(k);                 // prelayer 1
		object_class lost = obj(k);
		lost.prelayer_created = true;
		lost.prelayer_index = 9;                   // no such prelayer
		tc.add_prelayer(false);                    // prelayer 2: nothing opens it
		layer_class l = layer(p0, layer_output_enum.color, 0, true);
		tc.subfilter.Add(new subfilter_class());   // subfilter 0: unused
		subfilter_class s = sub(tc.filter[0]);
		layer_class m = layer(p0, layer_output_enum.color);
		m.prefilter.filter_index.Add(0);           // shares filter 0 with l
		tc.filter.Add(new filter_class());         // filter 1: unused
		filter_class inner = F(layer(tc.prelayers[1], layer_output_enum.color, 0, true).prefilter, 0);
		l.prefilter.filter_index.Add(7);           // dangling filter reference
		tc.filter[0].presubfilter.subfilter_index.Add(7); // dangling subfilter reference

		tc.loop_prelayer("(inf)", 0, false);       // logs the dangling ones and leaves them
		// Only prelayer 1 counts as linked, since lost points at 9 and nothing opens prelayer 2.
		// Filters 0 and the inner one count, while filter 1 does not. Only subfilter s counts.
		Assert.Equal((1, 2, 1), (tc.settings.prelayers_linked, tc.settings.filters_linked, tc.settings.subfilters_linked));
		// This pass changes nothing: no entry is erased and lost keeps its index.
		Assert.Equal((3, 3, 2, 9), (tc.prelayers.Count, tc.filter.Count, tc.subfilter.Count, lost.prelayer_index));
		Assert.Equal(new[] { 0, 7 }, l.prefilter.filter_index);
		Assert.Equal(new[] { 1, 7 }, tc.filter[0].presubfilter.subfilter_index);

		tc.loop_prelayer("(fix)", 0, false);
		// The second pass removes prelayer 2, which nothing opens, and clears lost.
		Assert.Equal(2, tc.prelayers.Count);
		Assert.Equal((false, -1), (lost.prelayer_created, lost.prelayer_index));
		Assert.Equal(3, tc.filter.Count);          // the unused one gone, m's own copy of filter 0 added
		Assert.Same(inner, F(tc.prelayers[1].layer[0].prefilter, 0));
		Assert.Equal(new[] { 0 }, l.prefilter.filter_index); // dangling entry erased
		// l and m no longer share a filter, because m now refers to a separate copy at index 1
		// while the inner filter keeps its object.
		Assert.Equal(1, m.prefilter.filter_index[0]);
		Assert.Same(s, Assert.Single(tc.filter[0].presubfilter.subfilter_index.ConvertAll(i => tc.subfilter[i]))); // dangling entry erased
		// The unused subfilter is gone. s remains, and a copy of it now belongs to m's filter, as
		// the next assertion shows.
		Assert.Equal(2, tc.subfilter.Count);
		Assert.NotSame(s, S(F(m.prefilter, 0), 0));
		// Object o still opens prelayer 1 after the prelayer and filter lists change.
		Assert.Equal(1, o.prelayer_index);
	}

	[Fact]
	public void EraseFilter_MovesTheLastFilterIntoTheSlotAndRepointsItsTreeReference()
	{
		layer_class l = layer(p0, layer_output_enum.tree, 0, true); // filter 0
		tc.add_filter(1, l.prefilter);                               // filter 1
		tree_class t = tree(l);                                      // filter 2
		// Filter 2 belongs to tree t. Subfilter 0 goes to filter 0 and subfilter 1 (sc) to c.
		filter_class c = tc.filter[2];
		sub(tc.filter[0]);
		subfilter_class sc = sub(c);
		// Erasing filter 0 takes its subfilter with it. The last filter c and the last subfilter
		// sc move into the freed slots, and t's and c's indexes are rewritten from 2 and 1 to 0.
		tc.erase_filter(0, l.prefilter);
		Assert.Same(c, tc.filter[0]);
		Assert.Equal(2, tc.filter.Count);
		Assert.Equal(new[] { 1 }, l.prefilter.filter_index);
		Assert.Equal(new[] { 0 }, t.prefilter.filter_index);
		Assert.Equal(new[] { sc }, tc.subfilter);
		Assert.Equal(new[] { 0 }, c.presubfilter.subfilter_index);
	}

	[Fact]
	public void CopiesOfParts_AreIndependentOfTheirSource()
	{
		layer_class l = layer(p0, layer_output_enum.tree, 0, true);
		filter_class f = F(l.prefilter, 0);
		sub(f).strength = 0.5f;
		precolor_range_class pr = f.preimage.precolor_range;
		// A fresh colour range starts from black to white. The selection mark is set so the copy
		// can be checked for it.
		color_range_class r = entry(pr.color_range, pr.color_range_value, new color_range_class { swap_select = true });
		// The copy gets its own curves, colour ranges and subfilters, so each change made to fc
		// below leaves f at 0.5, black and 0.5.
		filter_class fc = tc.copy_filter(f, true);
		fc.precurve_list[0].curve.AddKey(new Keyframe(0.5f, 1));
		fc.preimage.precolor_range.color_range[0].color_start = Color.white;
		S(fc, 0).strength = 1;
		Assert.Equal(0.5f, f.precurve_list[0].curve.Evaluate(0.5f));
		Assert.Equal((Color.black, 0.5f), (r.color_start, S(f, 0).strength));
		Assert.False(fc.preimage.precolor_range.color_range[0].swap_select);

		color_range_class rc = tc.copy_color_range(r);
		rc.color_end = Color.black;
		// copy_color_range also clears the selection mark. The source keeps its white end.
		Assert.Equal((Color.white, false), (r.color_end, rc.swap_select));
		// The value list is copied as well, so the source keeps the 1 given by entry.
		tc.copy_precolor_range(pr).color_range_value.value[0] = 9;
		Assert.Equal(1, pr.color_range_value.value[0]);
		tc.copy_animation_curve(f.precurve_list[0]).curve.AddKey(new Keyframe(0.5f, 1));
		Assert.Equal(0.5f, f.precurve_list[0].curve.Evaluate(0.5f));

		tree_class t = tree(l);
		t.placed = 3;
		tree_class tcopy = tc.copy_tree(t);
		Assert.NotEqual(t.prefilter.filter_index[0], tcopy.prefilter.filter_index[0]);
		// A copied tree gets a new filter index, and its placed count starts at 0.
		Assert.Equal(0, tcopy.placed);

		object_class o = obj(l);
		o.object1 = new GameObject("Rock");
		o.placed_reference = o;
		object_class oc = tc.copy_object(o);
		oc.position_end = Vector3.one;
		Assert.Equal(Vector3.zero, o.position_end);
		Assert.Same(o.object1, oc.object1); // scene objects are referenced, not cloned
		// The back reference to a placed object is not carried over to the copy.
		Assert.Null(oc.placed_reference);

		terrain_class te = new terrain_class { terrain = new GameObject("Tile").AddComponent<Terrain>() };
		terrain_class tec = tc.copy_terrain(te);
		tec.prearea.step.x = 5;
		// The copy's prearea is independent, and the source keeps its step of 1. The Terrain
		// component is shared, and copy_terrain2 returns its argument.
		Assert.Equal(1, te.prearea.step.x);
		Assert.Same(te.terrain, tec.terrain);
		Assert.Same(te.terrain, tc.copy_terrain2(te.terrain));
	}

	[Fact]
	public void LinkPlacedReference_LinksTheBaseToThisComponent_AndCopiesLeaveTheLinksBehind()
	{
		layer_class lt = layer(p0, layer_output_enum.tree), lo = layer(p0, layer_output_enum.@object);
		// This tree has no filter, so link_placed_reference is tested without any filter lists
		// involved.
		tree_class t = tree(lt, false);
		object_class o = obj(lo);
		t.placed = o.placed = 4;
		terraincomposer_save b = new GameObject("Base").AddComponent<terraincomposer_save>();
		b.prelayers.Add(tc.copy_prelayer(p0, false));
		tc.script_base = b;
		// script_base is the other composer whose copied prelayers receive the links.
		tc.link_placed_reference();
		prelayer_class bp = b.prelayers[0];
		Assert.Same(lt.tree_output, bp.layer[0].tree_output.placed_reference);
		Assert.Same(t, bp.layer[0].tree_output.tree[0].placed_reference);
		Assert.Same(lo.object_output, bp.layer[1].object_output.placed_reference);
		Assert.Same(bp.layer[1].object_output, lo.object_output.placed_reference);
		Assert.Same(o, bp.layer[1].object_output.@object[0].placed_reference);
		// Each base entry points at the matching entry of this composer, the object outputs point
		// at each other, and this composer's placed counts return to 0.
		Assert.Equal((0, 0), (t.placed, o.placed));

		prelayer_class copy = tc.copy_prelayer(bp, false);
		Assert.Null(copy.layer[0].tree_output.tree[0].placed_reference);
		// Copying a prelayer drops every placed reference.
		Assert.Null(copy.layer[1].object_output.placed_reference);
	}

	[Fact]
	public void LoopPrelayerTags_MeasureNormal_CloseFoldouts_ResetSelections_CurveDefaults_FoldByOutput_AutoResolution()
	{
		layer_class lt = layer(p0, layer_output_enum.tree, 0, true), lc = layer(p0, layer_output_enum.color);
		tree_class t = tree(lt, false);
		filter_class f = F(lt.prefilter, 0);
		f.type = condition_type_enum.Direction;
		subfilter_class s = sub(f);
		description_class d = p0.predescription.description[0];
		d.foldout = p0.prearea.foldout = lt.foldout = t.foldout = f.foldout = s.foldout = true;
		d.swap_select = lt.swap_select = f.swap_select = s.swap_select = true;
		lt.tree_output.placed = t.placed = 5;
		f.precurve_list[0].curve = AnimationCurve.Linear(0, 0.2f, 1, 0.2f);

		// Four tags run in one walk of the tree. Between them they set measure_normal, close
		// foldouts, clear swap marks, reset placed counts and store each curve as its default.
		tc.loop_prelayer("(cmn)(caf)(rsc)(sad)", 0, false);
		Assert.True(tc.measure_normal);
		Assert.False(d.foldout || p0.prearea.foldout || lt.foldout || t.foldout || f.foldout || s.foldout);
		Assert.False(d.swap_select || lt.swap_select || f.swap_select || s.swap_select);
		Assert.Equal((0, 0), (lt.tree_output.placed, t.placed));
		Assert.Equal(0.2f, f.precurve_list[0].default_curve.Evaluate(0.5f), 4);

		// Finding a filter of the second tree opens that tree, not the first.
		tree_class t1 = tree(lt);
		tc.loop_prelayer("(ff)", t1.prefilter.filter_index[0], false);
		// Only tree t1, whose filter was searched, is opened, together with its layer's tree
		// output. Tree t stays closed.
		Assert.Equal((false, true, true), (t.foldout, t1.foldout, lt.tree_output.foldout));

		lc.foldout = true;
		tc.loop_prelayer("(fl)(tree)(false)", 0, false); // unfolds the tree layers, folds the others
		Assert.Equal((true, false), (lt.foldout, lc.foldout));

		// Automatic resolution takes the largest map of the first terrain: its 64 alphamap over 32 units
		Terrain ter = new GameObject("Tile").AddComponent<Terrain>();
		ter.terrainData = new TerrainData { alphamapResolution = 64 };
		tc.terrains.Add(new terrain_class { terrain = ter });
		p0.prearea.area = new Rect(0, 0, 32, 32);
		tc.loop_prelayer("(asr)", 0, false);
		Assert.Equal(resolution_mode_enum.Splatmap, p0.prearea.resolution_mode);
		// The step is 32 units over 64 alphamap samples, which gives 0.5. The old area is recorded
		// as the current area.
		Assert.Equal((new Vector2(0.5f, 0.5f), p0.prearea.area), (p0.prearea.step_old, p0.prearea.area_old));
	}

	[Fact]
	public void EraseDeactivePass_RemovesInactiveAndDisabledEntries_AndTheImageSelectionsOfErasedOutputs()
	{
		Terrain ter = new GameObject("Tile").AddComponent<Terrain>();
		ter.terrainData = new TerrainData { treePrototypes = new[] { new TreePrototype() } };
		tc.terrains.Add(new terrain_class { terrain = ter });
		// With splat output off, the splat layer is erased along with the inactive colour layer.
		tc.splat_output = false;
		layer(p0, layer_output_enum.color, 0, true).active = false;
		layer(p0, layer_output_enum.splat, 0, true);
		layer_class lc = layer(p0, layer_output_enum.color, 0, true), lt = layer(p0, layer_output_enum.tree);
		precolor_range_class output = lc.color_output.precolor_range[0];
		entry(output.color_range, output.color_range_value, new color_range_class(), false);
		color_range_class keep = entry(output.color_range, output.color_range_value, new color_range_class());
		filter_class img = F(lc.prefilter, 0);
		img.type = condition_type_enum.Image;
		img.preimage.select_mode = select_mode_enum.select;
		precolor_range_class sel = img.preimage.precolor_range;
		// The three selection ranges pick outputs 0, 1 and 2 of the colour output. Output 0 is the
		// inactive entry erased above.
		entry(sel.color_range, sel.color_range_value, new color_range_class { select_output = 0 });
		color_range_class next = entry(sel.color_range, sel.color_range_value, new color_range_class { select_output = 1 });
		color_range_class last = entry(sel.color_range, sel.color_range_value, new color_range_class { select_output = 2 });
		img.precurve_list[1].active = false;
		tc.add_filter(1, lc.prefilter);
		F(lc.prefilter, 1).active = false;
		sub(img).active = false;
		subfilter_class son = sub(img);
		tree(lt).prototypeindex = 1; // the terrain has one tree prototype
		tree_class t1 = tree(lt);

		tc.loop_prelayer("(ed)", 0, false);
		// Only the active colour layer and the tree layer remain.
		Assert.Equal(new[] { lc, lt }, p0.layer);
		Assert.Equal(new[] { keep }, output.color_range);
		Assert.Equal(new[] { next, last }, sel.color_range);
		Assert.Equal((0, 1), (next.select_output, last.select_output)); // selections above the erased output move down by one
		Assert.Equal(new[] { img }, lc.prefilter.filter_index.ConvertAll(i => tc.filter[i]));
		Assert.Single(img.precurve_list);
		// The inactive curve, the inactive second filter and the inactive subfilter are removed.
		// The active ones stay.
		Assert.Equal(new[] { son }, img.presubfilter.subfilter_index.ConvertAll(i => tc.subfilter[i]));
		Assert.Equal(new[] { t1 }, lt.tree_output.tree);
		// The two filters left are img and the filter of t1, the surviving tree.
		Assert.Equal(2, tc.filter.Count);
		tc.disable_prefilter_select_mode(lc.prefilter);
		// This puts the image filter's selection mode back to free.
		Assert.Equal(select_mode_enum.free, img.preimage.select_mode);
	}

	[Fact]
	public void ConvertSoftwareVersion_RecalculatesTheColourRangeValuesOnce()
	{
		layer_class l = layer(p0, layer_output_enum.color, 0, true);
		precolor_range_class a = l.color_output.precolor_range[0], b = F(l.prefilter, 0).preimage.precolor_range;
		foreach (precolor_range_class p in new[] { a, b }) {
			entry(p.color_range, p.color_range_value, new color_range_class());
			entry(p.color_range, p.color_range_value, new color_range_class());
			// Each colour-range list now has values 1 and 3, which gives a total of 4.
			p.color_range_value.value[1] = 3;
		}
		tc.convert_software_version();
		// The expected numbers are the midpoints of each entry's span over the total: 0.5 / 4 =
		// 0.125 for the span 0..1, and 2.5 / 4 = 0.625 for the span 1..4. This holds for the
		// output's ranges and for the filter image's ranges.
		Assert.Equal(new[] { 0.125f, 0.625f }, a.color_range_value.select_value);
		Assert.Equal(new[] { 0.125f, 0.625f }, b.color_range_value.select_value);
		Assert.Equal(1.04f, tc.converted_version);
		a.color_range_value.value[1] = 1;
		tc.convert_software_version(); // already converted
		// Had the values 1 and 1 been converted again, the second entry would read 0.75. It stays
		// 0.625 because the version is already 1.04.
		Assert.Equal(0.625f, a.color_range_value.select_value[1]);
	}
}
