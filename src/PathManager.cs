using UnityEngine;

/// <summary>
/// One path of the level: its waypoints in walking order.
/// </summary>
public class PathManager : MonoBehaviour {

	public Transform[] waypoints = new Transform[0];

	/// <summary>
	/// Drops each waypoint onto the terrain below it. Without a terrain the waypoints stay where
	/// they are.
	/// </summary>
	public void SetToGround() {
		Terrain terrain = Terrain.activeTerrain;
		if (terrain == null) {
			return;
		}
		foreach (Transform wp in waypoints) {
			Vector3 pos = wp.position;
			pos.y = terrain.transform.position.y + terrain.SampleHeight(pos);
			wp.position = pos;
		}
	}
}
