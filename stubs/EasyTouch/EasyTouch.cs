// Stand-in for EasyTouch's EasyTouch: the swipe and pinch events, fired by the host's swipe and pinch commands.
using UnityEngine;

public class EasyTouch : MonoBehaviour {
	public delegate void GestureHandler(Gesture gesture);

	public static event GestureHandler On_SwipeStart;
	public static event GestureHandler On_Swipe;
	public static event GestureHandler On_SwipeEnd;
	public static event GestureHandler On_PinchIn;
	public static event GestureHandler On_PinchOut;

	public static EasyTouch instance;

	void Awake() { instance = this; }

	void OnDestroy() { if (instance == this) instance = null; }

	// The host's gestures always move, so the tolerance for a stationary finger changes nothing.
	public static void SetStationnaryTolerance(float tolerance) { }

	// Host: a one-finger swipe by (dx, dy) pixels that starts on no object: start, one move, end.
	public static void Swipe(Vector2 delta) {
		Gesture gesture = new Gesture { touchCount = 1, deltaPosition = delta };
		On_SwipeStart?.Invoke(gesture);
		On_Swipe?.Invoke(gesture);
		On_SwipeEnd?.Invoke(gesture);
	}

	// Host: a pinch; a positive amount spreads the fingers (pinch out), a negative one closes them (pinch in).
	public static void Pinch(float amount) {
		Gesture gesture = new Gesture { touchCount = 2, deltaPinch = Mathf.Abs(amount) };
		if (amount > 0f) On_PinchOut?.Invoke(gesture);
		else if (amount < 0f) On_PinchIn?.Invoke(gesture);
	}
}
