/*
 * Names six kinds of layer output, from heightmap to object.
 */
using System;
using UnityEngine;

[Serializable]
public enum layer_output_enum
{
	heightmap,
	color,
	splat,
	tree,
	grass,
	@object
}
