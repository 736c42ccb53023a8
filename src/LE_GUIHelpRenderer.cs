/// <summary>
/// Puts a help page into the GUIMy element tree.
/// </summary>
public class LE_GUIHelpRenderer : GUIMyElementBase
{
	private LE_GUIHelpPageBase m_page;

	public LE_GUIHelpRenderer(LE_GUIHelpPageBase p_page)
	{
		m_page = p_page;
	}

	public override void Draw(GUIMyISoundHandler p_sound)
	{
		m_page.DrawPage(p_sound);
	}
}
