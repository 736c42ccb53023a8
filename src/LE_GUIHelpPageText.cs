using UnityEngine;

/// <summary>
/// A help page that shows one text.
/// </summary>
public class LE_GUIHelpPageText : LE_GUIHelpPageBase
{
	[SerializeField]
	private string m_text = string.Empty;

	[SerializeField]
	private string m_style = "label";

	public override void DrawPage(GUIMyISoundHandler p_sound)
	{
		GUI.Label(m_rect, m_text, m_style);
	}
}
