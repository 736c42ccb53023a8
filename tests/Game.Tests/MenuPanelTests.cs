/*
 * Drives the main menu only through host commands (clicks, keys, drags, slides and waits) and
 * reads the results back from the scene, PlayerProfile, PlayerPrefs and the last opened address.
 * Guest logs in past the login panel, and Click pairs each click with a one-second wait. Restart
 * rebuilds the engine over the same save folder so saved data can be checked. Popup, Slot and Drag
 * read the popup text and move item icons. The tests cover navigation, locks from progress and
 * difficulty, inventory, shop, achievements, options, profile buttons, links and the popup box.
 */
using System;
using UnityEngine;
using Xunit;

// The main menu's panels and buttons, and the achievements, driven through the host's commands.
public class MenuPanelTests : Player {
	const string Root = "UI Root (2D)/";
	/// <summary>
	/// Item icons are instantiated copies, hence the (Clone) name in their path.
	/// </summary>
	const string Icon = Root + "InventoryPanel/Items/ItemIcon(Clone)";

	void Guest() {
		StartMenu();
		// The two-second wait lets the login finish before the caller's next command.
		Run("click " + Root + "LoginPanel/GuestButton", "wait 2");
	}

	string Click(params string[] paths) {
		string output = string.Empty;
		// Each click gets one second of frames so panel changes settle; the printed output of all
		// the clicks is returned together, which is where messages such as a disabled button
		// appear.
		foreach (string path in paths) output += Run("click " + Root + path, "wait 1");
		return output;
	}

	void Restart() {
		// Same steps as the Player constructor, but the save folder is kept, so this behaves as a
		// game restart that must load what was saved.
		Engine.Reset();
		Engine.PersistentDataPath = DataDir;
		Scenes.RegisterAll();
		Guest();
	}

	static string Popup() {
		return GameObject.Find(Root + "PopupBox/Message").GetComponent<UILabel>().text;
	}

	static Vector3 Slot(string slot) {
		return GameObject.Find(Root + "InventoryPanel/" + slot).transform.position;
	}

	string Drag(string path, Vector3 to) {
		// Invariant formatting keeps a decimal point in the coordinates under any current culture.
		return Run(FormattableString.Invariant($"drag {path} {to.x} {to.y} {to.z}"));
	}

	// The scene is still loading, or the scene it asked for is not registered.
	static void AssertLoads(string output, string scene) {
		Assert.True(Engine.LoadedScene == scene || output.Contains("Scene '" + scene + "' is not registered"), output);
	}

	[Fact]
	public void BackButtonsAndEscapeFollowThePanelTree() {
		Guest();
		// Back from a campaign panel returns to the levels panel, and so does cancelling the
		// difficulty panel.
		Click("MainPanel/PlayButton", "LevelsPanel/CampaignOneButton", "CampaignOnePanel/BackButton");
		Assert.True(Shown(Root + "LevelsPanel"));
		Click("LevelsPanel/DifficultyButton", "DifficultyPanel/CancelButton");
		Assert.True(Shown(Root + "LevelsPanel"));
		Click("LevelsPanel/CampaignOneButton");
		// Escape on a campaign panel acts like its back button.
		Run("key Escape", "wait 1");
		Assert.True(Shown(Root + "LevelsPanel"));
		// Inventory opened from the shop goes back to the last campaign, not to the shop.
		Click("LevelsPanel/CampaignOneButton", "CampaignOnePanel/ShopButton", "ShopPanel/InventoryButton", "InventoryPanel/BackButton");
		Assert.True(Shown(Root + "CampaignOnePanel"));
		// Opened the other way round, inventory then shop, the shop's back button returns to the
		// inventory.
		Click("CampaignOnePanel/InventoryButton", "InventoryPanel/ShopButton", "ShopPanel/BackButton");
		Assert.True(Shown(Root + "InventoryPanel"));
		Click("InventoryPanel/PlayButton", "LevelsPanel/BackButton", "MainPanel/OptionsButton", "OptionsPanel/BackButton");
		Assert.True(Shown(Root + "MainPanel"));
		Assert.False(Shown(Root + "OptionsPanel"));
	}

