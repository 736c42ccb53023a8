using System.Collections.Generic;

/// <summary>
/// Collects the string pairs that are saved as the level's meta data.
/// </summary>
public class LE_CollectMetaDataEvent : System.EventArgs
{
	private Dictionary<string, string> m_levelMetaData = new Dictionary<string, string>();

	/// <summary>
	/// Add throws if a key is already there.
	/// </summary>
	public Dictionary<string, string> LevelMetaData
	{
		get { return m_levelMetaData; }
	}

	public Dictionary<string, string> GetCollectedMetaData()
	{
		return m_levelMetaData;
	}
}
