/*
 * Places each child once, in Awake, evenly on a circle in the XY plane around this object, with a
 * radius of minOffset per child.
 */
using UnityEngine;

public class CircularLayout : MonoBehaviour {

	public float minOffset;
	
	float radius;
	Vector3 position;


	// Use this for initialization
	void Awake () {

		position = transform.position;
		int count = transform.GetChildCount ();

		radius = count * minOffset;

		for (int i = 0; i < count; i++) {
			// With four children the angles are 0, 90, 180 and 270 degrees, and sine on x with
			// cosine on y puts them at top, right, bottom and left.
			float angle = (float)i / count * 360.0f;
			transform.GetChild (i).position = GetCirclePos (angle);
		}
	}

	Vector3 GetCirclePos(float angle) {

		Vector3 pos;

		pos.x = position.x + radius * Mathf.Sin (angle * Mathf.Deg2Rad);
		pos.y = position.y + radius * Mathf.Cos (angle * Mathf.Deg2Rad);
		pos.z = position.z;

		return pos;

	}

}
