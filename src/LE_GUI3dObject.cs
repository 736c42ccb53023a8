using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The object edit mode's handler. A click selects the level object under the cursor, dragging the
/// selected object moves, rotates or scales it, and an object icon dropped into the scene places a
/// new object there, named with its prefab's resource path.
/// </summary>
public class LE_GUI3dObject : LE_GUI3dBase
{
	/// <summary>
	/// Degrees of rotation per pixel of horizontal drag.
	/// </summary>
	private const float ROTATE_DEGREES_PER_PIXEL = 0.5f;
	/// <summary>
	/// Relative scale change per pixel of vertical drag.
	/// </summary>
	private const float SCALE_PER_PIXEL = 0.01f;

	/// <summary>
	/// The object tab's Name and Custom boxes; selecting an object fills them with its values.
	/// </summary>
	public GUIMyInputBox nameInputBox;
	public GUIMyInputBox customDataInputBox;

	private List<LE_Object> m_levelObjects = new List<LE_Object>();
	private LE_Object m_selectedObject;
	private LE_Object m_lockedObject;
	private float m_selectTimeMin = 0f;
	private LE_EObjectEditMode m_objectEditMode = LE_EObjectEditMode.MOVE;

	private GUIMyDraggableIconWithText m_draggableIcon;
	private LE_Object m_draggablePrefab;
	private string m_draggableResourcePath;

	private bool m_wasCursorAction = false;
	private bool m_isEditDrag = false;
	private bool m_isEdited = false;
	private Vector3 m_editStartCursor;
	private Vector3 m_editStartPosition;
	private Quaternion m_editStartRotation;
	private Vector3 m_editStartScale;

	public override LE_EEditMode ActiveEditMode
	{
		get { return LE_EEditMode.OBJECT; }
	}

	/// <summary>
	/// What dragging the selected object does; NO_EDIT only selects.
	/// </summary>
	public LE_EObjectEditMode ObjectEditMode
	{
		get { return m_objectEditMode; }
		set { m_objectEditMode = value; }
	}

	public LE_Object SelectedObject
	{
		get { return m_selectedObject; }
	}

	/// <summary>
	/// Makes an object that entered the level (placed, cloned or loaded) selectable and counted by
	/// the instance limits.
	/// </summary>
	public void ProcessNewObject(LE_Object p_object)
	{
		m_levelObjects.RemoveAll(obj => obj == null);
		if (p_object != null && !m_levelObjects.Contains(p_object))
		{
			m_levelObjects.Add(p_object);
		}
	}

	/// <summary>
	/// Selects the object, or nothing for null, and fills the Name and Custom boxes. Ignored while
	/// an object is locked.
	/// </summary>
	public void SelectObject(LE_Object p_object)
	{
		if (m_lockedObject == null)
		{
			SetSelection(p_object);
		}
	}

	public void RemoveSelection()
	{
		SelectObject(null);
	}

	/// <summary>
	/// Clicks in the scene do not change the selection before Time.time reaches this value.
	/// </summary>
	public void SetSelectTimeMin(float p_time)
	{
		m_selectTimeMin = p_time;
	}

	/// <summary>
	/// Keeps the selection on this object until UnlockObject.
	/// </summary>
	public void LockObject(LE_Object p_object)
	{
		m_lockedObject = p_object;
	}

	public void UnlockObject()
	{
		m_lockedObject = null;
	}

	/// <summary>
	/// True if the level may hold one more instance of the object's prefab, counting the level
	/// objects with this name against the object's MaxInstancesInLevel.
	/// </summary>
	public bool IsObjectPlaceable(LE_Object p_object, string p_name)
	{
		if (p_object == null)
		{
			return false;
		}
		if (p_object.MaxInstancesInLevel <= 0)
		{
			return true;
		}
		int count = 0;
		foreach (LE_Object obj in m_levelObjects)
		{
			if (obj != null && obj.name == p_name)
			{
				count++;
			}
		}
		return count < p_object.MaxInstancesInLevel;
	}

