using System;
using UnityEngine;

/// <summary>
/// Noise settings of the heightmap tool. frequency divides the sample position, so it must not
/// be zero; octaves counts the base octave.
/// </summary>
[Serializable]
public class perlin_class
{
	public float frequency = 256;
	public int octaves = 1;
	public Vector2 offset;
	public animation_curve_class precurve = new animation_curve_class();
}
