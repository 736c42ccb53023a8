/*
 * Drives the Zendevex overlay, a window state machine whose ActiveState and StatusText the tests
 * read through Overlay and Status, both from menu buttons and from direct calls on Zendevex.I.
 * Input reaches it as clicks at fixed screen positions, typed text, gui clicks by label and key
 * chords queued on IMGUIHost, and IMGUIHost.Controls lists what was drawn. Accounts persist across
 * tests, so each test registers a fresh address from NewEmail. The profile tests compare
 * PlayerPrefs and PlayerProfile with the PlayerData stored online under the key PlayerData.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The id.net overlay, login and register through it, and the online profile.
public class IdNetTests : Player {
	const string Root = "UI Root (2D)/";

	// Accounts live for the whole run, so each test makes its own.
	static string NewEmail() { return "p" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com"; }

	/// <summary>
	/// The Title of the active state tells which form is open, and the ClosingState and ClosedState
	/// types tell whether the overlay is shutting or shut.
	/// </summary>
	static ZendevexGui.GuiState Overlay { get { return Zendevex.I.Gui.Cfsm.ActiveState; } }
	static string Status { get { return Zendevex.I.Gui.StatusText; } }

	/// <summary>
	/// Matches a control in IMGUIHost.Controls by kind and exact text.
	/// </summary>
	static bool Drawn(string kind, string text) { return IMGUIHost.Controls.Any(c => c.kind == kind && c.text == text); }

	// Clicks the overlay's text fields from the top down and types into each, as a player would.
	void Fill(params string[] texts) {
		// 417 is the top field's y and each later field is 40 lower, so three texts go to 417, 377
		// and 337; 377 is the password field on the login form.
		int y = 417;
		foreach (string text in texts) { Run("mouse 670 " + y, "type " + text); y -= 40; }
	}

	// A key with Shift held (and Ctrl and Alt if asked): the host's key command sends no modifiers.
	static void Chord(KeyCode key, bool controlAlt = false) {
		IMGUIHost.QueueEvent(new Event { type = EventType.KeyDown, keyCode = key, shift = true, control = controlAlt, alt = controlAlt });
		Engine.Step();
	}

	void RegisterFromTheMenu(string email, string nickname) {
		StartMenu();
		Run("click " + Root + "LoginPanel/RegisterButton", "wait 1");
		// The order matches the register form's fields: email, nickname, then password.
		Fill(email, nickname, "secret1");
		Run("gui REGISTER", "wait 1");
	}

	/// <summary>
	/// Relies on the Get callback having run before the method returns, otherwise data stays null.
	/// It returns the error so a test can check for Key not found after a reset.
	/// </summary>
	static Exception Stored(out PlayerProfile.PlayerData data) {
		PlayerProfile.PlayerData value = null;
		Exception error = null;
		Zendevex.I.Get<PlayerProfile.PlayerData>("PlayerData", (kv, e) => { value = kv.Value; error = e; });
		data = value;
		return error;
	}

	[Fact]
	public void LoginFormTellsAWrongPasswordThenLogsInAndTheMenuGreets() {
		string email = NewEmail();
		// The account is made and logged out through the API, so the form test starts logged out
		// with a known password.
		Zendevex.I.Register(email, "secret1", "Lena", null);
		Zendevex.I.Logout(null);
		StartMenu();
		Run("click " + Root + "LoginPanel/LoginButton", "wait 1");
		Assert.Equal("Login", Overlay.Title);
		Run("gui Forgot Password?");
		Assert.Equal("https://www.id.net/accounts/password/new", Engine.LastOpenedURL);

		Fill(email, "wrong1");
		Run("gui LOGIN");
		Assert.Equal("Wrong email or password.. Please try again.", Status);
		Assert.Equal("Login", Overlay.Title);

		// Clicking y 377 focuses the password field, and six backspaces erase wrong1 before the
		// right password is typed.
		Run("mouse 670 377");
		for (int i = 0; i < 6; i++) Run("key Backspace");
		Run("type secret1", "gui LOGIN", "wait 1");
		Assert.True(Zendevex.User.LoggedIn());
		Assert.True(Shown(Root + "MainPanel"));
		Assert.Equal("Welcome, Lena", GameObject.Find(Root + "MainPanel/Welcome/WelcomeLabel").GetComponent<UILabel>().text);
		Assert.Equal("Lena", GlobalManager.Instance.PlayerName);
	}

	[Fact]
	public void GuestRegistersFromTheMainPanelAndIsGreeted() {
		StartMenu();
		Run("click " + Root + "LoginPanel/GuestButton", "wait 2", "click " + Root + "MainPanel/LoginButton", "wait 1", "gui Create an Account");
		Assert.Equal("Register", Overlay.Title);
		// REGISTER is drawn disabled before any field is filled.
		Assert.Contains(IMGUIHost.Controls, c => c.text == "REGISTER" && !c.enabled);

		string email = NewEmail();
		Fill(email, "Rico", "secret1");
		// Shift+P while the register form is open must not leave the form.
		Chord(KeyCode.P);
		Assert.Equal("Register", Overlay.Title);
		Run("gui REGISTER", "wait 1");
		Assert.True(Shown(Root + "MainPanel"));
		Assert.Equal("Welcome, Rico", GameObject.Find(Root + "MainPanel/Welcome/WelcomeLabel").GetComponent<UILabel>().text);
		Assert.Equal(email, PlayerPrefs.GetString("ZendevexEmail"));
		Assert.False(Shown(Root + "MainPanel/LoginButton"));
	}

	[Fact]
	public void ProfileWindowShowsTheAccountAndLogsOut() {
		string email = NewEmail();
		RegisterFromTheMenu(email, "Pavel");
		// For a logged-in player Shift+P opens the profile window, which shows the email and
		// nickname but no password field.
		Chord(KeyCode.P);
		Run("wait 0.1");
		Assert.Equal("PROFILE", Overlay.Title);
		Assert.True(Drawn("TextField", email));
		Assert.True(Drawn("TextField", "Pavel"));
		Assert.DoesNotContain(IMGUIHost.Controls, c => c.kind == "PasswordField");
		// With the email field focused, Shift+L must not log out; the Escape test shows the same
		// chord logging out once the overlay is closed.
		Run("mouse 670 417");
		Chord(KeyCode.L);
		Assert.True(Zendevex.User.LoggedIn());

		Run("gui LOGOUT");
		Assert.False(Zendevex.User.LoggedIn());
		// Logout first passes through ClosingState, is closed after a second and returns to
		// MainPanel; Escape then goes back to LoginPanel.
		Assert.IsType<ZendevexGui.ClosingState>(Overlay);
		Run("wait 1");
		Assert.IsType<ZendevexGui.ClosedState>(Overlay);
		Assert.True(Shown(Root + "MainPanel"));
		Run("key Escape", "wait 1");
		Assert.True(Shown(Root + "LoginPanel"));
		Assert.False(GlobalManager.Instance.isLoggedIn);
	}

	[Fact]
	public void LeaderboardShowsTheSavedTotalScoreWithPagesModesAndProfileLinks() {
		// Other players, posted above any score a level gives, so they take the first twelve ranks of the main board.
		for (int i = 1; i <= 12; i++) {
			Zendevex.I.Register(NewEmail(), "secret1", "Rival" + i, null);
			Zendevex.I.PostHighscore(1000000 + i * 100, null);
		}
		// The last rival registered, Rival12, holds the best score: 1000000 + 12 * 100 = 1001200.
		string topPid = Zendevex.User.Current.Pid;
		Zendevex.I.Logout(null);
		string nickname = "Me" + Guid.NewGuid().ToString("N").Substring(0, 6);
		RegisterFromTheMenu(NewEmail(), nickname);
		string myPid = Zendevex.User.Current.Pid;
		// The two level scores add up to the Personal Best of 550 (300 + 250) once SaveData has
		// run.
		PlayerProfile.Instance.levelScores[0] = 300;
		PlayerProfile.Instance.levelScores[1] = 250;
		GlobalManager.Instance.SaveData();
		Run("click " + Root + "MainPanel/LeaderboardButton", "wait 1");
		Assert.Equal("Leaderboard", Overlay.Title);
		Assert.True(Drawn("Label", "Personal Best: 550"));
		Assert.Equal(10, Zendevex.I.Highscores.Count);
		Assert.True(Drawn("Label", "1") && Drawn("Label", "1001200") && Drawn("Label", "10"));

		// Pages hold ten rows, so page 2 shows ranks 11 and 12 and the player's 550, with no next
		// button.
		Run("gui >");
		Assert.Equal(2, Zendevex.I.LeaderboardPage);
		Assert.True(Drawn("Label", "11") && Drawn("Label", "12") && Drawn("Label", "Page 2") && Drawn("Label", "550"));
		Assert.False(Drawn("Button", ">"));
		Run("gui " + nickname);
		Assert.Equal("https://www.id.net/profiles/" + myPid, Engine.LastOpenedURL);
		Run("gui <", "gui Today");
		Assert.Equal(Zendevex.LeaderboardMode.Today, Zendevex.I.LeaderboardModeValue);
		Assert.Equal(1, Zendevex.I.LeaderboardPage);
		Assert.Equal(10, Zendevex.I.Highscores.Count);

		Run("gui Rival12");
		Assert.Equal("https://www.id.net/profiles/" + topPid, Engine.LastOpenedURL);
		// With TimerLeaderboard on, 1001200 is shown as time: 1001 s is 16 minutes 41 seconds,
		// followed by the remaining 200.
		Zendevex.I.TimerLeaderboard = true;
		Run("wait 0.1");
		Assert.True(Drawn("Label", "TIME"));
		Assert.True(Drawn("Label", "16:41:200"));
		Run("gui X");
		Assert.False(Zendevex.I.TimerLeaderboard);
	}

	[Fact]
	public void LoggedOutLeaderboardOffersRegistration() {
		StartMenu();
		// A logged-out leaderboard offers REGISTER, and a successful registration closes the
		// overlay and shows MainPanel.
		Run("click " + Root + "LoginPanel/GuestButton", "wait 2", "click " + Root + "MainPanel/LeaderboardButton", "wait 1", "gui REGISTER", "wait 1");
		Assert.Equal("Register", Overlay.Title);
		Fill(NewEmail(), "Gus", "secret1");
		Run("gui REGISTER", "wait 1");
		Assert.True(Zendevex.User.LoggedIn());
		Assert.IsType<ZendevexGui.ClosedState>(Overlay);
		Assert.True(Shown(Root + "MainPanel"));
	}

	[Fact]
	public void AchievementsListCountsTheUnlockedOnes() {
		RegisterFromTheMenu(NewEmail(), "Ada");
		// The state is set directly and the cache rebuilt. An empty list gives the no-achievements
		// status, and with one of two unlocked the count reads 1 while the locked name is drawn
		// disabled.
		Zendevex.I.Gui.Cfsm.SetState<ZendevexGui.ListAchievementsState>();
		Zendevex.I.CacheAchievements();
		Assert.Equal("The developer has not set up any achievements.", Status);

		Zendevex.User.Current.Achievements.Add(new PlayerAchievement { achievement = "First Win", description = "Win a level.", HasUserUnlocked = true, DifficultyValue = PlayerAchievement.Difficulty.Easy });
		Zendevex.User.Current.Achievements.Add(new PlayerAchievement { achievement = "Hoarder", description = "Hold 10000 crystals.", DifficultyValue = PlayerAchievement.Difficulty.Hard });
		Zendevex.I.CacheAchievements();
		Run("wait 0.1");
		Assert.Equal("Congratulations! You have unlocked 1 achievement.", Status);
		Assert.True(Drawn("Label", "First Win") && Drawn("Label", "Unlocked") && Drawn("Label", "Easy"));
		Assert.Contains(IMGUIHost.Controls, c => c.text == "Hoarder" && !c.enabled);
		Assert.True(Drawn("Label", "Locked") && Drawn("Label", "Hard"));
	}

	[Fact]
	public void UserLevelsListOpensWithItsTitle() {
		StartMenu();
		// No login is needed for the user-levels list to open and show its loading status.
		Zendevex.I.Gui.Cfsm.SetState<ZendevexGui.ListUserLevelsState>();
		Run("wait 0.1");
		Assert.True(Drawn("Box", "User Levels"));
		Assert.Equal("Loading worldwide user maps...", Status);
	}

	[Fact]
	public void SecretWindowShowsTheAppAndDeletesAllProgress() {
		RegisterFromTheMenu(NewEmail(), "Sam");
		Zendevex.I.PostHighscore(900, null);
		Assert.Equal(900, Zendevex.User.Current.BestScore);
		// Shift+Ctrl+Alt+A opens the Secret Info window, which shows the app id.
		Chord(KeyCode.A, true);
		Run("wait 0.1");
		Assert.Equal("Secret Info", Overlay.Title);
		Assert.True(Drawn("TextField", "YOUR_ZENDEVEX_APP_ID"));

		PlayerProfile.PlayerData data;
		// Registration stored PlayerData, so this read has no error. Reset Progress deletes it,
		// clears the AchievementsClaimed pref and sets the best score to 0.
		Assert.Null(Stored(out data));
		Run("gui Reset Progress");
		Assert.False(PlayerPrefs.HasKey("AchievementsClaimed"));
		Assert.Contains("Key not found", Stored(out data).Message);
		Assert.Equal(0, Zendevex.User.Current.BestScore);
		Run("gui Logout");
		Assert.False(Zendevex.User.LoggedIn());
	}

	[Fact]
	public void OverlaySwitchesTheMenuPanelAndEscapeClosesIt() {
		RegisterFromTheMenu(NewEmail(), "Olga");
		Run("click " + Root + "MainPanel/LeaderboardButton", "wait 1");
		// While the overlay is open its panel replaces MainPanel and the UI camera is off; Escape
		// restores both and turns useGUILayout off.
		Assert.True(Shown(Root + "ZendeVexPanel"));
		Assert.False(Shown(Root + "MainPanel"));
		Camera nguiCamera = GameObject.Find(Root + "Camera").GetComponent<Camera>();
		Assert.False(nguiCamera.enabled);

		Run("key Escape", "wait 1");
		Assert.IsType<ZendevexGui.ClosedState>(Overlay);
		Assert.False(Zendevex.I.Gui.useGUILayout);
		Assert.True(Shown(Root + "MainPanel"));
		Assert.True(nguiCamera.enabled);
		Assert.Empty(IMGUIHost.Controls);

		// With the overlay closed, Shift+L logs the player out.
		Chord(KeyCode.L);
		Assert.False(Zendevex.User.LoggedIn());
	}

	[Fact]
	public void ClosingTheLoginFormEndsTheRequestOnTheLoginPanel() {
		StartMenu();
		Run("click " + Root + "LoginPanel/LoginButton", "wait 1");
		// waitingForServer holds while the login form is open. Closing the form ends the wait with
		// the serverResponse Error and leaves the player logged out on LoginPanel.
		Assert.True(GlobalManager.Instance.waitingForServer);
		Run("gui X", "wait 1");
		Assert.True(Shown(Root + "LoginPanel"));
		Assert.False(GlobalManager.Instance.waitingForServer);
		Assert.Equal("Error ", GlobalManager.Instance.serverResponse);
		Assert.False(GlobalManager.Instance.isLoggedIn);
	}

	[Fact]
	public void OnlineProfileIsPushedFirstThenMergedByMaximumSavedAndDeleted() {
		// These prefs are set before registering, so the first login pushes them as the online
		// profile: 500 crystals and item 3 at level 2, with AchievementsClaimed read back as 1.
		PlayerPrefs.SetInt("Crystals", 500);
		PlayerPrefs.SetInt("InventoryItemsID0", 3);
		PlayerPrefs.SetInt("InventoryItemsLVL0", 2);
		RegisterFromTheMenu(NewEmail(), "Pia");
		PlayerProfile.PlayerData online;
		Assert.Null(Stored(out online));
		Assert.Equal(500, online.Crystals);
		Assert.Equal(1, online.AchievementsClaimed);
		Assert.Equal(3, online.InventoryItems[0].itemId);

		// Another machine: fewer crystals, no item, but more kills.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Crystals", 200);
		PlayerPrefs.SetInt("EnemiesKilled", 7);
		// LoadData keeps the larger of each pair. Crystals come from online (500 over 200), kills
		// from local (7 over none), and the item level from online.
		GlobalManager.Instance.LoadData();
		PlayerProfile profile = PlayerProfile.Instance;
		Assert.Equal(500, profile.Crystals);
		Assert.Equal(7, profile.EnemiesKilled);
		Assert.Equal(2, profile.InventoryItems[0].itemLevel);
		Assert.True(profile.playerProfileLoadedOnline);

		GlobalManager.Instance.SaveData();
		Stored(out online);
		Assert.Equal(7, online.EnemiesKilled);
		// ResetAll(true) also deletes the online record, so the next read fails with Key not
		// found.
		profile.ResetAll(true);
		Assert.Contains("Key not found", Stored(out online).Message);
	}

	[Fact]
	public void CrystalsSpentAfterTheFirstOnlineLoginStaySpent() {
		// Buying shop item 0 spends all 1000 crystals. Reloading must keep 0 rather than the
		// larger 1000 pushed at registration, so the online copy must already show 0 as well.
		PlayerPrefs.SetInt("Crystals", 1000);
		RegisterFromTheMenu(NewEmail(), "Kai");
		Run("click " + Root + "MainPanel/ShopButton", "wait 1", "click " + Root + "ShopPanel/ScrollView/ShopPanelBuyItem0/BuyButton", "wait 1", "click " + Root + "PopupBox/ConfirmButton", "wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("Crystals"));
		GlobalManager.Instance.LoadData();
		Assert.Equal(0, PlayerProfile.Instance.Crystals);
	}
}
