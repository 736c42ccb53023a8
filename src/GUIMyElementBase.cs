/// <summary>
/// Anything that a GUIMy window, container or tab box can draw in OnGUI.
/// </summary>
public abstract class GUIMyElementBase
{
	public abstract void Draw(GUIMyISoundHandler pSound);
}
