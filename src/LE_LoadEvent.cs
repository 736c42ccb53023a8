/// <summary>
/// Asks the listener for a level: it calls LoadSavedLevelData with the level's data first, then
/// LoadSavedLevelMeta with its meta data.
/// </summary>
public class LE_LoadEvent : System.EventArgs
{
	public delegate void LoadBytesCallback(byte[] p_bytes);

	private LoadBytesCallback m_loadSavedLevelData;
	private LoadBytesCallback m_loadSavedLevelMeta;

	public LE_LoadEvent(LoadBytesCallback p_loadSavedLevelData, LoadBytesCallback p_loadSavedLevelMeta)
	{
		m_loadSavedLevelData = p_loadSavedLevelData;
		m_loadSavedLevelMeta = p_loadSavedLevelMeta;
	}

	public LoadBytesCallback LoadSavedLevelData
	{
		get { return m_loadSavedLevelData; }
	}

	public LoadBytesCallback LoadSavedLevelMeta
	{
		get { return m_loadSavedLevelMeta; }
	}
}
