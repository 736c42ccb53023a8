// Stand-in for the id.net SDK's Zendevex: accounts, key-value store, leaderboards and achievements in memory; no network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class Zendevex {
	public enum LeaderboardMode { Today, Last7Days, Last30Days, AllTime }

	public class User {
		static User s_current;
		string m_email = string.Empty, m_nickname = string.Empty;
		internal Account Account;

		// Logged out, this is a blank user whose Email and Nickname the login and register forms type into, starting from the ones saved locally.
		public static User Current {
			get { return s_current ?? (s_current = new User { Email = PlayerPrefs.GetString("ZendevexEmail"), Nickname = PlayerPrefs.GetString("ZendevexNickname") }); }
			internal set { s_current = value; }
		}
		public static bool LoggedIn() { return Current.Account != null; }

		public string Email { get { return m_email; } set { m_email = value ?? string.Empty; } }
		public string Nickname { get { return m_nickname; } set { m_nickname = value ?? string.Empty; } }
		public string Pid { get { return Account != null ? Account.Pid : string.Empty; } }
		public int BestScore { get { return Account != null ? I.Best(Account) : 0; } }
		public List<PlayerAchievement> Achievements { get; internal set; } = new List<PlayerAchievement>();

		public void SaveLocally() {
			PlayerPrefs.SetString("ZendevexEmail", Email);
			PlayerPrefs.SetString("ZendevexNickname", Nickname);
		}
	}

	internal class Account {
		public string Email, Password, Nickname, Pid;
		public readonly Dictionary<string, string> Store = new Dictionary<string, string>();
		public readonly List<PlayerAchievement> Achievements = new List<PlayerAchievement>();
	}

	class Posted { public string Table; public DateTime Date; public Account Account; public int Score; }

	// The server's side: kept for the whole run, across engine resets.
	static readonly List<Account> s_accounts = new List<Account>();
	static readonly List<Posted> s_scores = new List<Posted>();
	static Zendevex s_i;

	public static string AppId { get; private set; } = string.Empty;
	public static string SdkVersion { get { return "stand-in"; } }
	public string GameName { get; set; } = "YOUR_GAME_NAME";
	public ZendevexGui Gui { get; private set; }
	public Action<Exception> ClosedLoginRegister { get; set; }
	public Exception LoginRegisterException { get; set; }
	public string LeaderboardTable { get; set; }
	public List<Highscore> Highscores { get; private set; } = new List<Highscore>();
	public int LeaderboardPage { get; set; } = 1;
	public bool TimerLeaderboard { get; set; }
	public bool ReverseLeaderboard { get; set; }
	public LeaderboardMode LeaderboardModeValue { get; set; } = LeaderboardMode.AllTime;

	// Made on first use, and again when the engine was reset and destroyed the overlay: a new player, logged out.
	public static Zendevex I {
		get {
			if (s_i != null && s_i.Gui) return s_i;
			if (s_i != null) User.Current = null;
			s_i = new Zendevex();
			s_i.CreateGui();
			return s_i;
		}
	}

	// The overlay's object, dressed as the SDK's prefab would be. It wakes only once I and Gui are set, since its Awake calls back in.
	void CreateGui() {
		GameObject go = new GameObject("Zendevex");
		go.SetActive(false);
		Gui = go.AddComponent<ZendevexGui>();
		Gui.Skin = new GUISkin();
		Gui.loginButStyle = new GUIStyle();
		Gui.registerButStyle = new GUIStyle();
		Gui.linkStyle = new GUIStyle();
		Gui.responseStyle = new GUIStyle();
		Gui.leaderboardeStyle = new GUIStyle();
		Gui.leaderboardelinkStyle = new GUIStyle();
		Gui.CloseButtonTexture = Art("X", 25, 25);
		Gui.CompanyLogo = Art("id.net", 64, 32);
		Gui.LeftArrow = Art("<", 32, 32);
		Gui.RightArrow = Art(">", 32, 32);
		Gui.LoadingImage = Art("Loading", 60, 60);
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.SetActive(true);
	}

	static Texture2D Art(string name, int width, int height) {
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	public void Initialize(string appId, bool flag) { AppId = appId; }

	// ---- accounts ----
	public void AutoLogin(Action<User, Exception> cb) { Reply(cb, ApiError("Auto-login failed: there is no id.net session in a browser")); }

	// A failed login or registration is told on the form's status line, which stays open for another try; cb runs on success.
	public void Login(string email, string password, Action<User, Exception> cb) {
		Account account = Find(email);
		if (account == null || account.Password != password) { ApiError("Wrong email or password"); return; }
		LogIn(account);
		Reply(cb, null);
	}

	public void Register(string email, string password, string nickname, Action<User, Exception> cb) {
		email = (email ?? string.Empty).Trim();
		nickname = (nickname ?? string.Empty).Trim();
		string error = email.Length < 5 || !email.Contains("@") ? "Invalid email address"
			: password == null || password.Length < 5 ? "Password is too short"
			: nickname.Length < 2 ? "Nickname is too short"
			: Find(email) != null ? "Email address is already registered" : null;
		if (error != null) { ApiError(error); return; }
		Account account = new Account { Email = email, Password = password, Nickname = nickname, Pid = (1000 + s_accounts.Count + 1).ToString(CultureInfo.InvariantCulture) };
		s_accounts.Add(account);
		LogIn(account);
		Reply(cb, null);
	}

	public void Register(Action<Exception> cb) { LoginRegister(true, cb); }

	public void Logout(Action<Exception> cb) {
		User.Current = null;
		Reply(cb, null);
	}

	static Account Find(string email) { return s_accounts.Find(a => string.Equals(a.Email, (email ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase)); }

	// The typed password is dropped once it has served.
	void LogIn(Account account) {
		User.Current = new User { Account = account, Email = account.Email, Nickname = account.Nickname };
		Gui.PasswordField = string.Empty;
	}

	// ---- the overlay ----
	// Opens the form; cb runs once, when the overlay closes (CloseGui), with the error that LoginRegisterGuiCallback left, if any.
	public void LoginRegister(bool register, Action<Exception> cb) {
		ClosedLoginRegister = cb;
		LoginRegisterException = null;
		if (register) Open<ZendevexGui.RegisterState>();
		else Open<ZendevexGui.LoginState>();
	}

	// Opening a window cancels a close under way, whose ClosingState would otherwise end in ClosedState over it.
	void Open<TState>() where TState : ZendevexGui.GuiState {
		Gui.StopAllCoroutines();
		Gui.Cfsm.SetState<TState>();
	}

	// An open overlay goes through ClosingState, which ends in ClosedState, whose Enter calls this again and finds nothing left to do.
	// cb runs at once, while the overlay is still up, so the menu can queue its next panel behind it.
	public void CloseGui() {
		if (!(Gui.Cfsm.ActiveState is ZendevexGui.ClosedState) && !(Gui.Cfsm.ActiveState is ZendevexGui.ClosingState)) Gui.Cfsm.SetState<ZendevexGui.ClosingState>();
		Action<Exception> closed = ClosedLoginRegister;
		Exception exception = LoginRegisterException;
		ClosedLoginRegister = null;
		LoginRegisterException = null;
		if (closed != null) closed(exception);
	}

	// Logged out, the profile is a login whose close is the end of it.
	public void Profile(Action<Exception> cb) {
		if (!User.LoggedIn()) { LoginRegister(false, cb ?? delegate { }); return; }
		Open<ZendevexGui.ProfileState>();
		Reply(cb, null);
	}

	public void SecretWindow(Action<Exception> cb) {
		Open<ZendevexGui.SecretState>();
		Reply(cb, null);
	}

	public void Leaderboard() {
		LeaderboardPage = 1;
		Open<ZendevexGui.LeaderboardState>();
		RefreshLeaderboard();
	}

	public void DomInjection(string name, string url) { Application.OpenURL(url); }

	// ---- key-value store ----
	public void Get<T>(string key, Action<KeyValuePair<string, T>, Exception> cb) {
		string json = null;
		Exception e = !User.LoggedIn() ? ApiError("Not logged in")
			: !User.Current.Account.Store.TryGetValue(key, out json) ? ApiError("Key not found: " + key) : null;
		if (cb != null) cb(e == null ? new KeyValuePair<string, T>(key, JsonConvert.DeserializeObject<T>(json)) : default(KeyValuePair<string, T>), e);
	}

	public void Post<T>(string key, T value, Action<Exception> cb) {
		if (!User.LoggedIn()) { Reply(cb, ApiError("Not logged in")); return; }
		User.Current.Account.Store[key] = JsonConvert.SerializeObject(value);
		Reply(cb, null);
	}

	public void DeleteKey(string key, Action<Exception> cb) {
		if (!User.LoggedIn()) { Reply(cb, ApiError("Not logged in")); return; }
		Reply(cb, User.Current.Account.Store.Remove(key) ? null : ApiError("Key not found: " + key));
	}

	// The user's saved data, scores and unlocks for this game.
	public void DeleteAllProgress(Action<Exception> cb) {
		if (!User.LoggedIn()) { Reply(cb, ApiError("Not logged in")); return; }
		Account account = User.Current.Account;
		account.Store.Clear();
		s_scores.RemoveAll(p => p.Account == account);
		foreach (PlayerAchievement a in account.Achievements) a.HasUserUnlocked = false;
		RefreshLeaderboard();
		Reply(cb, null);
	}

	// ---- leaderboards: each player's best in the period, 10 to a page ----
	public void PostHighscore(int score, Action<Exception> cb) { PostHighscore(score, null, cb); }

	public void PostHighscore(int score, string table, Action<Exception> cb) {
		if (!User.LoggedIn()) { Reply(cb, ApiError("Not logged in")); return; }
		s_scores.Add(new Posted { Table = Board(table), Date = DateTime.Now, Account = User.Current.Account, Score = score });
		RefreshLeaderboard();
		Reply(cb, null);
	}

	public void RefreshLeaderboard() {
		DateTime now = DateTime.Now;
		DateTime from = LeaderboardModeValue == LeaderboardMode.Today ? now.Date
			: LeaderboardModeValue == LeaderboardMode.Last7Days ? now.AddDays(-7)
			: LeaderboardModeValue == LeaderboardMode.Last30Days ? now.AddDays(-30) : DateTime.MinValue;
		string table = Board(LeaderboardTable);
		IEnumerable<Posted> best = s_scores.Where(p => p.Table == table && p.Date >= from).GroupBy(p => p.Account).Select(g => Order(g).First());
		Highscores = Order(best).Skip((LeaderboardPage - 1) * 10).Take(10).Select(p => new Highscore {
			Nickname = p.Account.Nickname, Pid = p.Account.Pid, Score = p.Score, RDate = p.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
		}).ToList();
		if (Gui.Cfsm.ActiveState is ZendevexGui.LeaderboardState state) state.LeaderboardsUpdated(Highscores);
	}

	// Best first: the highest, or the lowest on a reversed board; the earlier of equal scores.
	IEnumerable<Posted> Order(IEnumerable<Posted> scores) { return ReverseLeaderboard ? scores.OrderBy(p => p.Score) : scores.OrderByDescending(p => p.Score); }

	internal int Best(Account account) {
		Posted best = Order(s_scores.Where(p => p.Account == account && p.Table == Board(LeaderboardTable))).FirstOrDefault();
		return best != null ? best.Score : 0;
	}

	static string Board(string table) { return table == null || table == "highscores" || table == "default" || table == "Default" ? "highscores" : table; }

	// ---- achievements: the game's list on id.net, as set for this user; nothing unlocks them here ----
	public void CacheAchievements() {
		User.Current.Achievements = User.LoggedIn() ? User.Current.Account.Achievements : new List<PlayerAchievement>();
		if (Gui.Cfsm.ActiveState is ZendevexGui.ListAchievementsState state) state.AchievementListUpdated(User.Current.Achievements);
	}

	// ---- replies ----
	// Every error goes to the overlay's status line, as the SDK's error path does, then to the caller.
	Exception ApiError(string message) {
		Exception e = new Exception(message);
		Gui.ApiException(e);
		return e;
	}

	static void Reply(Action<Exception> cb, Exception e) { if (cb != null) cb(e); }
	static void Reply(Action<User, Exception> cb, Exception e) { if (cb != null) cb(User.Current, e); }
}
