using UnityEngine;

/// <summary>
/// A page of the editor's help tab. The help menu clones the page asset, wraps it in a
/// LE_GUIHelpRenderer and then calls Init with the rect the page may draw into.
/// </summary>
public abstract class LE_GUIHelpPageBase : ScriptableObject
{
	[SerializeField]
	private string m_pageTitle = string.Empty;

	protected Rect m_rect;

	/// <summary>
	/// The name of the page's tab button when a topic has several pages.
	/// </summary>
	public string PageTitle
	{
		get { return m_pageTitle; }
	}

	public void Init(Rect p_rect)
	{
		m_rect = p_rect;
	}

	public abstract void DrawPage(GUIMyISoundHandler p_sound);
}
