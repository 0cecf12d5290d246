// Stand-in for UnityEngine's Mathf and Random (the engine is not rebuilt).
using System;
namespace UnityEngine {

public static class Mathf {
	public const float PI = (float)Math.PI;
	public const float Deg2Rad = PI / 180f;
	public const float Rad2Deg = 180f / PI;
	public static float Abs(float f) => Math.Abs(f);
	public static int Abs(int i) => Math.Abs(i);
	public static float Sqrt(float f) => (float)Math.Sqrt(f);
	public static float Pow(float f, float p) => (float)Math.Pow(f, p);
	public static float Sin(float f) => (float)Math.Sin(f);
	public static float Cos(float f) => (float)Math.Cos(f);
	public static float Acos(float f) => (float)Math.Acos(f);
	public static float Atan(float f) => (float)Math.Atan(f);
	public static float Floor(float f) => (float)Math.Floor(f);
	public static float Ceil(float f) => (float)Math.Ceiling(f);
	// Round and RoundToInt round halves to the even number, as Unity does
	public static float Round(float f) => (float)Math.Round(f);
	public static int RoundToInt(float f) => (int)Math.Round(f);
	public static int FloorToInt(float f) => (int)Math.Floor(f);
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	/// <summary>
	/// Math.Max yields NaN for any NaN argument, but Unity's Mathf.Max is a &gt; b ? a : b and
	/// gives b when a is NaN.
	/// </summary>
	public static float Max(float a, float b) => Math.Max(a, b);
	public static int Max(int a, int b) => Math.Max(a, b);
	public static float Min(float a, float b) => Math.Min(a, b);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float SmoothStep(float from, float to, float t) {
		t = Clamp01(t);
		t = -2f * t * t * t + 3f * t * t;
		return to * t + from * (1f - t);
	}

	// 2D gradient noise: eight unit gradients on the integer lattice, quintic fade; 0.5 at lattice points, about 0..1 overall
	static readonly int[] perm = MakePerm();
	static int[] MakePerm() {
		int[] p = new int[512];
		for (int i = 0; i < 256; i++) p[i] = i;
		System.Random r = new System.Random(1);
		for (int i = 255; i > 0; i--) { int j = r.Next(i + 1), t = p[i]; p[i] = p[j]; p[j] = t; }
		Array.Copy(p, 0, p, 256, 256);
		return p;
	}
	static double Grad(int h, double x, double y) {
		const double s = 0.70710678;
		switch (h & 7) {
			case 0: return x; case 1: return -x; case 2: return y; case 3: return -y;
			case 4: return (x + y) * s; case 5: return (-x + y) * s; case 6: return (x - y) * s; default: return (-x - y) * s;
		}
	}
	static double Fade(double t) => t * t * t * (t * (t * 6 - 15) + 10);
	public static float PerlinNoise(float x, float y) {
		double fx = Math.Floor(x), fy = Math.Floor(y);
		int xi = (int)((long)fx & 255), yi = (int)((long)fy & 255);
		double dx = x - fx, dy = y - fy, u = Fade(dx), v = Fade(dy);
		int a = perm[xi] + yi, b = perm[xi + 1] + yi;
		double n0 = Grad(perm[a], dx, dy) + u * (Grad(perm[b], dx - 1, dy) - Grad(perm[a], dx, dy));
		double n1 = Grad(perm[a + 1], dx, dy - 1) + u * (Grad(perm[b + 1], dx - 1, dy - 1) - Grad(perm[a + 1], dx, dy - 1));
		// the sum lies within about ±0.71 for unit gradients
		return (float)(0.5 + (n0 + v * (n1 - n0)) * 0.7071);
	}
}

public static class Random {
	static int s_seed;
	/// <summary>
	/// The stub starts from a fixed seed, so every run repeats the same sequence, while Unity seeds
	/// itself anew on each start; Unity's own generator also gives other values for the same seed.
	/// </summary>
	static System.Random rng = new System.Random(0);
	// setting the seed restarts the sequence
	public static int seed { get => s_seed; set { s_seed = value; rng = new System.Random(value); } }
	// 0..1 with both ends included
	public static float value => rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
	public static float Range(float min, float max) => min + (max - min) * value;
	// max is excluded; min when the range is empty
	public static int Range(int min, int max) => min <= max ? rng.Next(min, max) : min - rng.Next(0, min - max);
}
}
