using UnityEngine;

/// <summary>
/// The parent of the level's path managers.
/// </summary>
public class WaypointManager : MonoBehaviour {
}
