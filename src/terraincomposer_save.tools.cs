using UnityEngine;

public partial class terraincomposer_save : MonoBehaviour
{
	/// <summary>
	/// Reloads the stored splat list from the terrain's splat prototypes, the fields that
	/// check_synchronous_terrain_splat_textures compares and copy_terrain_splat copies.
	/// </summary>
	public virtual void get_terrain_splat_textures(terrain_class preterrain1)
	{
		preterrain1.splatPrototypes.Clear();
		for (int s = 0; s < preterrain1.terrain.terrainData.splatPrototypes.Length; s++) {
			SplatPrototype splat = preterrain1.terrain.terrainData.splatPrototypes[s];
			preterrain1.splatPrototypes.Add(new splatPrototype_class());
			preterrain1.splatPrototypes[s].texture = splat.texture;
			preterrain1.splatPrototypes[s].normalMap = splat.normalMap;
			preterrain1.splatPrototypes[s].tileSize_old = splat.tileSize;
			preterrain1.splatPrototypes[s].tileOffset = splat.tileOffset;
		}
	}

	/// <summary>
	/// The "(fir)" read of a terrain: its own size and resolutions, with their list positions, so
	/// the area steps that get_terrain_settings sets right after have the resolutions they take.
	/// </summary>
	public virtual void get_terrain_parameter_settings(terrain_class preterrain1)
	{
		TerrainData data = preterrain1.terrain.terrainData;
		preterrain1.size = data.size;
		preterrain1.heightmap_resolution = data.heightmapResolution;
		preterrain1.splatmap_resolution = data.alphamapResolution;
		preterrain1.detail_resolution = data.detailResolution;
		preterrain1.basemap_resolution = data.baseMapResolution;
		get_terrain_resolution_to_list(preterrain1);
	}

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