	/// <summary>
	/// The icon that places the prefab when it is dropped into the scene. Any argument may be null.
	/// </summary>
	public void SetDraggableObject(GUIMyDraggableIconWithText p_icon, LE_Object p_prefab, string p_resourcePath)
	{
		m_draggableIcon = p_icon;
		m_draggablePrefab = p_prefab;
		m_draggableResourcePath = p_resourcePath;
	}

	/// <summary>
	/// Moves the main camera back along its view direction until the selected object is in front
	/// of it.
	/// </summary>
	public void Focus()
	{
		if (m_selectedObject != null)
		{
			Transform cam = Camera.main.transform;
			float distance = 10f + 2f * m_selectedObject.transform.lossyScale.magnitude;
			cam.position = m_selectedObject.transform.position - cam.forward * distance;
		}
	}

	/// <summary>
	/// Places a copy of the selected object beside it and selects the copy.
	/// </summary>
	public void CloneObject()
	{
		if (m_selectedObject == null || !IsObjectPlaceable(m_selectedObject, m_selectedObject.name))
		{
			return;
		}
		Transform source = m_selectedObject.transform;
		Vector3 position = source.position + Vector3.right * source.lossyScale.x;
		GameObject clone = (GameObject)Object.Instantiate(m_selectedObject.gameObject, position, source.rotation);
		clone.name = m_selectedObject.name;
		LE_Object cloneObject = clone.GetComponent<LE_Object>();
		ProcessNewObject(cloneObject);
		SetSelection(cloneObject);
		LE_EventInterface.LevelDataChanged(cloneObject);
	}

	/// <summary>
	/// Destroys the selected object; does nothing without a selection.
	/// </summary>
	public void Delete()
	{
		if (m_selectedObject == null)
		{
			return;
		}
		LE_Object obj = m_selectedObject;
		m_levelObjects.Remove(obj);
		if (m_lockedObject == obj)
		{
			m_lockedObject = null;
		}
		SetSelection(null);
		Destroy(obj.gameObject);
		LE_EventInterface.LevelDataChanged(this);
	}

	void Update()
	{
		UpdateDrop();
		UpdateCursorAction();
	}

	/// <summary>
	/// Runs before the icon's OnGUI of this frame, which sends a released icon home and ends its
	/// drag, so IsDrag still tells that the icon was dragged until now.
	/// </summary>
	private void UpdateDrop()
	{
		if (m_draggableIcon == null)
		{
			return;
		}
		if (!m_draggableIcon.IsDrag)
		{
			m_draggableIcon.text = string.Empty;
			return;
		}

		bool isPlaceable = IsObjectPlaceable(m_draggablePrefab, m_draggableResourcePath);
		if (isPlaceable)
		{
			m_draggableIcon.text = string.Empty;
		}
		else if (m_draggablePrefab != null)
		{
			m_draggableIcon.text = "Only " + m_draggablePrefab.MaxInstancesInLevel + " allowed in a level!";
		}

		bool isHeld = Input.GetMouseButton(0) || Input.touchCount > 0;
		Vector3 point;
		if (!isHeld && isPlaceable && IsInteractable && GetCursorPoint(out point))
		{
			GameObject go = (GameObject)Object.Instantiate(m_draggablePrefab.gameObject, point, m_draggablePrefab.transform.rotation);
			go.name = m_draggableResourcePath;
			LE_Object newObject = go.GetComponent<LE_Object>();
			ProcessNewObject(newObject);
			SelectObject(newObject);
			LE_EventInterface.LevelDataChanged(newObject);
		}
	}

