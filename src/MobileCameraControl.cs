using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Moves the main camera over the level: swipes pan it and pinches zoom it, through GameInput,
/// while GameInput.CameraControlEnabled is set. It stays inside the area the level's CameraBound
/// objects cover, and GoToObject glides it to a target.
/// </summary>
public class MobileCameraControl : MonoBehaviour {

	public float panSpeed = 1.0f;
	public float zoomSpeed = 30.0f;
	public float minHeight = 10.0f;
	public float maxHeight = 60.0f;

	private List<GameObject> cameraBounds = new List<GameObject>();

	void Start () {
		GameInput.CameraControlEnabled = true;
	}

	public void ClearCameraBounds () {
		cameraBounds.Clear();
	}

	public void AddCameraBound (GameObject bound) {
		cameraBounds.Add(bound);
	}

	void Update () {
		// The swipe and zoom totals are drained every frame, so input given while control is off
		// does not jump the camera later.
		float x = GameInput.GetSwipeAxisX();
		float y = GameInput.GetSwipeAxisY();
		float zoom = GameInput.GetZoom();
		if (!GameInput.CameraControlEnabled) {
			return;
		}
		Vector3 pos = transform.position;
		pos.x -= x * panSpeed;
		pos.z -= y * panSpeed;
		pos.y = Mathf.Clamp(pos.y - zoom * zoomSpeed, minHeight, maxHeight);
		transform.position = ClampToBounds(pos);
	}

	/// <summary>
	/// Keeps x and z inside the box around all camera bounds, each bound covering its position
	/// plus and minus half its scale. Without bounds the camera is free.
	/// </summary>
	Vector3 ClampToBounds (Vector3 pos) {
		bool any = false;
		float minX = 0, maxX = 0, minZ = 0, maxZ = 0;
		foreach (GameObject bound in cameraBounds) {
			if (!bound) {
				continue;
			}
			Vector3 c = bound.transform.position;
			Vector3 half = bound.transform.lossyScale * 0.5f;
			if (!any) {
				minX = c.x - half.x; maxX = c.x + half.x; minZ = c.z - half.z; maxZ = c.z + half.z;
				any = true;
			} else {
				minX = Mathf.Min(minX, c.x - half.x); maxX = Mathf.Max(maxX, c.x + half.x);
				minZ = Mathf.Min(minZ, c.z - half.z); maxZ = Mathf.Max(maxZ, c.z + half.z);
			}
		}
		if (any) {
			pos.x = Mathf.Clamp(pos.x, minX, maxX);
			pos.z = Mathf.Clamp(pos.z, minZ, maxZ);
		}
		return pos;
	}

	/// <summary>
	/// Glides the camera over the target in time seconds, keeping its height; swipes wait until
	/// it arrives.
	/// </summary>
	public void GoToObject (GameObject target, float time) {
		StopAllCoroutines();
		StartCoroutine(GoTo(target.transform.position, time));
	}

	IEnumerator GoTo (Vector3 target, float time) {
		GameInput.CameraControlEnabled = false;
		Vector3 from = transform.position;
		Vector3 to = ClampToBounds(new Vector3(target.x, from.y, target.z));
		for (float t = 0.0f; t < time; t += Time.deltaTime) {
			transform.position = Vector3.Lerp(from, to, t / time);
			yield return null;
		}
		transform.position = to;
		GameInput.CameraControlEnabled = true;
	}
}
