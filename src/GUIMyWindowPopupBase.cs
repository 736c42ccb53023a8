// Basic popup window
public abstract class GUIMyWindowPopupBase : GUIMyWindowBase
{
	protected bool m_isClosed = false;
	
    public GUIMyWindowPopupBase(GUIMyISoundHandler p_sound)
        : base(p_sound)
	{
	}

	/// <summary>
	/// Only sets the flag; the owning window removes the popup after its next Draw.
	/// </summary>
	public virtual void Close()
	{
		m_isClosed = true;
	}
	
	public bool IsClosed
	{
		get { return m_isClosed; }
	}

    /// <summary>
    /// Reopening works only while the flag is set; calling it on an open popup logs an error.
    /// </summary>
    public void CancelClose()
    {
        if (m_isClosed)
        {
            m_isClosed = false;
        }
        else
        {
            UnityEngine.Debug.LogError("GUIMyWindowPopupBase: CancelClose: popup was not closed!");
        }
    }
}
