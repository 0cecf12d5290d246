/*
 * These tests drive the game's scripts by calling their Unity callbacks directly: Start, Awake,
 * Update, LateUpdate, OnTriggerEnter, OnDrawGizmos and the touch handlers. Time advances through
 * Frame.advance in tenths of a second. Each test then checks positions, active flags, names, the
 * loaded scene and GameManager's star arrays. Static helpers build the level menu, look up a level
 * button's parts by name and feed it swipe and tap gestures. Because GameManager keeps the stars
 * and the played level in static fields, the constructor replaces them before each test.
 */
using System;
using UnityEngine;
using Xunit;

// The game's scripts from their start, as the engine, the touch library and the physics would call them.
// Each test starts from an empty scene, a stopped clock and no stars.
public class GameScriptsTests : IDisposable
{
	public GameScriptsTests()
	{
		Frame.reset();
		// These hold 50 entries each. Levels 1 to 50 read levelStars and levels 51 to 100 read
		// levelStars2, as the menu and finish tests show.
		GameManager.levelStars = new int[50];
		GameManager.levelStars2 = new int[50];
		GameManager.inlevel = 0;
	}
	/// <summary>
	/// Resetting again after the test stops the objects created here from being found by the next
	/// test class.
	/// </summary>
	public void Dispose() => Frame.reset();

	/// <summary>
	/// Each frame is 0.1 s, so frames(10) is one second, the time a slide takes and the time wait
	/// needs before input is taken.
	/// </summary>
	static void frames(int count) { for (int i = 0; i < count; i++) Frame.advance(0.1f); }

	// the menu scene: a Camera with the two arrows and the menu, started
	static MenuCreator menu()
	{
		// The menu looks for the arrows under an object named Camera. The tap helper reaches them
		// by the paths "Camera/gauche" and "Camera/droite".
		var cam = new GameObject("Camera");
		new GameObject("gauche").transform.parent = cam.transform;
		new GameObject("droite").transform.parent = cam.transform;
		var m = new GameObject("Menu").AddComponent<MenuCreator>();
		m.Start();
		return m;
	}
	static GameObject part(string level, string name)
	{
		// Only the direct children of the top-level level object are searched. A missing part
		// returns null.
		foreach (Transform c in GameObject.Find("/" + level).transform) if (c.name == name) return c.gameObject;
		return null;
	}
	/// <summary>
	/// A level counts as unlocked when its lock is hidden and its stars and number are shown.
	/// Locked is the exact reverse.
	/// </summary>
	static bool unlocked(string level) => !part(level, "Locked").activeSelf && part(level, "Stars").activeSelf && part(level, "A_LevelText").activeSelf;
	static bool locked(string level) => part(level, "Locked").activeSelf && !part(level, "Stars").activeSelf && !part(level, "A_LevelText").activeSelf;
	static Vector3 at(string level) => GameObject.Find("/" + level).transform.position;
	static void swipe(MenuCreator m, EasyTouch.SwipeType s) => m.On_SwipeEnd(new Gesture { swipe = s });
	static void tap(MenuCreator m, string path) => m.On_TouchStart(new Gesture { pickObject = GameObject.Find(path) });

	static Terrain slope()
	{
		// The terrain is 100 units wide and 20 high, so the 0.5 height at the far column is 10
		// units. A point at world x therefore has ground at x / 10.
		var data = new TerrainData { size = new Vector3(100, 20, 100) };
		var h = new float[33, 33];
		for (int y = 0; y < 33; y++) for (int x = 0; x < 33; x++) h[y, x] = 0.5f * x / 32; // height x / 10
		data.SetHeights(0, 0, h);
		var t = new GameObject("Terrain").AddComponent<Terrain>();
		t.terrainData = data;
		return t;
	}

	[Fact]
	public void Menu_start_builds_100_numbered_buttons_and_locks_levels_without_stars()
	{
		// Three stars on level 1 unlock it, and level 2 stays locked with no stars.
		GameManager.levelStars[0] = 3;
		var m = menu();
		Assert.Equal(new Vector3(-30, 21, 0), at("1"));
		Assert.Equal(new Vector3(-2, 6, 0), at("8"));
		Assert.Equal(new Vector3(60, 21, 0), at("11"));
		Assert.Equal(new Vector3(836, 6, 0), at("100"));
		Assert.Equal("100", part("100", "A_LevelText").GetComponent<TextMesh>().text);
		Assert.True(unlocked("1"));
		Assert.True(locked("2"));
		Assert.NotNull(GameObject.Find("2/2")); // the base takes the level's name
		// On page 0 only the right arrow is shown.
		Assert.False(m.bt_gauche.activeSelf);
		Assert.True(m.bt_droite.activeSelf);
	}

