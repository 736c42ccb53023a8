/// <summary>
/// Which level the game scene plays: the menu sets the file name and where it is read from, and
/// the editor marks that it started the game.
/// </summary>
public static class ExampleGame_LoadSave
{
	public static bool m_isInEditor = false;
	public static bool m_loadFromResources = false;
	public static string m_fileName = string.Empty;
}
