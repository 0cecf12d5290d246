// Stand-in for UnityEngine's Terrain, TerrainData and the terrain prototype types; the engine is not rebuilt.
// Defaults of a new TerrainData here: heightmap 33 x 33 over size (32, 32, 32), alphamap 16, detail 16, basemap 16.
using System;
namespace UnityEngine {

public class Terrain : Behaviour {
	public TerrainData terrainData;

	// As in Unity: the height at a world x/z, relative to the terrain's own y (its position.y is not added).
	public float SampleHeight(Vector3 worldPosition) {
		Vector3 p = transform.position, s = terrainData.size;
		return terrainData.GetInterpolatedHeight((worldPosition.x - p.x) / s.x, (worldPosition.z - p.z) / s.z);
	}

	// Run-time links for matching edges; like Unity, not saved with the terrain.
	[NonSerialized] public Terrain leftNeighbor, topNeighbor, rightNeighbor, bottomNeighbor;
	public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom) { leftNeighbor = left; topNeighbor = top; rightNeighbor = right; bottomNeighbor = bottom; }
}

public class TerrainData : Object {
	public Vector3 size = new Vector3(32, 32, 32);
	public int baseMapResolution = 16;
	public TreePrototype[] treePrototypes = new TreePrototype[0];
	public TreeInstance[] treeInstances = new TreeInstance[0];

	// Heights are normalised 0..1 (times size.y in world units), indexed [y, x].
	float[,] heights = new float[33, 33];
	public int heightmapResolution { get { return heights.GetLength(0); } set { heights = new float[value, value]; } }

