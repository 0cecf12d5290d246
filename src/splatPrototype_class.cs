using System;
using UnityEngine;

[Serializable]
public class splatPrototype_class
{
	public Texture2D texture;
	public Texture2D normalMap;
	public Vector2 tileSize_old;
	public Vector2 tileOffset;
	// The normal and height textures of the splat when the terrain uses RTP.
	public Texture2D normal_texture;
	public Texture2D height_texture;
}
