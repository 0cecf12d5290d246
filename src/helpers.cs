using System;
using UnityEngine;

/// <summary>
/// Serialized by value, so inserting or reordering members changes which condition saved settings
/// select.
/// </summary>
[Serializable]
public enum condition_type_enum
{
	Height,
	Steepness,
	Direction,
	Image,
	Random,
	RandomRange,
	Always,
	Current,
	MaxCount,
	RawHeightmap,
	Splatmap,
	RayCast
}



[Serializable]
public enum curve_type_enum
{
	Normal,
	Random,
	Perlin
}


[Serializable]
public enum condition_output_enum
{
	add,
	subtract,
	change,
	multiply,
	devide,
	difference,
	average,
	max,
	min
}



[Serializable]
public enum condition_select_output
{
	normal,
	stretch
}



/// <summary>
/// One curve of a filter's or subfilter's curve list. Normal curves reshape the value, Random
/// curves add noise of their height, Perlin curves add Perlin noise scaled by their height.
/// </summary>
[Serializable]
public class animation_curve_class
{
	public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve default_curve = AnimationCurve.Linear(0, 0, 1, 1);
	public string curve_text = "Curve";
	public curve_type_enum type;
	public bool active = true;
	// Random and Perlin: abs adds only upward instead of around zero.
	public bool abs;
	// Perlin settings, as perlin_noise takes them; frequency divides, so it is never 0.
	public Vector2 offset;
	public float frequency = 100;
	public float detail = 1;
	public float detail_strength = 2;
	public float strength = 1;

	/// <summary>
	/// The curve as it is now becomes the default. keys returns a copy, so later edits of curve
	/// leave the default alone.
	/// </summary>
	public virtual void set_as_default()
	{
		default_curve = new AnimationCurve(curve.keys);
	}
}