	public float GetHeight(int x, int y) {
		int r = heightmapResolution - 1;
		return heights[Math.Clamp(y, 0, r), Math.Clamp(x, 0, r)] * size.y;
	}
	public float[,] GetHeights(int xBase, int yBase, int width, int height) {
		float[,] a = new float[height, width];
		for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) a[y, x] = heights[yBase + y, xBase + x];
		return a;
	}
	public void SetHeights(int xBase, int yBase, float[,] a) {
		for (int y = 0; y < a.GetLength(0); y++)
			for (int x = 0; x < a.GetLength(1); x++) heights[yBase + y, xBase + x] = Math.Clamp(a[y, x], 0f, 1f);
	}

	// Bilinear over the heightmap; x and y run 0..1 across the terrain and are clamped to it. World units.
	public float GetInterpolatedHeight(float x, float y) {
		int r = heightmapResolution - 1;
		float fx = Math.Clamp(x, 0f, 1f) * r, fy = Math.Clamp(y, 0f, 1f) * r;
		int x0 = Math.Min((int)fx, r - 1), y0 = Math.Min((int)fy, r - 1);
		float tx = fx - x0, ty = fy - y0;
		float h0 = heights[y0, x0] + (heights[y0, x0 + 1] - heights[y0, x0]) * tx;
		float h1 = heights[y0 + 1, x0] + (heights[y0 + 1, x0 + 1] - heights[y0 + 1, x0]) * tx;
		return (h0 + (h1 - h0) * ty) * size.y;
	}

	// Normal of the surface from its height slope across one heightmap cell (one-sided at the edges).
	public Vector3 GetInterpolatedNormal(float x, float y) {
		float d = 1f / (heightmapResolution - 1);
		float xa = Math.Max(x - d, 0f), xb = Math.Min(x + d, 1f), ya = Math.Max(y - d, 0f), yb = Math.Min(y + d, 1f);
		float dx = (GetInterpolatedHeight(xb, y) - GetInterpolatedHeight(xa, y)) / ((xb - xa) * size.x);
		float dz = (GetInterpolatedHeight(x, yb) - GetInterpolatedHeight(x, ya)) / ((yb - ya) * size.z);
		return new Vector3(-dx, 1, -dz).normalized;
	}

	// Splat weights: layer i is channel i % 4 of alphamapTextures[i / 4]; the textures are the only store.
	int alpha_res = 16;
	SplatPrototype[] splats = new SplatPrototype[0];
	public Texture2D[] alphamapTextures = new Texture2D[0];
	public int alphamapResolution { get { return alpha_res; } set { alpha_res = value; make_alphamaps(); } }
	public SplatPrototype[] splatPrototypes { get { return splats; } set { splats = value; make_alphamaps(); } }
	public int alphamapLayers { get { return splats.Length; } }

	// Textures that still fit keep their weights; a new first texture starts with layer 0 at full weight, as in Unity.
	void make_alphamaps() {
		Texture2D[] old = alphamapTextures;
		alphamapTextures = new Texture2D[(splats.Length + 3) / 4];
		for (int t = 0; t < alphamapTextures.Length; t++) {
			if (t < old.Length && old[t].width == alpha_res) { alphamapTextures[t] = old[t]; continue; }
			Texture2D tex = new Texture2D(alpha_res, alpha_res);
			tex.wrapMode = TextureWrapMode.Clamp;
			if (t == 0) {
				Color[] c = new Color[alpha_res * alpha_res];
				for (int i = 0; i < c.Length; i++) c[i] = new Color(1, 0, 0, 0);
				tex.SetPixels(c);
			}
			alphamapTextures[t] = tex;
		}
	}

	// Returns [y, x, layer] for the block.
	public float[,,] GetAlphamaps(int x, int y, int width, int height) {
		float[,,] map = new float[height, width, splats.Length];
		for (int j = 0; j < height; j++)
			for (int i = 0; i < width; i++)
				for (int l = 0; l < splats.Length; l++) map[j, i, l] = alphamapTextures[l / 4].GetPixel(x + i, y + j)[l % 4];
		return map;
	}
	public void SetAlphamaps(int x, int y, float[,,] map) {
		for (int j = 0; j < map.GetLength(0); j++)
			for (int i = 0; i < map.GetLength(1); i++)
				for (int t = 0; t * 4 < map.GetLength(2); t++) {
					Color c = alphamapTextures[t].GetPixel(x + i, y + j);
					for (int l = t * 4; l < map.GetLength(2) && l < t * 4 + 4; l++) c[l % 4] = map[j, i, l];
					alphamapTextures[t].SetPixel(x + i, y + j, c);
				}
	}

	// Detail (grass) densities: one int[y, x] layer of detailResolution squared per detail prototype.
	int detail_res = 16;
	DetailPrototype[] details = new DetailPrototype[0];
	int[][,] detail_layers = new int[0][,];
	public int detailResolution { get { return detail_res; } }
	public DetailPrototype[] detailPrototypes { get { return details; } set { details = value; make_detail_layers(); } }

	// Unity keeps the densities of existing layers when prototypes change and clears them on a new resolution.
	public void SetDetailResolution(int detailResolution, int resolutionPerPatch) { detail_res = detailResolution; detail_layers = new int[0][,]; make_detail_layers(); }
	void make_detail_layers() {
		int[][,] old = detail_layers;
		detail_layers = new int[details.Length][,];
		for (int i = 0; i < details.Length; i++) detail_layers[i] = i < old.Length ? old[i] : new int[detail_res, detail_res];
	}
	public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer) {
		int[,] a = new int[height, width];
		for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) a[y, x] = detail_layers[layer][yBase + y, xBase + x];
		return a;
	}
	public void SetDetailLayer(int xBase, int yBase, int layer, int[,] a) {
		for (int y = 0; y < a.GetLength(0); y++)
			for (int x = 0; x < a.GetLength(1); x++) detail_layers[layer][yBase + y, xBase + x] = a[y, x];
	}
}

// position is normalised 0..1 over the terrain's size.
[Serializable]
public struct TreeInstance {
	public Vector3 position;
	public float widthScale, heightScale;
	public Color color, lightmapColor;
	public int prototypeIndex;
}

[Serializable]
public class TreePrototype {
	public GameObject prefab;
	public float bendFactor;
}

public enum DetailRenderMode { GrassBillboard, Grass }

// Defaults are Unity's.
[Serializable]
public class DetailPrototype {
	public GameObject prototype;
	public Texture2D prototypeTexture;
	public float minWidth = 1, maxWidth = 2, minHeight = 1, maxHeight = 2, noiseSpread = 0.1f, bendFactor = 0.1f;
	public Color healthyColor = new Color(0.2627451f, 0.9764706f, 0.1647059f, 1), dryColor = new Color(0.8039216f, 0.7372549f, 0.1019608f, 1);
	public DetailRenderMode renderMode = DetailRenderMode.Grass;
	public bool usePrototypeMesh;
}

[Serializable]
public class SplatPrototype {
	public Texture2D texture, normalMap;
	public Vector2 tileSize = new Vector2(15, 15), tileOffset;
}
}
