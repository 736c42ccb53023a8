/// <summary>
/// Lets an icon be dragged with the mouse or a single touch while it is drawn, and snaps it back to
/// its constructed position when the press ends. Each DrawActive draws the icon first. On the frame
/// a press begins inside rect, it records the press point through OnPressDown; on later frames it
/// offsets rect by the pointer's travel from that point. The mouse-up and no-touch flags are
/// refreshed every frame after the start checks. A press that began outside the icon therefore
/// cannot start a drag by sliding onto it.
/// </summary>
public class GUIMyDraggableIcon : GUIMyIcon
{
    //######################## FIELDS: ########################
    protected UnityEngine.Vector2 m_originalPos;

    private bool m_isDrag = false;
    /// <summary>
    /// True when the left button was up at the previous DrawActive, so a drag starts only on the
    /// first frame the button is down.
    /// </summary>
    private bool m_isMouseUp = true;
    /// <summary>
    /// The touch counterpart: true when there were no touches at the previous DrawActive.
    /// </summary>
    private bool m_isNoTouch = true;

    private UnityEngine.Vector3 m_dragStart = UnityEngine.Vector3.zero;


    //######################## CONSTRUCTORS: ########################
    public GUIMyDraggableIcon(UnityEngine.Rect pRect, UnityEngine.Texture2D pTexture)
        : base(pRect, pTexture)
    {
        m_originalPos = new UnityEngine.Vector2(pRect.x, pRect.y);
    }

    //######################## PROPERTIES: ########################
    public bool IsDrag
    {
        get { return m_isDrag; }
    }


    //######################## PUBLIC METHODS: ########################
    public override void DrawActive(GUIMyISoundHandler pSound)
    {
        base.DrawActive(pSound);

        //mouse:
        if (!m_isDrag &&
            UnityEngine.Input.GetMouseButton(0) &&
            m_isMouseUp)
        {
            UnityEngine.Vector3 mousePos = UnityEngine.Input.mousePosition;
            // Input.mousePosition counts y from the bottom while GUI rects count from the top. For
            // example, with Screen.height 1080 a mouse y of 80 becomes 1000.
            mousePos.y = UnityEngine.Screen.height - mousePos.y;

            if (rect.Contains(mousePos))
            {
                OnPressDown(mousePos);
            }
        }
        m_isMouseUp = !UnityEngine.Input.GetMouseButton(0);

        //touch:
        if (!m_isDrag &&
            UnityEngine.Input.touchCount == 1 &&
            m_isNoTouch)
        {
            UnityEngine.Vector2 pos2D = UnityEngine.Input.GetTouch(0).position; //screen space positions with y axis bottom-up
            UnityEngine.Vector3 pos = new UnityEngine.Vector3(pos2D.x, UnityEngine.Screen.height - pos2D.y);

            if (rect.Contains(pos))
            {
                OnPressDown(pos);
            }
        }
        m_isNoTouch = UnityEngine.Input.touchCount == 0;

        //drag / track mouse:
        if (m_isDrag)
        {
            // Both flags now hold this frame's input, so the drag continues while a touch exists
            // or the button is held.
            if (!m_isNoTouch || !m_isMouseUp)
            {
                UnityEngine.Vector3 currentMousePos;
                if (UnityEngine.Input.GetMouseButton(0))
                {
                    currentMousePos = UnityEngine.Input.mousePosition;
                    currentMousePos.y = UnityEngine.Screen.height - currentMousePos.y;
                }
                else if (UnityEngine.Input.touchCount > 0)
                {
                    UnityEngine.Vector2 pos2D = UnityEngine.Input.GetTouch(0).position; //screen space positions with y axis bottom-up
                    currentMousePos = new UnityEngine.Vector3(pos2D.x, UnityEngine.Screen.height - pos2D.y);
                }
                else //last hope
                {
                    UnityEngine.Debug.LogError("GUIMyDraggableIcon: internal error!");

                    rect.x = m_originalPos.x;
                    rect.y = m_originalPos.y;

                    m_isDrag = false;
                    return;
                }

                // Example: pressed at (50,60), pointer now at (80,100) and m_originalPos (10,20)
                // gives delta (30,40), so rect moves to (40,60).
                UnityEngine.Vector3 delta = currentMousePos - m_dragStart;
                rect.x = m_originalPos.x + delta.x;
                rect.y = m_originalPos.y + delta.y;
            } else
            {
                // m_originalPos is only set in the constructor, so releasing always returns the
                // icon to where it was built.
                rect.x = m_originalPos.x;
                rect.y = m_originalPos.y;

                m_isDrag = false;
            }
        }
    }


    //######################## PRIVATE METHODS: ########################
    private void OnPressDown(UnityEngine.Vector3 pDragStart)
    {
        m_isDrag = true;
        m_dragStart = pDragStart;
    }
}
