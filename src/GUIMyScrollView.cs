// Cross platform encapsulation of gui scroll view
public class GUIMyScrollView : GUIMyElement
{
	/// <summary>
	/// The rects of the elements are given in the coordinates of the content rect, whose top left
	/// corner is drawn at the view's top left while unscrolled.
	/// </summary>
	private UnityEngine.Rect m_contentRect;
	private UnityEngine.Vector2 m_scrollPosition = UnityEngine.Vector2.zero;
	private GUIMyContainer m_elements = new GUIMyContainer();

	public GUIMyScrollView(UnityEngine.Rect pViewRect, UnityEngine.Rect pContentRect)
		: base(pViewRect, string.Empty, true)
	{
		m_contentRect = pContentRect;
	}

	/// <summary>
	/// The elements in insertion order.
	/// </summary>
	public GUIMyContainer Elements
	{
		get { return m_elements; }
	}

	public void Add(GUIMyElementBase pElement)
	{
		m_elements.Add(pElement);
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		m_scrollPosition = UnityEngine.GUI.BeginScrollView(rect, m_scrollPosition, m_contentRect);
		m_elements.Draw(pSound);
		UnityEngine.GUI.EndScrollView();
	}
}
