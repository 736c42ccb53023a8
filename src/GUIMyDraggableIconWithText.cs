/// <summary>
/// Draggable icon with an outlined text beside it, e.g. why a dragged object cannot be placed. The
/// text is drawn in the text rect, which moves with the icon while it is dragged.
/// </summary>
public class GUIMyDraggableIconWithText : GUIMyDraggableIcon
{
	private UnityEngine.Rect m_textRect;
	private string m_textStyle;

	public GUIMyDraggableIconWithText(UnityEngine.Rect pRect, UnityEngine.Texture2D pTexture, UnityEngine.Rect pTextRect, string pText, string pTextStyle)
		: base(pRect, pTexture)
	{
		m_textRect = pTextRect;
		m_textStyle = pTextStyle;
		text = pText;
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		base.DrawActive(pSound);

		if (!string.IsNullOrEmpty(text))
		{
			UnityEngine.Rect textRect = new UnityEngine.Rect(m_textRect);
			textRect.x += rect.x - m_originalPos.x;
			textRect.y += rect.y - m_originalPos.y;
			HelperGUIMyElements.DrawOutlinedLabel(textRect, text, m_textStyle);
		}
	}
}
