/*
 * Builds a level in the example engine and prints what its scripts did. It lays a sloped terrain,
 * then creates the kept music object, the car, the parking arrow, a point field and scrolling
 * water, calling Awake and Start by hand as Unity would. Five frames of 0.1 s then run the arrow's
 * Update and the water's LateUpdate. Finally the car meets a Finish trigger and the menu is
 * loaded, to show which objects outlive the load.
 */
using System;
using UnityEngine;

// A level: terrain, the car reaching the finish, the parking arrow, the end points, scrolling water and an object kept through a load.
public static class level_scene
{
	/// <summary>
	/// Prints each coordinate with at most two decimals, so 3.14159 shows as 3.14.
	/// </summary>
	static string v(Vector3 p) => "(" + p.x.ToString("0.##") + ", " + p.y.ToString("0.##") + ", " + p.z.ToString("0.##") + ")";

	public static void run()
	{
		Console.WriteLine("== level scene");
		Frame.reset();
		// ground rising along x, from 0 at x = 0 to 10 at x = 100
		var data = new TerrainData { size = new Vector3(100, 20, 100) };
		var h = new float[33, 33];
		// Heights are 0..1 fractions of size.y, indexed [row, column], so column 16 gives 0.25 ×
		// 20 = 5 units at x = 50.
		for (int y = 0; y < 33; y++) for (int x = 0; x < 33; x++) h[y, x] = 0.5f * x / 32;
		data.SetHeights(0, 0, h);
		new GameObject("Terrain").AddComponent<Terrain>().terrainData = data;

		var keeper = new GameObject("music").AddComponent<dontdestroy>();
		// Awake runs before the load at the end, which checks whether music is still found.
		keeper.Awake();
		var car = new GameObject("car").AddComponent<crash>();
		// Start runs before any frame; the print after the frames looks for a Load clone made at
		// start.
		car.Start();
		var looker = new GameObject("arrow").AddComponent<lookatParking>();
		looker.transform.position = new Vector3(0, 5, 0);
		// If the arrow at (0, 5, 0) faces this point, its forward has equal x and z, so the yaw
		// prints 45.
		new GameObject("zbrush").transform.position = new Vector3(30, 40, 30);
		var field = new GameObject("points").AddComponent<PointField>();
		foreach (var p in new[] { new Vector3(10, 50, 20), new Vector3(50, 50, 50), new Vector3(90, 50, 80) }) {
			var c = new GameObject("point");
			// The parent is set first so that each point is listed among the field's children
			// below.
			c.transform.parent = field.transform;
			c.transform.position = p;
		}
		var water = new GameObject("water").AddComponent<uvmov>();
		water.gameObject.AddComponent<Renderer>();
		water.type = 1;
		water.uvAnimationRate = new Vector2(0.5f, 1.0f);

		field.OnDrawGizmos();
		string points = "";
		foreach (Transform t in field.transform) points += " " + t.name + " " + v(t.position);
		Console.WriteLine("  PointField children:" + points);
		// Five frames of 0.1 s make the 0.5 s of the water print; a rate of (0.5, 1) over 0.5 s is
		// (0.25, 0.5).
		for (int i = 0; i < 5; i++) {
			// Time moves on before the scripts run, so each Update sees the new frame.
			Frame.advance(0.1f);
			looker.Update();
			water.LateUpdate();
		}
		Console.WriteLine("  Load spawned at start " + (GameObject.Find("Load(Clone)") != null));
		Console.WriteLine("  arrow facing zbrush: forward " + v(looker.transform.forward) + ", yaw " + looker.transform.rotation.eulerAngles.y.ToString("0.#"));
		Console.WriteLine("  water after 0.5 s: uvOffset (" + water.uvOffset.x + ", " + water.uvOffset.y + "), texture offset ("
			+ water.renderer.material.mainTextureOffset.x + ", " + water.renderer.material.mainTextureOffset.y + ")");

		// GameManager.inlevel is the level picked in the menu
		int level = GameManager.inlevel;
		// levelStars holds levels 1 to 50 from index 0, so level 23 reads entry 22.
		Console.WriteLine("  level " + level + " stars before finish: " + GameManager.levelStars[level - 1]);
		// The tag is set before the collider is passed to the car's trigger, as the physics engine
		// would do it.
		var finish = new GameObject("finish line") { tag = "Finish" }.AddComponent<Collider>();
		car.OnTriggerEnter(finish);
		Console.WriteLine("  car meets Finish: Show shown " + (GameObject.Find("Show(Clone)") != null) + ", level " + level + " stars " + GameManager.levelStars[level - 1]);

		// The three Finds after the load show which objects survived it.
		Application.LoadLevel("menu");
		Console.WriteLine("  after loading " + Application.loadedLevelName + ": music kept " + (GameObject.Find("music") != null)
			+ ", car kept " + (GameObject.Find("car") != null) + ", terrain kept " + (GameObject.Find("Terrain") != null));
	}
}
