// Stand-in for EasyTouch's Gesture: what one swipe or pinch event carries.
using UnityEngine;

public class Gesture {
	public GameObject pickObject;
	public int touchCount;
	public Vector2 deltaPosition;
	public float deltaPinch;
}
