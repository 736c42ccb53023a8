using UnityEngine;

/// <summary>
/// The state of the level in play: resources, lives, the enemies alive, the difficulty factor and
/// the tutorials; and the level's end. Victory, when the waves report it, completes the level in
/// the profile, writes its score and gives an item; defeat comes when the lives run out. Either
/// way the game returns to the main menu.
/// </summary>
public class GameHandler : MonoBehaviour {

	public static GameHandler instance;

	public int lives = 20;
	/// <summary>
	/// Resource 0 is gold.
	/// </summary>
	public int[] resources = new int[] { 100 };
	public int enemiesAlive = 0;
	/// <summary>
	/// Multiplies the health and shield of the enemies the waves spawn.
	/// </summary>
	public int levelDifficultyFactor = 1;
	public GameObject[] tutorials = new GameObject[0];
	public UILabel livesLabel;
	public UILabel resourcesLabel;
	public float returnToMenuDelay = 3.0f;

	public bool LevelEnded { get; private set; }

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// The level starts with the tower table boosted by the equipped items.
	/// </summary>
	void Start () {
		if (GlobalManager.Instance) {
			GlobalManager.Instance.PopulateAbilitiesFromEquippedItems();
		}
	}

	void OnDestroy () {
		if (instance == this) {
			instance = null;
		}
	}

	void Update () {
		if (livesLabel) {
			livesLabel.text = lives.ToString();
		}
		if (resourcesLabel) {
			resourcesLabel.text = resources[0].ToString();
		}
	}

	public static void SetStartLevelResources (int amount) {
		instance.resources[0] = amount;
	}

	/// <summary>
	/// Adds amount to the resource at index.
	/// </summary>
	public static void SetResources (int index, int amount) {
		instance.resources[index] += amount;
	}

	public static void SetLevelDifficultyFactor (int factor) {
		instance.levelDifficultyFactor = factor;
	}

	/// <summary>
	/// Shows tutorial idx and hides the others.
	/// </summary>
	public void DoTutorial (int idx) {
		if (idx < 0 || idx >= tutorials.Length) {
			Debug.LogWarning("No tutorial " + idx);
			return;
		}
		for (int i = 0; i < tutorials.Length; i++) {
			NGUITools.SetActive(tutorials[i], i == idx);
		}
		Debug.Log("Tutorial " + idx);
	}

	public void EnemyKilled (Properties enemy) {
		enemiesAlive--;
		if (GlobalManager.Instance) {
			GlobalManager.Instance.AddKill(enemy.type);
		}
	}

	/// <summary>
	/// An enemy at the end of its path costs a life and leaves the field.
	/// </summary>
	public void EnemyReachedEnd (GameObject enemy) {
		enemiesAlive--;
		PoolManager.Pools["Enemies"].Despawn(enemy);
		if (LevelEnded) {
			return;
		}
		lives--;
		Debug.Log(enemy.name + " reached the end: " + lives + " lives left");
		if (lives <= 0) {
			Defeat();
		}
	}

	public void Victory () {
		if (LevelEnded) {
			return;
		}
		LevelEnded = true;
		Debug.Log("Victory! The level is won with " + lives + " lives left");
		PlayerProfile profile = PlayerProfile.Instance;
		if (profile) {
			bool advanced = profile.OnCompleteCurrentLevel();
			int levelIndex = GetLevelIndex(profile);
			int scoreIndex = profile.SelectedDifficulty * 50 + levelIndex;
			int score = lives * 100 + resources[0];
			profile.levelScores[scoreIndex] = Mathf.Max(profile.levelScores[scoreIndex], score);
			GiveReward(profile, levelIndex);
			GlobalManager.Instance.showInventoryMsg = true;
			if (advanced && profile.GetSelectedCampaignProgress() >= PlayerProfile.GetMaxLevelsFromCampaignType(profile.SelectedCampaign)) {
				GlobalManager.Instance.OnCompleteCampaign(profile.SelectedCampaign);
				// The last campaign won unlocks the next difficulty.
				if (profile.SelectedCampaign == 2 && profile.SelectedDifficulty < 2) {
					GlobalManager.Instance.unlockedDifficultyMsg = true;
				}
			}
			GlobalManager.Instance.SaveData();
		}
		Invoke("ReturnToMenu", returnToMenuDelay);
	}

	void Defeat () {
		LevelEnded = true;
		Debug.Log("Defeat! No lives left");
		Invoke("ReturnToMenu", returnToMenuDelay);
	}

	void ReturnToMenu () {
		LoadLevel.Load("MainMenu");
	}

	/// <summary>
	/// The level's place among the 50 levels of a difficulty: campaign one 0-19, two 20-39,
	/// three 40-49.
	/// </summary>
	int GetLevelIndex (PlayerProfile profile) {
		int index = profile.SelectedLevel;
		for (int c = 0; c < profile.SelectedCampaign; c++) {
			index += PlayerProfile.GetMaxLevelsFromCampaignType(c);
		}
		return index;
	}

	/// <summary>
	/// A random item of a level that grows with the level and the difficulty: items of level 1 to
	/// 11 for the first normal level, up to 99 to 100 at the end.
	/// </summary>
	void GiveReward (PlayerProfile profile, int levelIndex) {
		ItemsDataBase db = ItemsDataBase.Instance;
		int minLevel = 1 + levelIndex * 2;
		int maxLevel = Mathf.Min(minLevel + 10 * (1 + profile.SelectedDifficulty), 100);
		Item item = db.GetRandomItem(minLevel, maxLevel);
		if (item == null) {
			return;
		}
		int itemLevel = db.GetRandomLevelFromItem(item, minLevel, maxLevel);
		if (profile.ReceiveItem(item.ID, itemLevel) != -1) {
			Debug.Log("Reward: " + item.Name + " (level " + itemLevel + ")");
		} else {
			Debug.Log("Reward lost: the inventory is full");
		}
	}
}
