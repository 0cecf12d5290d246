/*
 * A serializable pair: a Texture2D map and a load flag.
 */
using System;
using UnityEngine;

[Serializable]
public class treemap_class
{
	public Texture2D map;
	public bool load;
}
