using System;
using UnityEngine;

/// <summary>
/// Unity saves enum fields by integer value. Add new members at the end, or saved choices shift.
/// </summary>
[Serializable]
public enum filter_devices_enum
{
	Standard,
	Math
}



[Serializable]
public enum device2_type_enum
{
	Sin,
	Cos
}



/// <summary>
/// Same rule: the member order is part of saved data.
/// </summary>
[Serializable]
public enum subfilter_mode_enum
{
	strength,
	smooth,
	lerp
}



[Serializable]
public enum subfilter_output_enum
{
	max,
	min,
	average,
	add,
	subtract
}



[Serializable]
public enum distance_level_enum
{
	This,
	Layer,
	LayerLevel,
	Global
}



[Serializable]
public enum distance_mode_enum
{
	Radius,
	Square
}



[Serializable]
public enum smooth_method_enum
{
	lerp,
	smoothstep,
	clamp
}
