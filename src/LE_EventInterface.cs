/// <summary>
/// The level editor's events. Save and load are handled outside the editor: it raises OnSave with
/// the level's bytes and OnLoad with callbacks that take the loaded bytes.
/// </summary>
public static class LE_EventInterface
{
	/// <summary>
	/// Raised through LevelDataChanged whenever the level was changed.
	/// </summary>
	public static event System.EventHandler OnChangeLevelData;

	/// <summary>
	/// Raised before a save, so listeners can add their own entries to the level's meta data.
	/// </summary>
	public static System.EventHandler<LE_CollectMetaDataEvent> OnCollectMetaDataBeforeSave;

	public static System.EventHandler<LE_SaveEvent> OnSave;

	public static System.EventHandler<LE_LoadEvent> OnLoad;

	/// <summary>
	/// Raised by OnAdditionalLevelTabButtonClick with the button's name and the window.
	/// </summary>
	public static event System.Action<string, object> OnAdditionalLevelTabButtonClicked;

	/// <summary>
	/// Raised by OnAdditionalLeftMenuButtonClick with the button's name and the window.
	/// </summary>
	public static event System.Action<string, object> OnAdditionalLeftMenuButtonClicked;

	public static void LevelDataChanged(object p_sender)
	{
		if (OnChangeLevelData != null)
		{
			OnChangeLevelData(p_sender, System.EventArgs.Empty);
		}
	}

	public static void OnAdditionalLevelTabButtonClick(string p_buttonName, object p_sender)
	{
		if (OnAdditionalLevelTabButtonClicked != null)
		{
			OnAdditionalLevelTabButtonClicked(p_buttonName, p_sender);
		}
	}

	public static void OnAdditionalLeftMenuButtonClick(string p_buttonName, object p_sender)
	{
		if (OnAdditionalLeftMenuButtonClicked != null)
		{
			OnAdditionalLeftMenuButtonClicked(p_buttonName, p_sender);
		}
	}
}
