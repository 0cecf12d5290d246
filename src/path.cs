using System;
using UnityEngine;


/// <summary>
/// Serialized by integer value, so append new members only.
/// </summary>
[Serializable]
public enum export_mode_enum
{
	Image,
	Raw
}



[Serializable]
public enum image_mode_enum
{
	Terrain,
	MultiTerrain,
	Area
}
