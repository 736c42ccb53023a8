// Cross platform encapsulation of gui box
public class GUIMyBox : GUIMyElement
{
    /// <summary>
    /// Null draws the box with the default box skin in DrawActive; any other value is used as the
    /// GUI style name.
    /// </summary>
    public string style = null;

    private bool isWithHeadline;
    /// <summary>
    /// Set by every constructor from the text. When GUI.enabled is false and the text contains
    /// "&lt;color", DrawActive skips the box body entirely; the headline is still drawn.
    /// </summary>
    private bool isWithColors;
    private UnityEngine.Rect headLineRect;
    private string headLineStyle;

    // Constructor which is instantly activated
    public GUIMyBox(UnityEngine.Rect pRect, string pText)
        : base(pRect, pText, true)
    {
        // Cache value
        isWithColors = pText.Contains("<color");
    }

    // Constructor which can be set active
    public GUIMyBox(UnityEngine.Rect pRect, string pText, bool pIsActive)
        : base(pRect, pText, pIsActive)
    {
        // Cache value
        isWithColors = pText.Contains("<color");
    }

    // Constructor which is instantly activated and specifies a style
    public GUIMyBox(UnityEngine.Rect pRect, string pText, string pStyle)
        : base(pRect, pText, true)
    {
        this.style = pStyle;

        // Cache value
        isWithColors = pText.Contains("<color");
    }

    public GUIMyBox(UnityEngine.Rect pRect, string pText, string pStyle, bool pIsActive)
        : base(pRect, pText, pIsActive)
    {
        this.style = pStyle;

        // Cache value
        isWithColors = pText.Contains("<color");
    }

    public override void DrawActive(GUIMyISoundHandler pSound)
    {
        if (UnityEngine.GUI.enabled || isWithColors == false)
        {
            if (this.style == null)
            {
    			UnityEngine.GUI.Box (rect, text);
    		}
    		else
    		{
                UnityEngine.GUI.Box(rect, text, this.style);
            }
        }

        // The headline is drawn after the body, so it lies on top, and it is drawn whether or not
        // the body was skipped.
        if (this.isWithHeadline)
        {
            UnityEngine.GUI.Box(this.headLineRect, string.Empty, this.headLineStyle);
        }
    }

    public void AddHeadline(float p_height, float p_sizeY, string p_headLineStyle)
    {
        this.isWithHeadline = true;
        // Rect is a struct, so this copies the box rect as it is at call time. Later changes to
        // rect do not move the headline.
        this.headLineRect = new UnityEngine.Rect(rect);
        // Example: with box y 100, p_height 10 and p_sizeY 30, the headline spans y 110 to 140 at
        // the box's full width.
        this.headLineRect.yMin += p_height;
        this.headLineRect.yMax = this.headLineRect.yMin + p_sizeY;
        this.headLineStyle = p_headLineStyle;
    }
}