	[Fact]
	public void CampaignAndLevelButtonsFollowProgressAndDifficulty() {
		Guest();
		Click("MainPanel/PlayButton", "LevelsPanel/CampaignTwoButton");
		// Campaign two is locked for a new guest, so the click leaves the levels panel up with the
		// Locked marker shown.
		Assert.True(Shown(Root + "LevelsPanel/CampaignTwoButton/Locked"));
		Assert.True(Shown(Root + "LevelsPanel"));
		// With progress 2 in campaign one, Button3 shows its label while Button4 shows Locked and
		// its click is reported as disabled.
		PlayerProfile.Instance.CampaignOneProgressD1 = 2;
		string output = Click("LevelsPanel/CampaignOneButton", "CampaignOnePanel/Button4");
		Assert.Contains("CampaignOnePanel/Button4 is disabled", output);
		Assert.True(Shown(Root + "CampaignOnePanel/Button3/Label"));
		Assert.True(Shown(Root + "CampaignOnePanel/Button4/Locked"));

		Click("CampaignOnePanel/BackButton", "LevelsPanel/DifficultyButton");
		Assert.True(Shown(Root + "DifficultyPanel/NormalButton/Selected"));
		// Choosing hard stores difficulty 1, shows the hard label and locks campaign one;
		// reopening the panel marks Hard as selected and Normal in its plain state.
		Click("DifficultyPanel/HardButton");
		Assert.Equal(1, PlayerProfile.Instance.SelectedDifficulty);
		Assert.True(Shown(Root + "LevelsPanel/HardText"));
		Assert.True(Shown(Root + "LevelsPanel/CampaignOneButton/Locked"));
		Click("LevelsPanel/DifficultyButton");
		Assert.True(Shown(Root + "DifficultyPanel/HardButton/Selected"));
		Assert.True(Shown(Root + "DifficultyPanel/NormalButton/Normal"));
	}

	[Fact]
	public void HardCampaignsOpenAfterCampaignThreeAndThirdAfterOneOfTheFirstTwo() {
		Guest();
		PlayerProfile.Instance.SelectedDifficulty = 1;
		PlayerProfile.Instance.CampaignThreeProgressD1 = 10;
		Click("MainPanel/PlayButton");
		// At difficulty 1, progress 10 in campaign three opens campaign two but not campaign
		// three; campaign two's D2 counter at 20 then opens campaign three.
		Assert.True(Shown(Root + "LevelsPanel/CampaignTwoButton/Unlocked"));
		Assert.True(Shown(Root + "LevelsPanel/CampaignThreeButton/Locked"));
		PlayerProfile.Instance.CampaignTwoProgressD2 = 20;
		// The levels panel is left and reopened so its lock markers are drawn again from the
		// changed profile.
		Click("LevelsPanel/BackButton", "MainPanel/PlayButton");
		Assert.True(Shown(Root + "LevelsPanel/CampaignThreeButton/Unlocked"));
	}

	[Fact]
	public void LevelButtonOpensLoadingAndAsksForTheGameScene() {
		Guest();
		// Unlock all opens every campaign, so the tenth level of campaign three can be clicked.
		Click("MainPanel/UnlockAllButton", "MainPanel/PlayButton", "LevelsPanel/CampaignThreeButton");
		string output = Click("CampaignThreePanel/Button10");
		Assert.Equal("Dragons/DragonScene10", ExampleGame_LoadSave.m_fileName);
		Assert.True(ExampleGame_LoadSave.m_loadFromResources);
		// The file name carries the button's number, 10, while SelectedLevel is zero-based, 9.
		Assert.Equal(9, PlayerProfile.Instance.SelectedLevel);
		AssertLoads(output, "LE_TDGame");
		// If the game scene cannot load, the menu stays, and then the loading panel must be
		// showing.
		if (Engine.LoadedScene == "MainMenu") Assert.True(Shown(Root + "LoadingPanel"));
	}

