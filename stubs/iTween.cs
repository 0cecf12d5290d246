// Stand-in for the iTween tweening library (MoveTo and Hash only); the library is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween {
	internal class Tween {
		public Transform target;
		public Vector3 from, to;
		public float time, delay, elapsed;
		public string ease;
		public bool started;
	}
	internal static List<Tween> moves = new List<Tween>();

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// Moves the object to x, y, z (a missing one stays) over time seconds (1 by default) after delay seconds,
	// as Frame.advance runs; a new move replaces the one running on the same object. looptype is not supported.
	public static void MoveTo(GameObject target, Hashtable args) {
		float get(string key, float fallback) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
		Vector3 p = target.transform.position;
		moves.RemoveAll(m => m.target == target.transform);
		moves.Add(new Tween {
			target = target.transform,
			to = new Vector3(get("x", p.x), get("y", p.y), get("z", p.z)),
			time = get("time", 1),
			delay = get("delay", 0),
			ease = (args["easetype"] ?? "easeOutExpo").ToString().ToLowerInvariant(),
		});
	}

	internal static void advance(float delta_time) {
		foreach (Tween m in moves.ToArray()) {
			if (!m.target) { moves.Remove(m); continue; }
			m.elapsed += delta_time;
			if (m.elapsed < m.delay) continue;
			if (!m.started) { m.from = m.target.position; m.started = true; }
			float t = m.time > 0 ? (m.elapsed - m.delay) / m.time : 1;
			if (t >= 1) { m.target.position = m.to; moves.Remove(m); continue; }
			m.target.position = m.from + (m.to - m.from) * ease(m.ease, t);
		}
	}

	// iTween's curves, as a fraction of the way at t in 0..1 (others fall back to linear)
	static float ease(string name, float t) {
		switch (name) {
			case "easeoutexpo": return 1 - (float)Math.Pow(2, -10 * t);
			case "easeinoutback":
				float s = 1.70158f * 1.525f;
				t *= 2;
				if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
				t -= 2;
				return 0.5f * (t * t * ((s + 1) * t + s) + 2);
			default: return t;
		}
	}
}
