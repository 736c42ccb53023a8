using UnityEngine;

/// <summary>
/// Holds the terrain data that the terrain tools edit.
/// </summary>
public class LE_TerrainManager
{
	private TerrainData m_terrainData;

	public LE_TerrainManager(TerrainData p_terrainData)
	{
		m_terrainData = p_terrainData;
	}

	public TerrainData TerrainData
	{
		get { return m_terrainData; }
	}

	/// <summary>
	/// Creates a game object named "Terrain" with a Terrain and a TerrainCollider for the data.
	/// </summary>
	public static GameObject CreateTerrain(TerrainData p_terrainData)
	{
		return Terrain.CreateTerrainGameObject(p_terrainData);
	}
}