	[Fact]
	public void Levels_from_51_read_levelStars2()
	{
		GameManager.levelStars2[0] = 1;
		menu();
		Assert.True(unlocked("51"));
		// Level 1 is locked here because the stars for 51 are in levelStars2 and levelStars is all
		// zero.
		Assert.True(locked("1"));
	}

	[Fact]
	public void Wait_hides_the_right_arrow_on_the_last_page_and_takes_input_after_a_second()
	{
		var m = menu();
		// Page 9 is the last page, so wait hides the right arrow. Nine frames (0.9 s) are not
		// enough, and the tenth makes the menu ready.
		m.page = 9;
		m.ready = false;
		m.StartCoroutine(m.wait());
		Assert.True(m.bt_gauche.activeSelf);
		Assert.False(m.bt_droite.activeSelf);
		frames(9);
		Assert.False(m.ready);
		frames(1);
		Assert.True(m.ready);
	}

	[Fact]
	public void Left_swipe_slides_the_menu_88_units_to_the_next_page()
	{
		var m = menu();
		swipe(m, EasyTouch.SwipeType.Left);
		Assert.Equal(1, m.page);
		Assert.False(m.ready);
		frames(10);
		// One page is 88 units along x. The menu's y stays at 10, and the second swipe brings x to
		// 176.
		Assert.Equal(88, m.transform.position.x, 2);
		Assert.Equal(10, m.transform.position.y, 2);
		Assert.True(m.ready);
		Assert.True(m.bt_gauche.activeSelf);
		// past the second page too: pages run to 9
		swipe(m, EasyTouch.SwipeType.Left);
		frames(10);
		Assert.Equal(2, m.page);
		Assert.Equal(176, m.transform.position.x, 2);
		Assert.True(m.bt_droite.activeSelf);
	}

	[Fact]
	public void Swipes_are_ignored_while_a_slide_runs_and_right_on_page_0()
	{
		var m = menu();
		swipe(m, EasyTouch.SwipeType.Right);
		Assert.Equal(0, m.page);
		Assert.True(m.ready);
		// The slide started by this swipe takes 10 frames. The swipe and arrow tap after five
		// frames are dropped, so the page stays at 1.
		swipe(m, EasyTouch.SwipeType.Left);
		frames(5);
		swipe(m, EasyTouch.SwipeType.Left);
		tap(m, "Camera/droite");
		frames(5);
		Assert.Equal(1, m.page);
		Assert.Equal(88, m.transform.position.x, 2);
	}

	[Fact]
	public void Arrow_taps_page_forward_and_back()
	{
		var m = menu();
		tap(m, "Camera/droite");
		frames(10);
		Assert.Equal(1, m.page);
		tap(m, "Camera/gauche");
		frames(10);
		Assert.Equal(0, m.page);
		Assert.Equal(0, m.transform.position.x, 2);
		Assert.False(m.bt_gauche.activeSelf);
	}

