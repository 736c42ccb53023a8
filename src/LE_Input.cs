using UnityEngine;

/// <summary>
/// Turns mouse and touch input into the calls of an LE_IInputHandler: the cursor (the mouse or a
/// single touch, in screen coordinates with the origin at the bottom left), the cursor action (the
/// left button or a single touch held), camera rotation (right button drag) and camera movement
/// (middle button or two finger drag).
/// </summary>
public class LE_Input
{
	private LE_IInputHandler m_handler;

	private bool m_isRotateDrag = false;
	private bool m_isMoveDrag = false;
	private bool m_isTouchDrag = false;
	private Vector3 m_lastMousePosition;
	private Vector3 m_lastTouchCenter;

	public LE_Input(LE_IInputHandler p_handler)
	{
		m_handler = p_handler;
	}

	/// <summary>
	/// Call once per frame.
	/// </summary>
	public void Update()
	{
		if (m_handler == null)
		{
			return;
		}

		if (Input.touchCount == 1)
		{
			Vector2 touchPos = Input.GetTouch(0).position;
			m_handler.SetCursorPosition(new Vector3(touchPos.x, touchPos.y, 0));
			m_handler.SetIsCursorAction(true);
		}
		else
		{
			m_handler.SetCursorPosition(Input.mousePosition);
			m_handler.SetIsCursorAction(Input.touchCount == 0 && Input.GetMouseButton(0));
		}

		// camera rotation and movement by mouse
		Vector3 mousePos = Input.mousePosition;
		if (Input.touchCount == 0 && Input.GetMouseButton(1))
		{
			if (m_isRotateDrag)
			{
				m_handler.RotateCamera(m_lastMousePosition, mousePos);
			}
			m_isRotateDrag = true;
		}
		else
		{
			m_isRotateDrag = false;
		}
		if (Input.touchCount == 0 && Input.GetMouseButton(2))
		{
			if (m_isMoveDrag)
			{
				m_handler.MoveCamera(m_lastMousePosition, mousePos);
			}
			m_isMoveDrag = true;
		}
		else
		{
			m_isMoveDrag = false;
		}
		m_lastMousePosition = mousePos;

		// camera movement by two fingers
		if (Input.touchCount == 2)
		{
			Vector2 center = (Input.GetTouch(0).position + Input.GetTouch(1).position) * 0.5f;
			Vector3 touchCenter = new Vector3(center.x, center.y, 0);
			if (m_isTouchDrag)
			{
				m_handler.MoveCamera(m_lastTouchCenter, touchCenter);
			}
			m_isTouchDrag = true;
			m_lastTouchCenter = touchCenter;
		}
		else
		{
			m_isTouchDrag = false;
		}
	}

	/// <summary>
	/// Stops all further calls to the handler.
	/// </summary>
	public void Destroy()
	{
		m_handler = null;
	}
}
