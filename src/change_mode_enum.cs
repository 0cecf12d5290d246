/*
 * Two named modes, filter and layer, with no behaviour here.
 */
using System;
using UnityEngine;

[Serializable]
public enum change_mode_enum
{
	filter,
	layer
}
