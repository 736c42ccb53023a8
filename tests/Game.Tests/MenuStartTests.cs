/*
 * Starts the menu scene from a fresh engine, sometimes after seeding PlayerPrefs, and checks the
 * first screen. A new player gets the login panel with saved settings applied, and a returning one
 * gets the last campaign panel. The tests also cover guest login and logout through Escape, and
 * each main panel button opening its panel with Escape coming back.
 */
using UnityEngine;
using Xunit;

// The menu's start, guest login and Escape, and the main panel's buttons.
public class MenuStartTests : Player {
	const string Root = "UI Root (2D)/";

	[Fact]
	public void NewPlayerGetsLoginAndSavedSettingsAreApplied() {
		// Settings are written before the menu starts, so the start-up code is what applies them.
		PlayerPrefs.SetFloat("Volume", 0.3f);
		PlayerPrefs.SetInt("Quality", 0);
		PlayerPrefs.SetFloat("Sensitivity", 0.8f);
		StartMenu();
		Assert.True(Shown(Root + "LoginPanel"));
		Assert.False(Shown(Root + "MainPanel"));
		Assert.Equal(0.3f, AudioListener.volume);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(0.8f, Object.FindObjectOfType<MainMenu>().optionsSensitivitySlider.value);
		// The auto-login was tried and failed: there is no id.net session.
		Assert.Equal("Error ", GlobalManager.Instance.serverResponse);
		Assert.False(GlobalManager.Instance.waitingForServer);

		GlobalManager manager = GlobalManager.Instance;
		// Loading the menu again must keep the first GlobalManager and create no second one.
		Engine.LoadSceneNow("MainMenu");
		Engine.Run(1);
		Assert.Single(Object.FindObjectsOfType<GlobalManager>());
		Assert.Same(manager, GlobalManager.Instance);
	}

	[Fact]
	public void ReturningPlayerGetsTheLastCampaignPanel() {
		StartMenu();
		GlobalManager.Instance.showInventoryMsg = true;
		// SelectedCampaign is zero-based: 1 opens CampaignTwoPanel instead of the login panel, and
		// the inventory message flag is cleared on the way.
		PlayerProfile.Instance.SelectedCampaign = 1;
		Engine.LoadSceneNow("MainMenu");
		Engine.Run(1);
		Assert.True(Shown(Root + "CampaignTwoPanel"));
		Assert.False(Shown(Root + "LoginPanel"));
		Assert.False(GlobalManager.Instance.showInventoryMsg);
	}

	[Fact]
	public void GuestLogsInAndEscapeLogsOut() {
		StartMenu();
		string shown = Run("click " + Root + "LoginPanel/GuestButton", "wait 2", "show");
		Assert.Contains("ngui button " + Root + "MainPanel/PlayButton", shown);
		Assert.False(Shown(Root + "LoginPanel"));
		Assert.True(GlobalManager.Instance.isLoggedIn);
		Assert.StartsWith("Player", GlobalManager.Instance.PlayerName);
		// The generated guest name is saved under Username.
		Assert.Equal(GlobalManager.Instance.PlayerName, PlayerPrefs.GetString("Username"));

		Run("key Escape", "wait 1");
		Assert.True(Shown(Root + "LoginPanel"));
		Assert.False(GlobalManager.Instance.isLoggedIn);
		Assert.Equal(string.Empty, GlobalManager.Instance.PlayerName);
	}

	[Fact]
	public void MainPanelButtonsOpenTheirPanelsAndEscapeComesBack() {
		StartMenu();
		Run("click " + Root + "LoginPanel/GuestButton", "wait 2");
		foreach (string[] pair in new[] {
			new[] { "PlayButton", "LevelsPanel" }, new[] { "OptionsButton", "OptionsPanel" }, new[] { "SkillsButton", "SkillsPanel" },
			new[] { "InventoryButton", "InventoryPanel" }, new[] { "ShopButton", "ShopPanel" }, new[] { "AchievementsButton", "AchievementsPanel" } }) {
			Run("click " + Root + "MainPanel/" + pair[0], "wait 1");
			Assert.True(Shown(Root + pair[1]), pair[1]);
			Assert.False(Shown(Root + "MainPanel"));
			Run("key Escape", "wait 1");
			Assert.True(Shown(Root + "MainPanel"), "back from " + pair[1]);
			Assert.False(Shown(Root + pair[1]));
		}
		// One click gives 1000 crystals to a new profile that has none.
		Run("click " + Root + "MainPanel/CrystalsButton");
		Assert.Equal(1000, PlayerProfile.Instance.Crystals);
	}
}