	/// <summary>
	/// A press on a level object selects it and, if it is the selected object, starts editing it;
	/// holding the press edits it; the release ends the edit. A press beside every object keeps
	/// the selection, so the buttons drawn over the scene can act on it.
	/// </summary>
	private void UpdateCursorAction()
	{
		bool isPress = m_isCursorAction && !m_wasCursorAction;
		m_wasCursorAction = m_isCursorAction;

		if (isPress && IsInteractable && (m_draggableIcon == null || !m_draggableIcon.IsDrag))
		{
			LE_Object hitObject = GetObjectUnderCursor();
			if (hitObject != null && hitObject != m_selectedObject && Time.time >= m_selectTimeMin)
			{
				SelectObject(hitObject);
			}
			if (hitObject != null && hitObject == m_selectedObject && m_objectEditMode != LE_EObjectEditMode.NO_EDIT)
			{
				m_isEditDrag = true;
				m_isEdited = false;
				m_editStartCursor = m_cursorScreenCoords;
				m_editStartPosition = hitObject.transform.position;
				m_editStartRotation = hitObject.transform.rotation;
				m_editStartScale = hitObject.transform.localScale;
			}
		}
		else if (m_isEditDrag)
		{
			if (m_isCursorAction && m_selectedObject != null && m_objectEditMode != LE_EObjectEditMode.NO_EDIT)
			{
				ApplyEdit(m_selectedObject.transform);
			}
			else
			{
				m_isEditDrag = false;
				if (m_isEdited)
				{
					LE_EventInterface.LevelDataChanged(m_selectedObject);
				}
			}
		}
	}

	/// <summary>
	/// Moves the object on the horizontal plane through its start position so that it follows the
	/// cursor, turns it around the up axis, or scales it uniformly.
	/// </summary>
	private void ApplyEdit(Transform p_transform)
	{
		Vector3 cursorDelta = m_cursorScreenCoords - m_editStartCursor;
		switch (m_objectEditMode)
		{
			case LE_EObjectEditMode.MOVE:
				Vector3 startPoint, currentPoint;
				if (GetPlanePoint(m_editStartCursor, m_editStartPosition.y, out startPoint) &&
					GetPlanePoint(m_cursorScreenCoords, m_editStartPosition.y, out currentPoint))
				{
					p_transform.position = m_editStartPosition + (currentPoint - startPoint);
				}
				break;
			case LE_EObjectEditMode.ROTATE:
				p_transform.rotation = Quaternion.AngleAxis(cursorDelta.x * ROTATE_DEGREES_PER_PIXEL, Vector3.up) * m_editStartRotation;
				break;
			case LE_EObjectEditMode.SCALE:
				p_transform.localScale = m_editStartScale * Mathf.Max(0.01f, 1f + cursorDelta.y * SCALE_PER_PIXEL);
				break;
		}
		m_isEdited = m_isEdited || cursorDelta != Vector3.zero;
	}

	private void SetSelection(LE_Object p_object)
	{
		m_selectedObject = p_object;
		m_isEditDrag = false;
		if (nameInputBox != null)
		{
			nameInputBox.mInputText = p_object != null ? p_object.ObjName : string.Empty;
		}
		if (customDataInputBox != null)
		{
			customDataInputBox.mInputText = p_object != null ? p_object.CustomData : string.Empty;
		}
	}

	/// <summary>
	/// The level object whose collider the cursor ray hits first, or null.
	/// </summary>
	private LE_Object GetObjectUnderCursor()
	{
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(m_cursorScreenCoords), out hit))
		{
			for (Transform t = hit.collider.transform; t != null; t = t.parent)
			{
				LE_Object obj = t.GetComponent<LE_Object>();
				if (obj != null && m_levelObjects.Contains(obj))
				{
					return obj;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The point under the cursor: where its ray hits a collider or the terrain, else where it
	/// meets the ground plane y = 0.
	/// </summary>
	private bool GetCursorPoint(out Vector3 p_point)
	{
		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(m_cursorScreenCoords), out hit))
		{
			p_point = hit.point;
			return true;
		}
		return GetPlanePoint(m_cursorScreenCoords, 0f, out p_point);
	}

	/// <summary>
	/// Where the ray through the screen point meets the horizontal plane at the given height, if it
	/// meets it in front of the camera.
	/// </summary>
	private bool GetPlanePoint(Vector3 p_screenPoint, float p_planeY, out Vector3 p_point)
	{
		p_point = Vector3.zero;
		Ray ray = Camera.main.ScreenPointToRay(p_screenPoint);
		if (Mathf.Abs(ray.direction.y) < 0.0001f)
		{
			return false;
		}
		float distance = (p_planeY - ray.origin.y) / ray.direction.y;
		if (distance < 0f)
		{
			return false;
		}
		p_point = ray.GetPoint(distance);
		return true;
	}
}
