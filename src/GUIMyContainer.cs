/// <summary>
/// Draws its elements in insertion order, so later ones lie on top. An element may sit in several
/// containers at once.
/// </summary>
public class GUIMyContainer : GUIMyElementBase
{
	private System.Collections.Generic.List<GUIMyElementBase> m_elements = new System.Collections.Generic.List<GUIMyElementBase>();

	public int Count
	{
		get { return m_elements.Count; }
	}

	public GUIMyElementBase Get(int pIndex)
	{
		return m_elements[pIndex];
	}

	public void Add(GUIMyElementBase pElement)
	{
		m_elements.Add(pElement);
	}

	public void Clear()
	{
		m_elements.Clear();
	}

	public override void Draw(GUIMyISoundHandler pSound)
	{
		for (int i = 0; i < m_elements.Count; i++)
		{
			m_elements[i].Draw(pSound);
		}
	}
}
