// Stand-in for UnityEngine's Physics and RaycastHit; the engine is not rebuilt.
// The only colliders are the terrains of the scene: a ray is marched over each active terrain's height surface.
using System;
namespace UnityEngine {

public struct RaycastHit {
	public Vector3 point, normal;
	public float distance;
	public Transform transform;
}

public static class Physics {
	// layerMask -5 is Unity's DefaultRaycastLayers: every layer but 2 (Ignore Raycast).
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5) {
		hitInfo = new RaycastHit();
		Vector3 d = direction.normalized;
		if (d.x == 0 && d.y == 0 && d.z == 0) return false;
		bool found = false;
		foreach (GameObject go in GameObject.scene_objects) {
			if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
			Terrain terrain = go.GetComponent<Terrain>();
			if (terrain == null || terrain.terrainData == null) continue;
			float t;
			if (!hit_terrain(terrain, origin, d, found ? hitInfo.distance : maxDistance, out t)) continue;
			TerrainData data = terrain.terrainData;
			Vector3 p = terrain.transform.position;
			hitInfo.distance = t;
			hitInfo.point = new Vector3(origin.x + d.x * t, origin.y + d.y * t, origin.z + d.z * t);
			hitInfo.normal = data.GetInterpolatedNormal((hitInfo.point.x - p.x) / data.size.x, (hitInfo.point.z - p.z) / data.size.z);
			hitInfo.transform = terrain.transform;
			found = true;
		}
		return found;
	}

	// Simplification: the sphere is swept along its centre ray only. A contact is where that ray meets a surface
	// within maxDistance + radius; the sphere is taken to stop radius short of it (hit.point stays on the surface).
	public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5) {
		if (!Raycast(origin, direction, out hitInfo, maxDistance + radius, layerMask)) return false;
		hitInfo.distance = Math.Max(0f, hitInfo.distance - radius);
		return true;
	}

	// Distance t along the unit ray where it first goes from above the terrain's surface to on or below it.
	static bool hit_terrain(Terrain terrain, Vector3 o, Vector3 d, float maxDistance, out float t) {
		TerrainData data = terrain.terrainData;
		Vector3 p = terrain.transform.position, s = data.size;
		float t0 = 0, t1 = maxDistance;
		t = 0;
		// Clip the ray to the terrain's box (one unit higher, so a ray from above meets a surface at full height).
		if (!slab(o.x, d.x, p.x, p.x + s.x, ref t0, ref t1) || !slab(o.y, d.y, p.y, p.y + s.y + 1, ref t0, ref t1) || !slab(o.z, d.z, p.z, p.z + s.z, ref t0, ref t1)) return false;
		Func<float, float> above = u => o.y + d.y * u - p.y - data.GetInterpolatedHeight((o.x + d.x * u - p.x) / s.x, (o.z + d.z * u - p.z) / s.z);
		// Steps of at most a quarter heightmap cell across the ground; a vertical ray needs one step, the surface being flat along it.
		float across = (float)Math.Sqrt(d.x * d.x + d.z * d.z);
		int n = Math.Max(1, (int)Math.Ceiling((t1 - t0) * across * 4 * (data.heightmapResolution - 1) / Math.Min(s.x, s.z)));
		float a = t0, fa = above(a);
		for (int k = 1; k <= n; k++) {
			float b = t0 + (t1 - t0) * k / n, fb = above(b);
			if (fa > 0 && fb <= 0) {
				for (int i = 0; i < 30; i++) { float m = (a + b) / 2; if (above(m) > 0) a = m; else b = m; }
				t = b;
				return true;
			}
			a = b; fa = fb;
		}
		return false;
	}

	static bool slab(float o, float d, float min, float max, ref float t0, ref float t1) {
		if (d == 0) return o >= min && o <= max;
		float a = (min - o) / d, b = (max - o) / d;
		t0 = Math.Max(t0, Math.Min(a, b));
		t1 = Math.Min(t1, Math.Max(a, b));
		return t0 <= t1;
	}
}
}
