// The scenes and prefabs, built the way Unity's editor would have saved them: scene content only.
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// RegisterPrefabs must run first because RegisterGame attaches the coin to the GlobalManager
	/// prefab. RegisterGame must run before RegisterEditor because the editor loads the game's
	/// level object prefabs.
	/// </summary>
	public static void RegisterAll() {
		Engine.RegisterScene("MainMenu", MainMenu);
		RegisterPrefabs();
		RegisterGame();
		RegisterEditor();
	}

	static void RegisterPrefabs() {
		using (Engine.Assets()) {
			GameObject globalManager = new GameObject("GlobalManager");
			globalManager.AddComponent<GlobalManager>().towersDataResourceAsset = Resources.Load<TextAsset>("towers");
			globalManager.AddComponent<PlayerProfile>();
			globalManager.AddComponent<ItemsDataBase>();
			globalManager.AddComponent<AchievementsManager>();
			// The name under which RegisterGame and MainMenu load this object back.
			Engine.RegisterPrefab("GlobalManager", globalManager);
		}
	}

	// ---- building blocks ----
	// The camera tagged MainCamera, looking down at the scene from its position.
	static GameObject MainCamera(Vector3 position, Vector3 euler) {
		GameObject camera = new GameObject("Main Camera");
		// This tag is what makes Camera.main find the camera.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = position;
		camera.transform.rotation = Quaternion.Euler(euler);
		return camera;
	}

	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the root. SetParent keeps the local values, and the
		// local position is then set to x, y, 0.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static UILabel Label(GameObject parent, string name, string text) {
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Wires onClick to the named method on target, OnClick by default, and adds a UIButtonScale to
	/// every button; MainMenu later uses it to tag some of them.
	/// </summary>
	static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method = "OnClick") {
		GameObject go = Child(parent, name);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		go.AddComponent<UIButtonScale>();
		return go;
	}

	/// <summary>
	/// Returns the parent so the caller can keep adding to it.
	/// </summary>
	static GameObject Buttons(GameObject parent, MonoBehaviour target, params string[] names) {
		foreach (string name in names) Button(parent, name, target);
		return parent;
	}

	/// <summary>
	/// Every panel starts inactive.
	/// </summary>
	static UIWindow Panel(GameObject root, string name) {
		GameObject go = Child(root, name);
		UIWindow window = go.AddComponent<UIWindow>();
		go.SetActive(false);
		return window;
	}

	/// <summary>
	/// Wires onChange to the named method on target.
	/// </summary>
	static UISlider Slider(GameObject parent, string name, MonoBehaviour target, string method) {
		UISlider slider = Child(parent, name).AddComponent<UISlider>();
		slider.onChange.Add(new EventDelegate(target, method));
		return slider;
	}

	/// <summary>
	/// A list row template made of a background sprite, an item texture and one empty label per
	/// name given.
	/// </summary>
	static GameObject Row(GameObject parent, string name, params string[] labels) {
		GameObject row = Child(parent, name);
		Child(row, "Background").AddComponent<UISprite>();
		Child(row, "ItemTexture").AddComponent<UITexture>();
		foreach (string label in labels) Label(row, label, string.Empty);
		return row;
	}

	// ---- MainMenu ----
	static void MainMenu() {
		// The menu camera sits at the origin with no rotation.
		MainCamera(Vector3.zero, Vector3.zero);
		WebCheckGameObject webCheck = new GameObject("WebCheck").AddComponent<WebCheckGameObject>();

		GameObject root = new GameObject("UI Root (2D)");
		root.AddComponent<UIRoot>();
		// The menu gets the GlobalManager prefab registered by RegisterPrefabs.
		MainMenu menu = root.AddComponent<MainMenu>();
		menu.globalManagerPrefab = (GameObject)Resources.Load("GlobalManager");
		Child(root, "Camera").AddComponent<Camera>();
		// The NGUI camera hides while the id.net overlay is up.
		root.transform.Find("Camera").gameObject.AddComponent<NGUICameraZendeVexGUI>();
		menu.introMusic = new[] { new AudioClip { name = "intro" } };
		menu.messageSound = new[] { new AudioClip { name = "question" }, new AudioClip { name = "message" } };
		menu.buttonClickSound = new AudioClip { name = "click" };
		menu.campaignClickSound = new AudioClip { name = "campaign click" };
		menu.equipSound = new AudioClip { name = "equip" };

		menu.loginPanel = Panel(root, "LoginPanel");
		Buttons(menu.loginPanel.gameObject, menu, "LoginButton", "RegisterButton", "GuestButton", "Y8Button", "ZendeVexButton");
		GameObject moreGamesLogin = Button(menu.loginPanel.gameObject, "MoreGamesButton", menu, "ClickedMoreGames");

		menu.mainPanel = Panel(root, "MainPanel");
		GameObject main = Buttons(menu.mainPanel.gameObject, menu, "PlayButton", "SkillsButton", "OptionsButton", "InventoryButton",
			"ShopButton", "AchievementsButton", "LeaderboardButton", "EditorButton", "ResetSaveButton", "UnlockAllButton", "CrystalsButton", "Y8Button", "ZendeVexButton");
		menu.mainPanelLoginButton = Button(main, "LoginButton", menu);
		menu.welcomeLabelMainPanel = Label(Child(main, "Welcome"), "WelcomeLabel", "Welcome ");
		GameObject moreGamesMain = Button(main, "MoreGamesButton", menu, "ClickedMoreGames");
		// Both more-games buttons, on the login and main panels, are handed to WebCheckGameObject
		// and given the same label.
		webCheck.MoreGames = new[] { moreGamesLogin, moreGamesMain };
		foreach (GameObject moreGames in webCheck.MoreGames) Label(moreGames, "Label", "More Games");

		menu.levelSelectPanel = Panel(root, "LevelsPanel");
		GameObject levels = Buttons(menu.levelSelectPanel.gameObject, menu, "BackButton", "DifficultyButton", "Y8Button");
		// Each campaign button carries both a Locked and an Unlocked label.
		foreach (string name in new[] { "CampaignOneButton", "CampaignTwoButton", "CampaignThreeButton" }) {
			GameObject button = Button(levels, name, menu);
			Label(button, "Locked", "Locked");
			Label(button, "Unlocked", "Unlocked");
		}
		menu.campaignSelectHardDifTextObj = Label(levels, "HardText", "Hard").gameObject;
		menu.campaignSelectImpossibleDifTextObj = Label(levels, "ImpossibleText", "Impossible").gameObject;

		// Campaigns one and two get 20 level buttons and campaign three gets 10; each panel is
		// also its own buttons root.
		menu.campaignOnePanel = CampaignPanel(root, "CampaignOnePanel", menu, 20);
		menu.campaignOneButtonsRoot = menu.campaignOnePanel.gameObject;
		menu.campaignTwoPanel = CampaignPanel(root, "CampaignTwoPanel", menu, 20);
		menu.campaignTwoButtonsRoot = menu.campaignTwoPanel.gameObject;
		menu.campaignThreePanel = CampaignPanel(root, "CampaignThreePanel", menu, 10);
		menu.campaignThreeButtonsRoot = menu.campaignThreePanel.gameObject;

		menu.inventoryPanel = Panel(root, "InventoryPanel");
		GameObject inventory = Buttons(menu.inventoryPanel.gameObject, menu, "BackButton", "ShopButton", "UnEquipButton");
		menu.inventoryEquipButton = Button(inventory, "EquipButton", menu);
		menu.inventorySellButton = Button(inventory, "SellButton", menu);
		menu.inventoryPlayButton = Button(inventory, "PlayButton", menu);
		// Looked up by name because Buttons returns only the parent.
		menu.inventoryUnEquipButton = inventory.transform.Find("UnEquipButton").gameObject;
		menu.inventoryFlagItem = Child(inventory, "ItemInfo");
		Child(menu.inventoryFlagItem, "Texture").AddComponent<UITexture>();
		Label(menu.inventoryFlagItem, "Title", string.Empty);
		Label(menu.inventoryFlagItem, "Text", string.Empty);
		menu.inventoryFlagDesc = Child(inventory, "ItemHelp");
		Label(menu.inventoryFlagDesc, "Text", string.Empty);
		menu.inventoryEquippedSlotsRoot = Child(inventory, "EquippedSlots");
		// Four equipped slots in a row at y 1.5, with x running from -1.5 to 1.5 in steps of 1.
		for (int i = 0; i < 4; i++) Child(menu.inventoryEquippedSlotsRoot, "Slot" + i, -1.5f + i, 1.5f);
		menu.inventoryUnequippedSlotsRoot = Child(inventory, "InventorySlots");
		// Sixteen slots in a 4 by 4 grid: x = -1.5 + i % 4 and y = -i / 4 with integer division,
		// so slot 5 sits at -0.5, -1 and slot 15 at 1.5, -3.
		for (int i = 0; i < 16; i++) Child(menu.inventoryUnequippedSlotsRoot, "Slot" + i, -1.5f + i % 4, -i / 4);
		menu.itemsRoot = Child(inventory, "Items");
		// The item icon and its highlight are built inside the Engine.Assets() scope and handed to
		// the menu as itemInterfacePrefab without being registered by name.
		using (Engine.Assets()) {
			GameObject icon = new GameObject("ItemIcon");
			icon.AddComponent<UITexture>();
			icon.AddComponent<NGUIDragItem>();
			Child(icon, "Highlight").AddComponent<UITexture>();
			menu.itemInterfacePrefab = icon;
		}

		menu.shopPanel = Panel(root, "ShopPanel");
		GameObject shop = Buttons(menu.shopPanel.gameObject, menu, "BackButton", "InventoryButton", "PlayButton");
		menu.shopCrystalsLabel = Label(shop, "CrystalsLabel", string.Empty);
		GameObject shopScroll = Child(shop, "ScrollView");
		shopScroll.AddComponent<UIScrollView>();
		// One shop row template with a Buy button carrying one label per price.
		menu.shopElement = Row(shopScroll, "ShopPanelBuyItem", "ItemName", "ItemDescription");
		GameObject buy = Button(menu.shopElement, "BuyButton", menu);
		foreach (string price in new[] { "1000", "3000", "10000", "30000" }) Label(buy, price, price);

		menu.achievementsPanel = Panel(root, "AchievementsPanel");
		GameObject achievements = Buttons(menu.achievementsPanel.gameObject, menu, "BackButton", "InventoryButton", "PlayButton");
		GameObject achievementScroll = Child(achievements, "ScrollView");
		achievementScroll.AddComponent<UIScrollView>();
		// The achievement row adds a Reward label and a Claimed label that reads "Completed".
		menu.achievementElement = Row(achievementScroll, "AchievementItem", "ItemName", "ItemDescription", "Reward");
		Label(menu.achievementElement, "Claimed", "Completed");
		// A login popup inside the achievements panel, with Login and Cancel buttons and a message
		// label.
		menu.achievementWarningPopup = Buttons(Child(achievements, "ZendeVexLoginPopupAchievementsPanel"), menu, "LoginButton", "CancelButton");
		Label(menu.achievementWarningPopup, "Message", "Log in to id.net to keep your achievements.");

		menu.optionsPanel = Panel(root, "OptionsPanel");
		GameObject options = Buttons(menu.optionsPanel.gameObject, menu, "BackButton");
		menu.optionsLowQualityButton = Button(options, "LowQualityButton", menu);
		menu.optionsMediumQualityButton = Button(options, "MediumQualityButton", menu);
		menu.optionsHighQualityButton = Button(options, "HighQualityButton", menu);
		// Each quality button gets a Selected label.
		foreach (GameObject quality in new[] { menu.optionsLowQualityButton, menu.optionsMediumQualityButton, menu.optionsHighQualityButton })
			Label(quality, "Selected", "Selected");
		menu.optionsVolumeSlider = Slider(options, "VolumeSlider", menu, "OnVolumeSliderValueChange");
		menu.optionsSensitivitySlider = Slider(options, "SensitivitySlider", menu, "OnSensitivitySliderValueChange");

		menu.difficultyPanel = Panel(root, "DifficultyPanel");
		GameObject difficulty = Buttons(menu.difficultyPanel.gameObject, menu, "CancelButton");
		// Each difficulty button gets both a Selected and a Not selected label.
		foreach (string name in new[] { "NormalButton", "HardButton", "ImpossibleButton" }) {
			GameObject button = Button(difficulty, name, menu);
			Label(button, "Selected", "Selected");
			Label(button, "Normal", "Not selected");
		}

		menu.loadingPanel = Panel(root, "LoadingPanel");
		Label(menu.loadingPanel.gameObject, "Label", "Loading...");
		menu.skillsPanel = Panel(root, "SkillsPanel");
		menu.exitPanel = Panel(root, "ExitPanel");
		menu.zendeVexPanel = Panel(root, "ZendeVexPanel");

		// The shared popup has Cancel, Confirm and ConfirmMsg buttons plus an empty Message label.
		menu.popupBoxRoot = Buttons(Child(root, "PopupBox"), menu, "CancelButton", "ConfirmButton", "ConfirmMsgButton");
		Label(menu.popupBoxRoot, "Message", string.Empty);

		// The logo and more-games buttons carry the tag that WebCheckGameObject looks for.
		foreach (UIButtonScale scale in root.GetComponentsInChildren<UIButtonScale>(true))
			if (scale.name == "Y8Button" || scale.name == "MoreGamesButton") scale.tag = "Y8Scale";
	}

	/// <summary>
	/// Builds a hidden campaign panel with its navigation buttons and the given number of level
	/// buttons.
	/// </summary>
	static UIWindow CampaignPanel(GameObject root, string name, MonoBehaviour menu, int levels) {
		UIWindow panel = Panel(root, name);
		// Only campaign one has a Play button: the other panels would take its name for a level number.
		if (name == "CampaignOnePanel") Button(panel.gameObject, "PlayButton", menu);
		Buttons(panel.gameObject, menu, "BackButton", "InventoryButton", "ShopButton", "Y8Button");
		// Level buttons are named Button1 to ButtonN, counting from 1, and each shows its number
		// and a Locked label; the last one in campaign three is Button10.
		for (int i = 1; i <= levels; i++) {
			GameObject button = Button(panel.gameObject, "Button" + i, menu);
			Child(button, "Background").AddComponent<UISprite>();
			Label(button, "Label", i.ToString());
			Label(button, "Locked", "Locked");
		}
		return panel;
	}
}
