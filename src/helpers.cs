using System;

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
