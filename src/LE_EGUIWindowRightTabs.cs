/// <summary>
/// Identifies the tabs of the right-hand GUI window: terrain, objects, level and help.
/// </summary>
public enum LE_EGUIWindowRightTabs
{
	TERRAIN,
	OBJECTS,
	LEVEL,
	HELP
}