	[Fact]
	public void CampaignOnePlayAndTheEditorButtonLoadTheirScenes() {
		Guest();
		Click("MainPanel/PlayButton", "LevelsPanel/CampaignOneButton");
		AssertLoads(Click("CampaignOnePanel/PlayButton"), "LE_TDGame");
		Assert.Equal("test1", ExampleGame_LoadSave.m_fileName);

		// Coming back to the menu clears the editor flag and reopens the last campaign panel.
		Engine.LoadSceneNow("MainMenu");
		Engine.Run(1);
		Assert.False(ExampleGame_LoadSave.m_isInEditor);
		Assert.True(Shown(Root + "CampaignOnePanel"));
		Click("CampaignOnePanel/BackButton", "LevelsPanel/BackButton");
		AssertLoads(Click("MainPanel/EditorButton"), "LE_TDEditor");
		Assert.True(ExampleGame_LoadSave.m_isInEditor);
	}

	[Fact]
	public void InventorySelectsEquipsDragsAndSells() {
		Guest();
		// Item 6 at level 40 is the Royal Crown that is sold further down for 246 crystals.
		PlayerProfile.Instance.ReceiveItem(6, 40);
		string shown = Click("MainPanel/InventoryButton") + Run("show");
		Assert.Contains("ngui item " + Icon + " at -1.5 0 0", shown);
		Run("click " + Icon);
		shown = Run("show");
		Assert.Contains("ngui label " + Root + "InventoryPanel/ItemInfo/Title 'Royal Crown'", shown);
		Assert.Contains("\\n\\nSell Worth: 246'", shown);
		Click("InventoryPanel/EquipButton");
		// Equipping writes the item id to the first equipped-items key straight away.
		Assert.Equal(6, PlayerPrefs.GetInt("EquipedItemsID0"));
		Assert.Contains("Equipped items:", GameObject.Find(Root + "InventoryPanel/ItemHelp/Text").GetComponent<UILabel>().text);

		// Dragging onto inventory slot 5 moves the item off the equipped bar into that slot and
		// saves it there.
		Drag(Icon, Slot("InventorySlots/Slot5"));
		Assert.Equal(6, PlayerPrefs.GetInt("InventoryItemsID5"));
		Assert.True(PlayerProfile.Instance.EquipedItems[0].IsEmpty());
		// A drop away from every slot sends the icon back to the slot it came from.
		Drag(Icon, new Vector3(9, 9, 0));
		Assert.Equal(Slot("InventorySlots/Slot5"), GameObject.Find(Icon).transform.position);

		Run("click " + Icon);
		Click("InventoryPanel/SellButton");
		Assert.Equal("Are you sure you want to sell Royal Crown for 246 crystals ?", Popup());
		Click("PopupBox/ConfirmButton");
		// Selling pays the shown price into Crystals, marks the slot empty with -1 and destroys
		// the icon, all without leaving the panel.
		Assert.Equal(246, PlayerPrefs.GetInt("Crystals"));
		Assert.Equal(-1, PlayerPrefs.GetInt("InventoryItemsID5"));
		Assert.Null(GameObject.Find(Icon));
		Assert.True(Shown(Root + "InventoryPanel"));
	}

	[Fact]
	public void EquipTutorialPulsesTheItemThenTheEquipButton() {
		Guest();
		PlayerProfile.Instance.ReceiveItem(0, 10);
		Click("MainPanel/InventoryButton");
		// The item icon pulses first, and after it is selected the equip button pulses.
		Assert.True(Grows(GameObject.Find(Icon)));
		Run("click " + Icon);
		Assert.True(Grows(GameObject.Find(Root + "InventoryPanel/EquipButton")));
	}

	/// <summary>
	/// Steps 45 frames and keeps the largest x scale seen; only a peak above 1.03 counts as growth,
	/// so an icon resting at scale 1 reports false.
	/// </summary>
	static bool Grows(GameObject go) {
		float largest = 0f;
		for (int i = 0; i < 45; i++) {
			Engine.Step();
			largest = Mathf.Max(largest, go.transform.localScale.x);
		}
		return largest > 1.03f;
	}

