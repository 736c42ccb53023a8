/*
 * Awake reads tower stats from a tab-separated text asset into towersDataBase.
 * PopulateAbilitiesFromEquippedItems then sums the properties of the player's equipped items into
 * abilities and builds towersData, bonus-adjusted copies of those rows that the tower lookups
 * read. Kills and tower builds pass through here so achievements are updated around each profile
 * change. Login runs as a coroutine that callers poll through waitingForServer and serverResponse.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GlobalManager : MonoBehaviour {
	public static GlobalManager Instance;
	public string serverRequestType = string.Empty;
	public string serverResponse = string.Empty;
	public bool isLoggedIn;
	public string PlayerName;

	public bool statisticsLoaded;
	public bool autologinCheck;
		
	public bool waitingForServer;
	
	public bool showMainMenuAd;
	public bool showRewardedVideo;

	public GameObject[] coinPrefabs;

	/// <summary>
	/// These are found by type once in Awake, so objects added later are not picked up.
	/// </summary>
	ItemsDataBase itemsDataBase;
	PlayerProfile playerProfile;
	AchievementsManager achievementsManager;

	[NonSerialized]
	public bool UnlockAll;

	public TextAsset towersDataResourceAsset;
		
	public bool showInventoryMsg;
	public bool unlockedDifficultyMsg;
	
	string towersDataResource = "towers";
	
	public class TowerDataEntry
	{
		public string name = string.Empty ;  // Name
		public string prefab = string.Empty ;  // Prefab
		public int level;       // Level
		public int price;      // Price
		public float radius;   // Radius
		public float dmg;      // Damage
		public float delay;    // Delay
		public int targets;    // Targets
		public float dps;      // DPS
	}
	
	/// <summary>
	/// Holds the raw rows from the asset, which change only in Awake, so towersData can be rebuilt
	/// from them any number of times.
	/// </summary>
	List<TowerDataEntry> towersDataBase = new List<TowerDataEntry>();
	/// <summary>
	/// Holds the adjusted copies, which stay empty until PopulateAbilitiesFromEquippedItems runs,
	/// so the lookups return null before that.
	/// </summary>
	List<TowerDataEntry> towersData = new List<TowerDataEntry> ();
	Dictionary<string, int> abilities = new Dictionary<string, int> ();
			        		        
	void Awake()
	{
		Instance = this;
		
		itemsDataBase = FindObjectOfType<ItemsDataBase> ();
		playerProfile = FindObjectOfType<PlayerProfile> ();
		achievementsManager = FindObjectOfType<AchievementsManager> ();
		
		towersDataBase.Clear ();
		towersData.Clear ();
		
		if (towersDataResourceAsset == null) {
			Debug.Log("[GlobalManager] towers data is null!");
			return;
		}

		char[] delimiters={'\t'};
		using (FastStringReader reader = new FastStringReader(towersDataResourceAsset.text))
		{
			bool done=false;
			while (!done)
			{
				string line = reader.ReadLine();
				if (line==null)
				{
					done=true;
					break;
				}

				string[] columns = line.Split(delimiters);
				// Skips blank lines, lines with an empty first cell, the header row whose first
				// cell is Name, and any row with fewer than nine columns.
				if ((columns.Length==0) || (columns[0].Length==0))
					continue;
				
				if (columns[0]=="Name")
					continue;
				
				if (columns.Length<9)
					continue;
				TowerDataEntry entry = new TowerDataEntry ();
				entry.name = columns[0];
				entry.prefab = columns[1];
				// Parse throws on bad text, which ends the load while keeping the rows already
				// added. Decimals are read with a point, whatever the current culture.
				entry.level = int.Parse (columns[2]);
				entry.price = int.Parse (columns[3]);
				entry.radius = float.Parse (columns[4], CultureInfo.InvariantCulture);
				entry.dmg = float.Parse (columns[5], CultureInfo.InvariantCulture);
				entry.delay = float.Parse (columns[6], CultureInfo.InvariantCulture);
				entry.targets = int.Parse (columns[7]);
				entry.dps = float.Parse (columns[8], CultureInfo.InvariantCulture);
				towersDataBase.Add(entry);
			}
		}
	} 

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Returns the first row whose prefab and level both match, or null.
	/// </summary>
	public TowerDataEntry GetTowerDataByPrefabNameAndLevel(string prefabName, int level) {
		TowerDataEntry entry = null;
		
		foreach (TowerDataEntry e in towersData) {
			if ((e.prefab.CompareTo (prefabName) == 0) && (e.level == level)) {
				entry = e;
				break;
			}
		}
		
		return entry;
	}
	
	public TowerDataEntry GetTowerDataByNameAndLevel(string name, int level) {
		TowerDataEntry entry = null;
		
		foreach (TowerDataEntry e in towersData) {
			if ((e.name.CompareTo (name) == 0) && (e.level == level)) {
				entry = e;
				break;
			}
		}
		
		return entry;
	}
	
	public GameItem MakeGameItem(int itemId, int itemLevel) {
		return new GameItem (itemsDataBase.GetItemById (itemId), itemLevel);
	}
	
	public void ClearAbilities ()
	{
		abilities.Clear ();
	}
	
	/// <summary>
	/// Values for the same name add up, so two items giving 10 each to one ability yield 20.
	/// </summary>
	public void AddAbility (string abilityName, int abilityValue)
	{
		if (!abilities.ContainsKey (abilityName)) {
			abilities.Add (abilityName, 0);
		}
		abilities [abilityName] += abilityValue;
	}
	
	public int GetAbility (string abilityName)
	{
		if (abilities.ContainsKey (abilityName)) {
			return abilities [abilityName];
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// Must run again after the equipped items change, because towersData is only rebuilt here.
	/// </summary>
	public void PopulateAbilitiesFromEquippedItems ()
	{
		ClearAbilities ();
		foreach (PlayerProfile.ProfileItem profileItem in playerProfile.EquipedItems) {
			if (profileItem.IsEmpty ())
				continue;
			
			GameItem gameItem = MakeGameItem (profileItem.itemId, profileItem.itemLevel);
			foreach (GameItemProperties gameProperty in gameItem.properties) {
				AddAbility (gameProperty.Name, gameProperty.Value);
			}
			
		}
		towersData.Clear ();
		
		// Each row is copied rather than edited, so repeated calls never stack bonuses on earlier
		// results.
		for (int i = 0; i < towersDataBase.Count; ++i) {
			TowerDataEntry entry = new TowerDataEntry();
			
			entry.name = towersDataBase[i].name;
			entry.prefab = towersDataBase[i].prefab; // specify the exact prefab (i.e. Arrow, or Arrow_1)
			entry.level = towersDataBase[i].level;
			entry.price = towersDataBase[i].price;
			entry.radius = towersDataBase[i].radius;
			entry.dmg = towersDataBase[i].dmg;
			entry.delay = towersDataBase[i].delay;
			entry.targets = towersDataBase[i].targets;
			entry.dps = towersDataBase[i].dps;
			
			// Ability values are whole percentages, and the general tower bonus adds to the one
			// named for this tower.
			float extraDamage = GetAbility("Towers Damage");
			float extraSpeed = GetAbility("Towers Speed");
			float extraRange = GetAbility("Towers Range");
			
			if (entry.name.CompareTo("Arrow Tower") == 0) {
				extraDamage += GetAbility("Arrow Tower Damage");
				extraSpeed += GetAbility("Arrow Tower Speed");
				extraRange += GetAbility("Arrow Tower Range");
			} 
			else if (entry.name.CompareTo("Multi Tower") == 0) {
				extraDamage += GetAbility("Multi Tower Damage");
				extraSpeed += GetAbility("Multi Tower Speed");
				extraRange += GetAbility("Multi Tower Range");
			}
			else if (entry.name.CompareTo("Cannon Tower") == 0) {
				extraDamage += GetAbility("Cannon Tower Damage");
				extraSpeed += GetAbility("Cannon Tower Speed");
				extraRange += GetAbility("Cannon Tower Range");
			}
			else if (entry.name.CompareTo("Ballista Tower") == 0) {
				extraDamage += GetAbility("Ballista Tower Damage");
				extraSpeed += GetAbility("Ballista Tower Speed");
				extraRange += GetAbility("Ballista Tower Range");
			}
			else if (entry.name.CompareTo("Flame Tower") == 0) {
				extraDamage += GetAbility("Flame Tower Damage");
				extraSpeed += GetAbility("Flame Tower Speed");
				extraRange += GetAbility("Flame Tower Range");
			}
			else if (entry.name.CompareTo("Frost Tower") == 0) {
				extraDamage += GetAbility("Frost Tower Damage");
				extraSpeed += GetAbility("Frost Tower Speed");
				extraRange += GetAbility("Frost Tower Range");
			}
			
			extraDamage *= 0.01f;
			extraSpeed *= 0.01f;
			extraRange *= 0.01f;
			
			// For example, damage 10 with a 25 bonus becomes 12.5. Delay 2 with a 25 speed bonus
			// becomes 2 divided by 1.25, or 1.6, so the tower fires more often. Radius 5 with a 10
			// bonus becomes 5.5.
			entry.dmg *= 1f + extraDamage;
			entry.delay /= 1f + extraSpeed;
			entry.radius *= 1f + extraRange;
			
			towersData.Add(entry);
		}
	}
	
	public void AddKill (string enemy)
	{
		// Progress is updated before the profile records the kill and checked after it.
		achievementsManager.UpdateAchievementsProgress ();
		
		playerProfile.AddKill (enemy);
		
		achievementsManager.CheckAchievements ();
	}
	
	public void BuildTower (string towerName)
	{
		achievementsManager.UpdateAchievementsProgress ();
		
		playerProfile.BuildTower (towerName);
		
		achievementsManager.CheckAchievements ();
	}
	
	public void OnCompleteCampaign (int campaignIdx)
	{
		achievementsManager.CheckAchievements ();
	}
	
	public void OnAchievementsClaim ()
	{
		achievementsManager.CheckAchievements ();
	}
	
	public void DebugPrintAbilities ()
	{
		Debug.Log ("Abilities: \n");
		foreach (KeyValuePair<string, int> a in abilities) {
			Debug.Log(a.Key + " = " + a.Value + "\n");
		}
	}
	
	public void SaveData ()
	{
		// Saves the profile, then posts the total score online only when the user is signed in to
		// the online service.
		playerProfile.SaveProfile (true);
		if (Zendevex.User.LoggedIn ()) {
			Zendevex.I.PostHighscore (playerProfile.GetTotalGameScore (), null);
		}
	}
	
	public void LoadData ()
	{
		playerProfile.LoadProfile (true);
	}
	
	public void ResetData ()
	{
	}
	
	public IEnumerator RequestRegisterData (string username, bool zendevexLogin, bool autologin, bool register) {
		// A new request stops every coroutine on this component, earlier requests included.
		if (waitingForServer) {
			StopAllCoroutines ();
		}
		ResetData ();
		waitingForServer = true;
		serverRequestType = "Register";
		// Callers should wait for waitingForServer to turn false before reading serverResponse and
		// isLoggedIn.
		autologinCheck=autologin;
		yield return new WaitForSeconds (0.1f); // zendevex callback not working if we wait
		if (zendevexLogin) {
			if (autologin) {
				Zendevex.I.AutoLogin ((Zendevex.User user, Exception autoLoginException) => {
					autologinCheck=false;
					// Starts as Error and becomes Success only when no exception came back and the
					// service reports a signed-in user.
					serverResponse = "Error ";
					if (autoLoginException!=null) Debug.LogError("Autologin failed,probably user not logged-in to https://www.id.net");
					else if (Zendevex.User.LoggedIn ()) {
						Debug.Log ("User logged in: Nickname " + Zendevex.User.Current.Nickname);
						PlayerName = Zendevex.User.Current.Nickname;
						isLoggedIn = true;
						serverResponse = "Success";
						Zendevex.I.CacheAchievements();
					}
					waitingForServer = false;
				});
			} else {
				Zendevex.I.LoginRegister (register, delegate(Exception loginRegisterException) {
					// Here Success depends only on the service reporting a signed-in user, whether
					// or not an exception was passed.
					serverResponse = "Error ";
					if (Zendevex.User.LoggedIn ()) {
						Debug.Log ("User logged in: Nickname " + Zendevex.User.Current.Nickname);
						PlayerName = Zendevex.User.Current.Nickname;
						isLoggedIn = true;
						serverResponse = "Success";
						Zendevex.I.CacheAchievements();
					}
					waitingForServer = false;
				});		
			}
			
		} else {
			// Without the online service, the given name is accepted at once and the request
			// finishes in this same step.
			PlayerName = username;
			isLoggedIn = true;
			serverResponse = "Success";
			waitingForServer = false;
			autologinCheck=false;
		}
	}
	
	public void LogOut() {
			// Signs out of the online service first, then clears the local login state.
			if (Zendevex.User.LoggedIn()) Zendevex.I.Logout(null);
			if (isLoggedIn) {
				ResetData();
				isLoggedIn = false;
				PlayerName = string.Empty;	
			}
	}
	
}
