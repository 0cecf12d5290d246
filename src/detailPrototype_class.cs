/*
 * Holds a terrain detail prototype's settings as plain serializable fields, which terrain_class
 * keeps in its detailPrototypes list.
 */
using System;
using UnityEngine;

[Serializable]
public class detailPrototype_class
{
	public bool usePrototypeMesh;
	public GameObject prototype;
	public Texture2D prototypeTexture;
	public float minWidth;
	public float maxWidth;
	public float minHeight;
	public float maxHeight;
	public float noiseSpread;
	public Color healthyColor;
	public Color dryColor;
	public DetailRenderMode renderMode;
	public float bendFactor;
}
