// Stand-in for Unity's Terrain, TerrainData and SplatPrototype: real heights (0..1 of size.y, indexed [z, x]) and alphamaps.
using System;
using System.Linq;

namespace UnityEngine {
	public class Terrain : Behaviour {
		public TerrainData terrainData { get; set; }

		// The most recently created terrain that is active and enabled.
		public static Terrain activeTerrain { get { return FindObjectsOfType<Terrain>().LastOrDefault(); } }

		public static GameObject CreateTerrainGameObject(TerrainData assignTerrain) {
			GameObject go = new GameObject("Terrain");
			go.AddComponent<Terrain>().terrainData = assignTerrain;
			go.AddComponent<TerrainCollider>().terrainData = assignTerrain;
			return go;
		}

		// The height of the terrain surface below a world position, relative to the terrain's own height.
		public float SampleHeight(Vector3 worldPosition) {
			Vector3 p = worldPosition - transform.position, size = terrainData.size;
			return terrainData.GetInterpolatedHeight(p.x / size.x, p.z / size.z);
		}
	}

	public class SplatPrototype {
		public Texture2D texture { get; set; }
		public Vector2 tileSize { get; set; } = new Vector2(15f, 15f);
		public Vector2 tileOffset { get; set; }
	}

	public class TerrainData : Object {
		float[,] m_heights = new float[33, 33];
		float[,,] m_alphamaps = new float[16, 16, 0];
		SplatPrototype[] m_splats = new SplatPrototype[0];
		Vector3 m_scale = new Vector3(1f, 600f, 1f);

		// As in Unity, the size is the heightmap's cell scale times (resolution - 1), so changing the resolution rescales it.
		public Vector3 size {
			get { int n = heightmapResolution - 1; return new Vector3(m_scale.x * n, m_scale.y, m_scale.z * n); }
			set { int n = heightmapResolution - 1; m_scale = new Vector3(value.x / n, value.y, value.z / n); }
		}
		public int heightmapResolution {
			get { return m_heights.GetLength(0); }
			set { m_heights = new float[value, value]; }
		}
		public int alphamapResolution {
			get { return m_alphamaps.GetLength(0); }
			set { m_alphamaps = NewAlphamaps(value, alphamapLayers); }
		}
		public int alphamapLayers { get { return m_alphamaps.GetLength(2); } }

		// New layers start empty; the first layer of an unpainted terrain covers it fully.
		public SplatPrototype[] splatPrototypes {
			get { return (SplatPrototype[])m_splats.Clone(); }
			set {
				m_splats = (SplatPrototype[])value.Clone();
				int res = alphamapResolution, keep = Math.Min(alphamapLayers, m_splats.Length);
				float[,,] maps = keep > 0 ? new float[res, res, m_splats.Length] : NewAlphamaps(res, m_splats.Length);
				for (int y = 0; y < res; y++)
					for (int x = 0; x < res; x++)
						for (int l = 0; l < keep; l++) maps[y, x, l] = m_alphamaps[y, x, l];
				m_alphamaps = maps;
			}
		}

		static float[,,] NewAlphamaps(int res, int layers) {
			float[,,] maps = new float[res, res, layers];
			if (layers > 0)
				for (int y = 0; y < res; y++)
					for (int x = 0; x < res; x++) maps[y, x, 0] = 1f;
			return maps;
		}

		// No detail layers (grass and the like) are kept, so their resolution changes nothing.
		public void SetDetailResolution(int detailResolution, int resolutionPerPatch) { }

		public float[,] GetHeights(int xBase, int yBase, int width, int height) {
			float[,] result = new float[height, width];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) result[y, x] = m_heights[yBase + y, xBase + x];
			return result;
		}
		public void SetHeights(int xBase, int yBase, float[,] heights) {
			for (int y = 0; y < heights.GetLength(0); y++)
				for (int x = 0; x < heights.GetLength(1); x++) m_heights[yBase + y, xBase + x] = Math.Clamp(heights[y, x], 0f, 1f);
		}

		public float[,,] GetAlphamaps(int x, int y, int width, int height) {
			float[,,] result = new float[height, width, alphamapLayers];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					for (int l = 0; l < alphamapLayers; l++) result[j, i, l] = m_alphamaps[y + j, x + i, l];
			return result;
		}
		public void SetAlphamaps(int x, int y, float[,,] map) {
			for (int j = 0; j < map.GetLength(0); j++)
				for (int i = 0; i < map.GetLength(1); i++)
					for (int l = 0; l < map.GetLength(2); l++) m_alphamaps[y + j, x + i, l] = map[j, i, l];
		}

		// The bilinear height in world units at normalized coordinates (0..1 along x and z).
		public float GetInterpolatedHeight(float x, float y) {
			int n = heightmapResolution - 1;
			float fx = Math.Clamp(x, 0f, 1f) * n, fy = Math.Clamp(y, 0f, 1f) * n;
			int x0 = Math.Min((int)fx, n - 1), y0 = Math.Min((int)fy, n - 1);
			float tx = fx - x0, ty = fy - y0;
			float h0 = m_heights[y0, x0] + (m_heights[y0, x0 + 1] - m_heights[y0, x0]) * tx;
			float h1 = m_heights[y0 + 1, x0] + (m_heights[y0 + 1, x0 + 1] - m_heights[y0 + 1, x0]) * tx;
			return (h0 + (h1 - h0) * ty) * m_scale.y;
		}
	}
}