	[Fact]
	public void FullSlotsGiveTheirMessages() {
		Guest();
		PlayerProfile profile = PlayerProfile.Instance;
		// Five items with four of them equipped fill the equipped bar and leave the fifth in the
		// bag.
		for (int i = 0; i < 5; i++) profile.ReceiveItem(0, 10);
		for (int i = 0; i < 4; i++) profile.EquipItemFromInventory(i);
		Click("MainPanel/InventoryButton");
		Run("click " + Icon + "[4]");
		Click("InventoryPanel/EquipButton");
		Assert.Equal("You have to unequip an item first", Popup());
		Click("PopupBox/ConfirmMsgButton");

		// ReceiveItem returns a negative value once the bag is full, so this loop fills every free
		// slot.
		while (profile.ReceiveItem(1, 10) >= 0) { }
		Click("InventoryPanel/BackButton", "MainPanel/InventoryButton");
		Run("click " + Icon + "[0]");
		Click("InventoryPanel/UnEquipButton");
		Assert.Equal("There is no more space", Popup());
		Click("PopupBox/ConfirmMsgButton");

		profile.ReceiveCrystals(1000);
		// With a full bag the purchase is refused after confirming, and no crystals are taken.
		Click("InventoryPanel/ShopButton", "ShopPanel/ScrollView/ShopPanelBuyItem0/BuyButton", "PopupBox/ConfirmButton");
		Assert.Equal("You don't have any space.", Popup());
		Assert.Equal(1000, profile.Crystals);
		// Leaving the shop to play with a full bag shows the full-inventory warning.
		Click("PopupBox/ConfirmMsgButton", "ShopPanel/PlayButton");
		Assert.Equal("Warning!\nYour inventory is full.\nYou cannot receive new items.", Popup());
	}

	[Fact]
	public void ShopListsItemsAndBuyingIsKeptAfterARestart() {
		Guest();
		string shown = Click("MainPanel/ShopButton") + Run("show");
		Assert.Contains("ngui label " + Root + "ShopPanel/ScrollView/ShopPanelBuyItem0/ItemName 'Whetstone'", shown);
		Assert.Contains("ShopPanelBuyItem5/ItemDescription 'All towers deal 18% more damage, shoot 14% faster and reach 12% farther.'", shown);
		// The price shown is the active child of the buy button, 3000 here rather than 1000.
		Assert.True(Shown(Root + "ShopPanel/ScrollView/ShopPanelBuyItem5/BuyButton/3000"));
		Assert.False(Shown(Root + "ShopPanel/ScrollView/ShopPanelBuyItem5/BuyButton/1000"));
		Click("ShopPanel/ScrollView/ShopPanelBuyItem5/BuyButton");
		// A new guest has 0 crystals, so the 3000 price is refused.
		Assert.Equal("You need more crystals.", Popup());

		PlayerProfile.Instance.ReceiveCrystals(3000);
		Click("PopupBox/ConfirmMsgButton", "ShopPanel/ScrollView/ShopPanelBuyItem5/BuyButton");
		Assert.Equal("Are you sure you want to buy Royal Crown for 3000 crystals ?", Popup());
		Click("PopupBox/ConfirmButton");
		Assert.Equal("You have bought Royal Crown.", Popup());
		Click("PopupBox/ConfirmMsgButton");
		Assert.Equal("You have 0 Crystals", GameObject.Find(Root + "ShopPanel/CrystalsLabel").GetComponent<UILabel>().text);

		// After the restart, the spent crystals and the bought item at level 40 in the first bag
		// slot must load back.
		Restart();
		Assert.Equal(0, PlayerProfile.Instance.Crystals);
		Assert.Equal(6, PlayerProfile.Instance.InventoryItems[0].itemId);
		Assert.Equal(40, PlayerProfile.Instance.InventoryItems[0].itemLevel);
	}

	[Fact]
	public void AchievementRowsShowProgressAndTheLoginWarning() {
		Guest();
		// After three dragon kills, the first-kill row is claimed and green, and the 50-dragon row
		// reads 3 / 50 and is not claimed.
		for (int i = 0; i < 3; i++) GlobalManager.Instance.AddKill("Dragon");
		string shown = Click("MainPanel/AchievementsButton") + Run("show");
		Assert.Contains("AchievementItem0/ItemDescription 'Kill your first enemy.'", shown);
		Assert.True(Shown(Root + "AchievementsPanel/ScrollView/AchievementItem0/Claimed"));
		Assert.Equal(Color.green, GameObject.Find(Root + "AchievementsPanel/ScrollView/AchievementItem0/ItemName").GetComponent<UILabel>().color);
		Assert.Contains("AchievementItem3/ItemDescription 'Kill 50 dragons. (3 / 50)'", shown);
		Assert.Contains("AchievementItem2/Reward 'Reward\\n\\n       2,000'", shown);
		Assert.False(Shown(Root + "AchievementsPanel/ScrollView/AchievementItem3/Claimed"));
		// A guest sees the login prompt over the achievements, and Cancel hides it.
		Assert.True(Shown(Root + "AchievementsPanel/ZendeVexLoginPopupAchievementsPanel"));
		Click("AchievementsPanel/ZendeVexLoginPopupAchievementsPanel/CancelButton");
		Assert.False(Shown(Root + "AchievementsPanel/ZendeVexLoginPopupAchievementsPanel"));
	}

