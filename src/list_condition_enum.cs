/*
 * Two list choices, Terrain and Random, used by image and raw settings.
 */
using System;

[Serializable]
public enum list_condition_enum
{
	Terrain,
	Random
}
