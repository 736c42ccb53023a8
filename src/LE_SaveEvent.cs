/// <summary>
/// The bytes of a level to save: its data (terrain and objects) and its meta data.
/// </summary>
public class LE_SaveEvent : System.EventArgs
{
	private byte[] m_savedLevelData;
	private byte[] m_savedLevelMeta;

	public LE_SaveEvent(byte[] p_savedLevelData, byte[] p_savedLevelMeta)
	{
		m_savedLevelData = p_savedLevelData;
		m_savedLevelMeta = p_savedLevelMeta;
	}

	public byte[] SavedLevelData
	{
		get { return m_savedLevelData; }
	}

	public byte[] SavedLevelMeta
	{
		get { return m_savedLevelMeta; }
	}
}
