using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour
{
	/// <summary>
	/// The heading of the terrain list: "Terrain:" for one entry, with the count for several,
	/// e.g. "Terrains: 4".
	/// </summary>
	public virtual void set_terrain_text()
	{
		if (terrains.Count > 1) terrain_text = "Terrains: " + terrains.Count;
		else terrain_text = "Terrain:";
	}
}
