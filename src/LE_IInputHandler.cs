/*
 * Takes cursor screen position, cursor-action state, and screen-space drags for moving and
 * rotating the camera.
 */
using UnityEngine;

public interface LE_IInputHandler {
	void SetCursorPosition(Vector3 p_cursorScreenCoords);
	void SetIsCursorAction(bool p_isCursorAction);
	void MoveCamera(Vector3 p_fromScreenCoords, Vector3 p_toScreenCoords);
	void RotateCamera(Vector3 p_fromScreenCoords, Vector3 p_toScreenCoords);
}