	[Theory]
	[InlineData("23", "level3")]
	[InlineData("100", "level10")]
	public void Tapping_a_level_sets_inlevel_and_loads_the_scene_of_its_ten(string level, string scene)
	{
		var m = menu();
		GameObject droite = m.bt_droite;
		tap(m, level + "/" + level);
		Assert.Equal(int.Parse(level), GameManager.inlevel);
		// The menu is moved to x -5000 and the right arrow is destroyed, which the null comparison
		// of a Unity object detects.
		Assert.Equal(-5000, m.transform.position.x);
		Assert.True(droite == null);
		// The scene is the level's ten rounded up: 23 loads level3 and 100 loads level10.
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void Crash_spawns_Load_and_a_finish_gives_the_played_level_its_star()
	{
		var car = new GameObject("car").AddComponent<crash>();
		car.Start();
		Assert.NotNull(GameObject.Find("Load(Clone)"));
		GameManager.inlevel = 23;
		car.OnTriggerEnter(new GameObject("line") { tag = "Finish" }.AddComponent<Collider>());
		Assert.NotNull(GameObject.Find("Show(Clone)"));
		// Level 23 stores its star at index 22. Level 60 stores its star in levelStars2 at 60 - 51
		// = 9.
		Assert.Equal(1, GameManager.levelStars[22]);
		GameManager.inlevel = 60;
		car.OnTriggerEnter(new GameObject("line") { tag = "Finish" }.AddComponent<Collider>());
		Assert.Equal(1, GameManager.levelStars2[9]);
	}

	[Theory]
	[InlineData("Respawn", true)]
	[InlineData("Untagged", false)]
	public void Respawn_shows_Show_without_stars_and_other_tags_do_nothing(string tag, bool shown)
	{
		var car = new GameObject("car").AddComponent<crash>();
		GameManager.inlevel = 23;
		car.OnTriggerEnter(new GameObject("wall") { tag = tag }.AddComponent<Collider>());
		// A Respawn trigger shows the Show panel without a star. An untagged trigger does nothing.
		Assert.Equal(shown, GameObject.Find("Show(Clone)") != null);
		Assert.Equal(0, GameManager.levelStars[22]);
	}

	[Fact]
	public void LookatParking_turns_to_zbrush_about_the_vertical_axis()
	{
		var looker = new GameObject("arrow").AddComponent<lookatParking>();
		looker.transform.position = new Vector3(0, 5, 0);
		new GameObject("zbrush").transform.position = new Vector3(-10, 40, 10);
		// The y of the target is ignored, so the direction (-10, 0, 10) normalises to (-0.7071, 0,
		// 0.7071).
		looker.Update();
		Vector3 f = looker.transform.forward;
		Assert.Equal(-0.7071f, f.x, 3);
		Assert.Equal(0, f.y, 3);
		Assert.Equal(0.7071f, f.z, 3);
	}

	[Fact]
	public void PointField_renames_its_children_and_drops_them_1_9_above_the_ground()
	{
		slope();
		var field = new GameObject("points").AddComponent<PointField>();
		foreach (var p in new[] { new Vector3(10, 50, 20), new Vector3(50, -30, 50), new Vector3(150, 50, 80) }) {
			var c = new GameObject("point");
			c.transform.parent = field.transform;
			c.transform.position = p;
		}
		field.OnDrawGizmos();
		Transform[] t = { field.transform.GetChild(0), field.transform.GetChild(1), field.transform.GetChild(2) };
		Assert.Equal(new[] { "end1", "end2", "end3" }, Array.ConvertAll(t, x => x.name));
		// With the ground at x / 10, the points at x 10 and 50 rest at 1 + 1.9 = 2.9 and 5 + 1.9 =
		// 6.9.
		Assert.Equal(2.9f, t[0].position.y, 3);
		Assert.Equal(6.9f, t[1].position.y, 3); // from below the ground too: the ray starts at y = 500
		Assert.Equal(new Vector3(150, 50, 80), t[2].position); // no ground under it
	}

	[Fact]
	public void Uvmov_scrolls_by_rate_time_and_type_and_shows_the_offset_on_the_texture()
	{
		var water = new GameObject("water").AddComponent<uvmov>();
		water.gameObject.AddComponent<Renderer>();
		water.uvAnimationRate = new Vector2(0.5f, 1);
		water.type = 2;
		frames(1);
		water.LateUpdate();
		// With rate (0.5, 1), type 2 and one 0.1 s frame, the offset is twice rate times frame
		// time, negated: (-0.1, -0.2). With type 0, another frame leaves it there.
		Assert.Equal(new Vector2(-0.1f, -0.2f), water.uvOffset);
		Assert.Equal(new Vector2(-0.1f, -0.2f), water.renderer.material.mainTextureOffset);
		water.type = 0;
		frames(1);
		water.LateUpdate();
		Assert.Equal(new Vector2(-0.1f, -0.2f), water.uvOffset);
	}

	[Fact]
	public void Dontdestroy_keeps_its_object_and_children_through_a_scene_load()
	{
		var keeper = new GameObject("music").AddComponent<dontdestroy>();
		new GameObject("track").transform.parent = keeper.transform;
		new GameObject("car");
		keeper.Awake();
		// Awake marks the music object to survive the load, and its child track survives with it.
		// The other object, car, is destroyed by the scene load.
		Application.LoadLevel("level1");
		Assert.NotNull(GameObject.Find("music/track"));
		Assert.Null(GameObject.Find("car"));
	}
}
