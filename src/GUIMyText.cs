// Cross platform encapsulation of gui text
public class GUIMyText : GUIMyElement
{
    /// <summary>
    /// Name of a style, which GUI.Label converts to a GUIStyle.
    /// </summary>
    public string m_style; //the style to use to draw this label

    // Constructor which is instantly activated
    public GUIMyText(UnityEngine.Rect pRect, string pText, string style)
        : base(pRect, pText, true)
	{
        m_style = style;
	}

    // Constructor which can be set active
    public GUIMyText(UnityEngine.Rect pRect, string pText, string style, bool pIsActive)
        : base(pRect, pText, pIsActive)
    {
        m_style = style;
    }

    /// <summary>
    /// Plain label. pSound is not used.
    /// </summary>
    public override void DrawActive(GUIMyISoundHandler pSound)
	{
        UnityEngine.GUI.Label(rect, text, m_style);
    }
}
