using UnityEngine;

/// <summary>
/// Walks an enemy along its path at its speed, facing where it goes. At the last waypoint the
/// enemy has reached the end.
/// </summary>
public class TweenMove : MonoBehaviour {

	public PathManager pathContainer;
	/// <summary>
	/// When false the walk starts from the current position, towards the nearest waypoint, instead
	/// of at the first waypoint.
	/// </summary>
	public bool teleportToFirstWp = true;
	public float speed = 5.0f;

	private float startSpeed;
	private int currentWp = -1;
	private ProgressMapObject progressMap;

	void Awake () {
		startSpeed = speed;
		progressMap = GetComponentInChildren<ProgressMapObject>();
	}

	/// <summary>
	/// The spawner sets the path and options right after the spawn; the walk starts at the next
	/// Update.
	/// </summary>
	void OnSpawn () {
		speed = startSpeed;
		teleportToFirstWp = true;
		currentWp = -1;
		enabled = true;
	}

	void Update () {
		if (pathContainer == null || pathContainer.waypoints.Length == 0) {
			return;
		}
		Transform[] waypoints = pathContainer.waypoints;
		if (currentWp < 0) {
			StartWalk(waypoints);
		}
		if (currentWp < waypoints.Length) {
			Vector3 target = waypoints[currentWp].position;
			Vector3 step = target - transform.position;
			if (step.sqrMagnitude > 0.0f) {
				transform.rotation = Quaternion.LookRotation(step);
			}
			transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
			if (transform.position == target) {
				currentWp++;
			}
		}
		if (progressMap) {
			progressMap.CalculateProgress(GetProgress(waypoints));
		}
		if (currentWp >= waypoints.Length) {
			currentWp = -1;
			GameHandler.instance.EnemyReachedEnd(gameObject);
		}
	}

	void StartWalk (Transform[] waypoints) {
		if (teleportToFirstWp) {
			transform.position = waypoints[0].position;
			currentWp = 1;
			return;
		}
		currentWp = 0;
		for (int i = 1; i < waypoints.Length; i++) {
			if (Vector3.Distance(transform.position, waypoints[i].position) < Vector3.Distance(transform.position, waypoints[currentWp].position)) {
				currentWp = i;
			}
		}
	}

	/// <summary>
	/// The walked share of the path's length, 0 at the start and 1 at the end.
	/// </summary>
	float GetProgress (Transform[] waypoints) {
		float total = 0.0f;
		float left = 0.0f;
		for (int i = 1; i < waypoints.Length; i++) {
			float segment = Vector3.Distance(waypoints[i - 1].position, waypoints[i].position);
			total += segment;
			if (i > currentWp) {
				left += segment;
			}
		}
		if (currentWp < waypoints.Length) {
			left += Vector3.Distance(transform.position, waypoints[currentWp].position);
		}
		return total > 0.0f ? Mathf.Clamp01(1.0f - left / total) : 1.0f;
	}
}
