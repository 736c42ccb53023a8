/*
 * Moves a CharacterController-driven object from keyboard input and aims a camera pivot from the
 * mouse's absolute screen position. Start caches the CharacterController on this object, so one
 * must be present and Start must run before the first Update. Each frame builds a direction from
 * held keys, expresses it in the main camera's local axes, and moves the controller, then re-aims
 * the pivot only when the cursor has moved.
 */
using UnityEngine;

public class KeyAndMouseControls : MonoBehaviour
{
    [SerializeField]
    private Transform CAMERA_PIVOT;
    [SerializeField]
    private float SPEED = 5;
    [SerializeField]
    private float ROT_SPEED = 1;

    private CharacterController m_character = null;
    private Vector3 m_lastMousePos;

	// Use this for initialization
	void Start ()
    {
        m_character = GetComponent<CharacterController>();
        m_lastMousePos = Input.mousePosition;
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 direction = Vector3.zero;
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            direction += Vector3.forward;
        }
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            direction += Vector3.left;
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            direction += Vector3.back;
        }
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            direction += Vector3.right;
        }
        if (Input.GetKey(KeyCode.Space))
        {
            direction += Vector3.up;
        }
        // Normalizing keeps diagonals from being faster: W+D gives (1,0,1), which becomes about
        // (0.707,0,0.707).
        direction.Normalize();
        if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
        {
            // With Shift held and SPEED 5, movement reaches 25 units per second.
            direction *= 5;
        }

        if (direction != Vector3.zero)
        {
            // Because the direction is turned into world space by the camera's transform, forward
            // and Space follow the camera's pitch.
            m_character.Move(Camera.main.transform.TransformDirection(direction * SPEED * Time.deltaTime));
        }

        //Rotation by mouse.
        if (Input.mousePosition != m_lastMousePos)
        {
            // During touch input the pivot is not rotated, but the stored position is still
            // updated.
            if (Input.touchCount == 0)
            {
                Vector3 mouseRot = Vector3.zero;
                // Pitch depends on cursor height: the screen centre gives 0, the top gives -20 and
                // the bottom gives +20 degrees.
                mouseRot.x = (0.5f - Input.mousePosition.y / Screen.height) * 40;
                // Yaw is absolute, not a delta: moving the cursor across the full width turns 600
                // degrees when ROT_SPEED is 1.
                mouseRot.y = Input.mousePosition.x / Screen.width * 600 * ROT_SPEED;
                CAMERA_PIVOT.rotation = Quaternion.Euler(mouseRot);
            }
            m_lastMousePos = Input.mousePosition;
        }
    }
}
