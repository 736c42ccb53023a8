using UnityEngine;

/// <summary>
/// Base of the editor's handlers for the 3d scene. The editor passes the cursor on to the handler
/// of the active edit mode, and lets it act only while IsInteractable (the cursor is not on the
/// GUI).
/// </summary>
public abstract class LE_GUI3dBase : MonoBehaviour, LE_IInputHandler
{
	protected Vector3 m_cursorScreenCoords = Vector3.zero;
	protected bool m_isCursorAction = false;

	public abstract LE_EEditMode ActiveEditMode { get; }

	public bool IsInteractable { get; set; }

	/// <summary>
	/// Screen coordinates with the origin at the bottom left.
	/// </summary>
	public void SetCursorPosition(Vector3 p_cursorScreenCoords)
	{
		m_cursorScreenCoords = p_cursorScreenCoords;
	}

	public void SetIsCursorAction(bool p_isCursorAction)
	{
		m_isCursorAction = p_isCursorAction;
	}

	/// <summary>
	/// The editor moves the camera itself, so the handlers ignore it.
	/// </summary>
	public void MoveCamera(Vector3 p_fromScreenCoords, Vector3 p_toScreenCoords)
	{
	}

	public void RotateCamera(Vector3 p_fromScreenCoords, Vector3 p_toScreenCoords)
	{
	}
}
