// Stand-in for UnityEngine's AnimationCurve and Keyframe (the engine is not rebuilt).
using System;
namespace UnityEngine {

[Serializable]
public struct Keyframe {
	public float time, value, inTangent, outTangent;
	public Keyframe(float time, float value) : this(time, value, 0, 0) {}
	public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
}

[Serializable]
public class AnimationCurve {
	Keyframe[] m_keys;
	public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

	// a copy each way, sorted by time, as Unity does
	public Keyframe[] keys {
		get => (Keyframe[])m_keys.Clone();
		set { m_keys = (Keyframe[])value.Clone(); Array.Sort(m_keys, (p, q) => p.time.CompareTo(q.time)); }
	}
	public Keyframe this[int index] => m_keys[index];

	public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
		if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
		float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
		return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
	}

	// inserts in time order and returns the index; -1 (nothing added) when a key already has that time
	public int AddKey(Keyframe key) {
		int i = 0;
		while (i < m_keys.Length && m_keys[i].time < key.time) i++;
		if (i < m_keys.Length && m_keys[i].time == key.time) return -1;
		Keyframe[] k = new Keyframe[m_keys.Length + 1];
		Array.Copy(m_keys, k, i);
		Array.Copy(m_keys, i, k, i + 1, m_keys.Length - i);
		k[i] = key;
		m_keys = k;
		return i;
	}
	// cubic Hermite between the keys around t, using outTangent of the left key and inTangent of the right; clamped outside the keys
	public float Evaluate(float t) {
		int n = m_keys.Length;
		if (n == 0) return 0;
		if (t <= m_keys[0].time) return m_keys[0].value;
		if (t >= m_keys[n - 1].time) return m_keys[n - 1].value;
		int i = 1;
		while (m_keys[i].time <= t) i++;
		Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
		float dt = k1.time - k0.time, s = (t - k0.time) / dt, s2 = s * s, s3 = s2 * s;
		return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * k0.outTangent * dt
			+ (-2 * s3 + 3 * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
	}
}
}
