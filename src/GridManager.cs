using UnityEngine;

/// <summary>
/// The parent of the level's grid tiles "Grid1", "Grid2", ...
/// </summary>
public class GridManager : MonoBehaviour {

	/// <summary>
	/// Shows or hides the renderers of all tiles.
	/// </summary>
	public void ToggleVisibility(bool visible) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) {
			r.enabled = visible;
		}
	}
}
