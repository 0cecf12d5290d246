// Stand-in for UnityEngine's Vector2, Vector3, Quaternion, Color and Rect (the engine is not rebuilt).
using System;
namespace UnityEngine {

[Serializable]
public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	// equal within Unity's tolerance of 1e-5
	public static bool operator ==(Vector2 a, Vector2 b) { Vector2 d = a - b; return d.x * d.x + d.y * d.y < 1e-10f; }
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public override bool Equals(object o) => o is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
	public override int GetHashCode() => HashCode.Combine(x, y);
}

[Serializable]
public struct Vector3 {
	/// <summary>
	/// Unlike Unity's Vector3, this stub defines no == or != operator, so comparing two Vector3
	/// values with == does not compile against it.
	/// </summary>
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	// Unity gives zero for vectors too short to normalise
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public void Normalize() { this = normalized; }
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
}

[Serializable]
public struct Quaternion {
	/// <summary>
	/// Unlike Unity's Quaternion, which has a tolerant == and !=, this stub defines neither
	/// operator, so == between two quaternions does not compile here.
	/// </summary>
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);

	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		axis.Normalize();
		float h = angle * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
		return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
	}
	// Unity's order: rotate about z, then x, then y
	public static Quaternion Euler(Vector3 e) => AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, Vector3.forward);

	public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
		from.Normalize(); to.Normalize();
		float d = Vector3.Dot(from, to);
		if (d < -0.999999f) {
			// opposite: half a turn about any axis square to from
			Vector3 axis = Vector3.Cross(Vector3.right, from);
			if (axis.magnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, from);
			return AngleAxis(180, axis);
		}
		Vector3 c = Vector3.Cross(from, to);
		return Normalize(new Quaternion(c.x, c.y, c.z, 1 + d));
	}

	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		Vector3 f = forward.normalized;
		if (f.magnitude == 0) return identity;
		Vector3 r = Vector3.Cross(up, f).normalized;
		if (r.magnitude == 0) return FromToRotation(Vector3.forward, f);
		Vector3 u = Vector3.Cross(f, r);
		// rotation matrix with columns r, u, f to a quaternion
		float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
		float t = m00 + m11 + m22, s;
		if (t > 0) { s = (float)Math.Sqrt(t + 1) * 2; return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4); }
		if (m00 > m11 && m00 > m22) { s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2; return new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
		if (m11 > m22) { s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2; return new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s); }
		s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
		return new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s);
	}

	static Quaternion Normalize(Quaternion q) {
		float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	// Euler angles in degrees, each in 0..360, for the z-x-y order of Euler
	public Vector3 eulerAngles {
		get {
			float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
			float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m20 = 2 * (x * z - w * y), m00 = 1 - 2 * (y * y + z * z);
			double ex = Math.Asin(Math.Clamp(-m12, -1f, 1f)), ey, ez;
			if (Math.Abs(m12) < 0.999999f) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
			else { ey = Math.Atan2(-m20, m00); ez = 0; }
			return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
		}
		set { this = Euler(value); }
	}
	static float Wrap(double rad) { float d = (float)(rad * 180 / Math.PI) % 360; return d < 0 ? d + 360 : d + 0f; } // + 0f turns -0 into 0

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		// v + 2w(q×v) + 2q×(q×v)
		Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
		return v + t * q.w + Vector3.Cross(u, t);
	}
}

[Serializable]
public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1) {}
	public static Color white => new Color(1, 1, 1, 1);
	public static Color black => new Color(0, 0, 0, 1);
	public float this[int i] {
		get { switch (i) { case 0: return r; case 1: return g; case 2: return b; case 3: return a; default: throw new IndexOutOfRangeException("Invalid Color index(" + i + ")!"); } }
		set { switch (i) { case 0: r = value; break; case 1: g = value; break; case 2: b = value; break; case 3: a = value; break; default: throw new IndexOutOfRangeException("Invalid Color index(" + i + ")!"); } }
	}
	public static Color operator +(Color p, Color q) => new Color(p.r + q.r, p.g + q.g, p.b + q.b, p.a + q.a);
	public static Color operator -(Color p, Color q) => new Color(p.r - q.r, p.g - q.g, p.b - q.b, p.a - q.a);
	public static Color operator *(Color p, Color q) => new Color(p.r * q.r, p.g * q.g, p.b * q.b, p.a * q.a);
	public static Color operator *(Color p, float d) => new Color(p.r * d, p.g * d, p.b * d, p.a * d);
	public static Color operator /(Color p, float d) => new Color(p.r / d, p.g / d, p.b / d, p.a / d);
	// Unity compares colours as 4-vectors, within a small tolerance
	public static bool operator ==(Color p, Color q) { Color d = p - q; return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 1e-10f; }
	public static bool operator !=(Color p, Color q) => !(p == q);
	public override bool Equals(object o) => o is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
	public override int GetHashCode() => HashCode.Combine(r, g, b, a);
}

[Serializable]
public struct Rect {
	float m_XMin, m_YMin, m_Width, m_Height;
	public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }
	public float x { get => m_XMin; set => m_XMin = value; }
	public float y { get => m_YMin; set => m_YMin = value; }
	public float width { get => m_Width; set => m_Width = value; }
	public float height { get => m_Height; set => m_Height = value; }
	// setting a min edge keeps the opposite edge where it was
	public float xMin { get => m_XMin; set { float old = xMax; m_XMin = value; m_Width = old - m_XMin; } }
	public float yMin { get => m_YMin; set { float old = yMax; m_YMin = value; m_Height = old - m_YMin; } }
	public float xMax { get => m_Width + m_XMin; set => m_Width = value - m_XMin; }
	public float yMax { get => m_Height + m_YMin; set => m_Height = value - m_YMin; }
	public Vector2 center => new Vector2(x + m_Width / 2, y + m_Height / 2);
	public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
}
}