	[Fact]
	public void AchievementRewardsArePaidOnceFromTheProfileCounters() {
		Guest();
		GlobalManager.Instance.AddKill("Mage");
		GlobalManager.Instance.AddKill("Mage");
		GlobalManager.Instance.BuildTower("Arrow Tower");
		AchievementsManager.Achievement[] achievements = AchievementsManager.Instance.achievementItems;
		// Two kills count toward achievements 0 and 4 and one tower toward 6; rewards have put 100
		// crystals in the profile.
		Assert.Equal(2, achievements[0].progress);
		Assert.Equal(2, achievements[4].progress);
		Assert.Equal(1, achievements[6].progress);
		Assert.Equal(100, PlayerProfile.Instance.Crystals);

		Restart();
		// After the restart the same counters pay nothing again.
		Assert.Equal(100, PlayerProfile.Instance.Crystals);
		PlayerProfile.Instance.ReceiveCrystals(9900);
		GlobalManager.Instance.AddKill("Warrior");
		// 9900 brings the total to 10000, and one more kill pays another 1000 for 11000.
		Assert.Equal(11000, PlayerProfile.Instance.Crystals);
	}

	[Fact]
	public void OptionsAreSavedAndAppliedAtTheNextStart() {
		Guest();
		Click("MainPanel/OptionsButton", "OptionsPanel/LowQualityButton");
		Assert.True(Shown(Root + "OptionsPanel/LowQualityButton/Selected"));
		Assert.False(Shown(Root + "OptionsPanel/MediumQualityButton/Selected"));
		Run("slide " + Root + "OptionsPanel/VolumeSlider 0.25", "slide " + Root + "OptionsPanel/SensitivitySlider 0.9");
		// Volume applies at once; quality and sensitivity are checked after the restart.
		Assert.Equal(0.25f, AudioListener.volume);

		Restart();
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(0.25f, AudioListener.volume);
		string shown = Click("MainPanel/OptionsButton") + Run("show");
		Assert.Contains("ngui slider " + Root + "OptionsPanel/SensitivitySlider 0.9", shown);
		Assert.True(Shown(Root + "OptionsPanel/LowQualityButton/Selected"));
	}

	[Fact]
	public void ProfileButtonsGiveCrystalsUnlockAndReset() {
		Guest();
		// Each click gives 1000 crystals, so two give 2000.
		Click("MainPanel/CrystalsButton", "MainPanel/CrystalsButton");
		Assert.Equal(2000, PlayerProfile.Instance.Crystals);
		Click("MainPanel/UnlockAllButton");
		Assert.Equal(10, PlayerProfile.Instance.CampaignThreeProgressD3);
		Assert.True(GlobalManager.Instance.UnlockAll);
		// Reset zeroes the profile and deletes the saved keys, the username included.
		Click("MainPanel/ResetSaveButton");
		Assert.Equal(0, PlayerProfile.Instance.Crystals);
		Assert.Equal(0, PlayerProfile.Instance.CampaignThreeProgressD3);
		Assert.False(PlayerPrefs.HasKey("Username"));
		Assert.False(PlayerPrefs.HasKey("Crystals"));
	}

