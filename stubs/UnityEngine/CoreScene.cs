// Stand-in for UnityEngine's clock, coroutines, Resources, Application and Debug; the engine is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {

public static class Time {
	public static float deltaTime { get; internal set; }
	public static float realtimeSinceStartup { get; internal set; }
}

public class WaitForSeconds {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class Coroutine {
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal object wait;
	internal double wake_at;
	internal bool done;
}

// The frame clock that the example and the tests drive in place of the engine's loop.
public static class Frame {
	static double time, realtime;
	static List<Coroutine> running = new List<Coroutine>();

	internal static Coroutine start(MonoBehaviour owner, IEnumerator routine) {
		var c = new Coroutine { owner = owner, routine = routine };
		step(c);
		if (!c.done) running.Add(c);
		return c;
	}
	static void step(Coroutine c) {
		if (!c.routine.MoveNext()) { c.done = true; return; }
		c.wait = c.routine.Current;
		if (c.wait is WaitForSeconds w) c.wake_at = time + w.seconds;
	}

	// One frame of delta_time seconds: moves the clocks and the running iTweens (they move in Update), then resumes
	// the coroutines whose wait is over (a WaitForSeconds its time, a Coroutine its end, null or any other value one frame).
	public static void advance(float delta_time) {
		time += delta_time;
		realtime += delta_time;
		Time.deltaTime = delta_time;
		Time.realtimeSinceStartup = (float)realtime;
		global::iTween.advance(delta_time);
		foreach (Coroutine c in running.ToArray()) {
			GameObject g = c.owner.go;
			// a coroutine stops with its object, as in Unity
			if (!c.owner || g != null && !g.activeInHierarchy) c.done = true;
			else if (c.wait is WaitForSeconds ? time >= c.wake_at - 1e-6 : !(c.wait is Coroutine k) || k.done) step(c);
			if (c.done) running.Remove(c);
		}
	}

	// empties the scene, the coroutines, the moves, the loaded prefabs and the clocks
	public static void reset() {
		GameObject.scene_objects.Clear();
		running.Clear();
		global::iTween.moves.Clear();
		Resources.cache.Clear();
		time = realtime = 0;
		Time.deltaTime = Time.realtimeSinceStartup = 0;
		Application.loadedLevelName = null;
	}
}

public static class Resources {
	internal static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

	// The prefab Resources/<path>.json next to the program, as a template outside the scene:
	// {"name": .., "active": true, "tag": .., "components": [{"type": "TextMesh", "text": ""}], "children": [..]}
	// where a component's other keys set its public fields.
	public static Object Load(string path) {
		if (!cache.TryGetValue(path, out GameObject g)) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file)) return null;
			cache[path] = g = build(JsonDocument.Parse(File.ReadAllText(file)).RootElement, null);
		}
		return g;
	}
	public static void UnloadAsset(Object assetToUnload) {
		foreach (var pair in cache) if (ReferenceEquals(pair.Value, assetToUnload)) { cache.Remove(pair.Key); break; }
	}

	static GameObject build(JsonElement e, Transform parent) {
		var g = new GameObject(e.GetProperty("name").GetString(), false);
		if (e.TryGetProperty("active", out JsonElement a)) g.active_self = a.GetBoolean();
		if (e.TryGetProperty("tag", out a)) g.tag = a.GetString();
		if (parent != null) { g.transform.parent_t = parent; parent.children.Add(g.transform); }
		if (e.TryGetProperty("components", out a))
			foreach (JsonElement c in a.EnumerateArray()) {
				string type = c.GetProperty("type").GetString();
				Component comp = g.AddComponent(typeof(Object).Assembly.GetType("UnityEngine." + type)
					?? AppDomain.CurrentDomain.GetAssemblies().Select(s => s.GetType(type)).First(t => t != null));
				foreach (JsonProperty p in c.EnumerateObject()) if (p.Name != "type") {
					FieldInfo f = comp.GetType().GetField(p.Name);
					f.SetValue(comp, p.Value.Deserialize(f.FieldType, new JsonSerializerOptions { IncludeFields = true }));
				}
			}
		if (e.TryGetProperty("children", out a)) foreach (JsonElement c in a.EnumerateArray()) build(c, g.transform);
		return g;
	}
}

public static class Application {
	public static string loadedLevelName { get; internal set; }
	// records the level and unloads the scene's objects but the roots kept by DontDestroyOnLoad, with their children
	public static void LoadLevel(string name) {
		loadedLevelName = name;
		foreach (GameObject g in GameObject.scene_objects.ToArray()) if (g.transform.parent_t == null && !g.keep) Object.DestroyImmediate(g);
	}
}

public static class Debug {
	public static void Log(object message) { Console.WriteLine(message); }
}

}
