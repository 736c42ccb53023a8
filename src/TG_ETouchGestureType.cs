/// <summary>
/// The PRESS values run from 2 to 5.
/// </summary>
public enum TG_ETouchGestureType {
	TAP,
    ZOOM,
	PRESS_1_FINGER,
	PRESS_2_FINGER,
	PRESS_3_FINGER,
	PRESS_4_FINGER
}
