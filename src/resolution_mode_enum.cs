/*
 * Names what sets a resolution: automatic, a map, units or custom.
 */
using System;
using UnityEngine;


[Serializable]
public enum resolution_mode_enum
{
	Automatic,
	Heightmap,
	Splatmap,
	Tree,
	Detailmap,
	Object,
	Units,
	Custom
}