	[Fact]
	public void LinksOpenTheirPagesWithThePanelsCampaign() {
		StartMenu();
		// Each panel's link carries its own medium tag, and without a host page the source
		// parameter is empty.
		Run("click " + Root + "LoginPanel/Y8Button");
		Assert.StartsWith("http://www.y8.com/?utm_source=&utm_medium=g_loginmenu&utm_campaign=", Engine.LastOpenedURL);
		Run("click " + Root + "LoginPanel/GuestButton", "wait 2", "click " + Root + "MainPanel/Y8Button");
		Assert.Contains("utm_medium=g_mainmenu", Engine.LastOpenedURL);
		Click("MainPanel/PlayButton");
		Run("click " + Root + "LevelsPanel/Y8Button");
		Assert.Contains("utm_medium=g_campaignmenu", Engine.LastOpenedURL);
		Click("LevelsPanel/CampaignOneButton");
		Run("click " + Root + "CampaignOnePanel/Y8Button");
		Assert.Contains("utm_medium=g_levelmenu", Engine.LastOpenedURL);
		Click("CampaignOnePanel/BackButton", "LevelsPanel/BackButton");
		Run("click " + Root + "MainPanel/MoreGamesButton");
		Assert.Contains("utm_medium=g_moregames", Engine.LastOpenedURL);
		Run("click " + Root + "MainPanel/ZendeVexButton");
		Assert.Equal("http://www.id.net", Engine.LastOpenedURL);
	}

	[Fact]
	public void LinksNameTheHostPageAndAreOffOnListedDomains() {
		try {
			// The host page's domain fills the source parameter.
			Engine.AbsoluteURL = "https://games.example.org/towers";
			StartMenu();
			Run("click " + Root + "LoginPanel/MoreGamesButton");
			Assert.StartsWith("http://www.y8.com/?utm_source=games.example.org&", Engine.LastOpenedURL);

			// On this listed domain the other links open nothing, so the last opened address stays
			// the account one. The links' label and scale effect are off, while the button object
			// stays visible.
			Engine.AbsoluteURL = "https://www.y8.com/games/towers";
			StartMenu();
			Run("click " + Root + "LoginPanel/ZendeVexButton", "click " + Root + "LoginPanel/MoreGamesButton", "click " + Root + "LoginPanel/Y8Button");
			Assert.Equal("http://www.id.net", Engine.LastOpenedURL);
			Assert.False(Shown(Root + "LoginPanel/MoreGamesButton/Label"));
			Assert.False(GameObject.Find(Root + "LoginPanel/Y8Button").GetComponent<UIButtonScale>().enabled);
			Assert.True(Shown(Root + "LoginPanel/MoreGamesButton"));
		} finally {
			// Clears the host page so it does not stay set after this test.
			Engine.AbsoluteURL = string.Empty;
		}
	}

	[Fact]
	public void PopupCancelOkAndEscapeCloseItAndShowThePanelAgain() {
		Guest();
		PlayerProfile.Instance.ReceiveCrystals(1000);
		// The buy confirmation has Cancel instead of the single OK button, and the shop is hidden
		// while the popup is up.
		Click("MainPanel/ShopButton", "ShopPanel/ScrollView/ShopPanelBuyItem0/BuyButton");
		Assert.True(Shown(Root + "PopupBox/CancelButton"));
		Assert.False(Shown(Root + "PopupBox/ConfirmMsgButton"));
		Assert.False(Shown(Root + "ShopPanel"));
		Click("PopupBox/CancelButton");
		Assert.True(Shown(Root + "ShopPanel"));
		Assert.False(Shown(Root + "PopupBox"));
		Assert.Equal(1000, PlayerProfile.Instance.Crystals);

		Click("ShopPanel/ScrollView/ShopPanelBuyItem0/BuyButton");
		// Escape closes the confirmation the same way Cancel does.
		Run("key Escape", "wait 1");
		Assert.True(Shown(Root + "ShopPanel"));
		Assert.False(Shown(Root + "PopupBox"));

		// Item 6's buy button gets a message-only popup, and its OK also brings the shop back with
		// the crystals unchanged.
		Click("ShopPanel/ScrollView/ShopPanelBuyItem6/BuyButton");
		Assert.True(Shown(Root + "PopupBox/ConfirmMsgButton"));
		Assert.False(Shown(Root + "PopupBox/ConfirmButton"));
		Click("PopupBox/ConfirmMsgButton");
		Assert.True(Shown(Root + "ShopPanel"));
		Assert.Equal(1000, PlayerProfile.Instance.Crystals);
	}
}
