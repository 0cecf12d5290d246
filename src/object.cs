using System;
using UnityEngine;

/// <summary>
/// Saved by value, so append new members rather than insert.
/// </summary>
[Serializable]
public enum object_mode_enum
{
	SinglePlacement,
	LinePlacement
}



[Serializable]
public enum rotation_mode_enum
{
	Local,
	World
}
