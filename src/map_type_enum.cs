/*
 * Three map styles: aerial, aerial with labels, and road.
 */
using System;

[Serializable]
public enum map_type_enum
{
	Aerial,
	AerialWithLabels,
	Road
}
