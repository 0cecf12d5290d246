/*
 * A serializable pair of integer coordinates, x and y.
 */
using System;

[Serializable]
public class tile_class
{
	public int x;
	public int y;
}
