/*
 * Keeps a fixed table of achievements, each tied to one profile counter, a requirement and a
 * crystal reward. UpdateAchievementsProgress copies the current counter values from
 * PlayerProfile.Instance into each entry's progress. CheckAchievements refreshes progress, pays
 * every reached and not yet flagged entry, and saves the profile once. Both methods return without
 * effect while no profile exists.
 */
using UnityEngine;

/// <summary>
/// The achievement list, with progress read from the player's profile counters. A reward is paid
/// in crystals once, when an achievement first reaches its requirement; the paid ones are kept in
/// PlayerPrefs so that nothing is paid twice.
/// </summary>
public class AchievementsManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it stays null until this component has woken and then points at the
	/// last instance that woke.
	/// </summary>
	public static AchievementsManager Instance;

	public enum Counter {
		EnemiesKilled,
		DragonsKilled,
		MagesKilled,
		WarriorsKilled,
		ArrowTowersBuilt,
		CampaignOneProgress,
		CampaignTwoProgress,
		CampaignThreeProgress,
		/// <summary>
		/// GetCounter reads this through its default branch, so a counter added without its own
		/// case there is read as crystals too.
		/// </summary>
		Crystals
	}

	[System.Serializable]
	public class Achievement {
		public string name;
		public string description;
		public Counter counter;
		/// <summary>
		/// Overwritten from the profile on each update rather than accumulated here.
		/// </summary>
		public int progress;
		public int requirementValue;
		public int rewardValue;

		public Achievement (string _name, string _description, Counter _counter, int requirement, int reward) {
			name = _name;
			description = _description;
			counter = _counter;
			requirementValue = requirement;
			rewardValue = reward;
		}
	}

	/// <summary>
	/// The name of each entry forms its PlayerPrefs key, so renaming an entry pays it again, and
	/// two entries with one name share a single flag.
	/// </summary>
	public Achievement[] achievementItems = new Achievement[] {
		new Achievement("First Blood", "Kill your first enemy.", Counter.EnemiesKilled, 1, 100),
		new Achievement("Slayer", "Kill 500 enemies.", Counter.EnemiesKilled, 500, 500),
		new Achievement("Exterminator", "Kill 5000 enemies.", Counter.EnemiesKilled, 5000, 2000),
		new Achievement("Dragon Hunter", "Kill 50 dragons.", Counter.DragonsKilled, 50, 500),
		new Achievement("Mage Bane", "Kill 100 mages.", Counter.MagesKilled, 100, 500),
		new Achievement("Warrior Breaker", "Kill 200 warriors.", Counter.WarriorsKilled, 200, 500),
		new Achievement("Archer", "Build 50 Arrow Towers.", Counter.ArrowTowersBuilt, 50, 300),
		new Achievement("Ice Conqueror", "Complete the first campaign.", Counter.CampaignOneProgress, 20, 1000),
		new Achievement("Green Conqueror", "Complete the second campaign.", Counter.CampaignTwoProgress, 20, 1000),
		new Achievement("Dragon Conqueror", "Complete the third campaign.", Counter.CampaignThreeProgress, 10, 1000),
		new Achievement("Treasurer", "Hold 10000 crystals.", Counter.Crystals, 10000, 1000)
	};

	void Awake () {
		Instance = this;
	}

	public void UpdateAchievementsProgress () {
		PlayerProfile profile = PlayerProfile.Instance;
		if (profile == null) {
			return;
		}
		foreach (Achievement achievement in achievementItems) {
			achievement.progress = GetCounter(profile, achievement.counter);
		}
	}

	/// <summary>
	/// Progress is read again first, so a counter that changed since the last update is seen.
	/// </summary>
	public void CheckAchievements () {
		UpdateAchievementsProgress();
		PlayerProfile profile = PlayerProfile.Instance;
		if (profile == null) {
			return;
		}
		bool paid = false;
		foreach (Achievement achievement in achievementItems) {
			string key = "AchievementRewarded " + achievement.name;
			if (achievement.progress >= achievement.requirementValue && PlayerPrefs.GetInt(key, 0) == 0) {
				// The flag is written before the crystals are added, and the flag persists even if
				// the profile save below never happens.
				PlayerPrefs.SetInt(key, 1);
				profile.ReceiveCrystals(achievement.rewardValue);
				Debug.Log("Achievement completed: " + achievement.name);
				paid = true;
			}
		}
		// Saving once after the loop covers several rewards paid in one check.
		if (paid) {
			profile.SaveProfile();
		}
	}

	static int GetCounter (PlayerProfile profile, Counter counter) {
		switch (counter) {
		case Counter.EnemiesKilled: return profile.EnemiesKilled;
		case Counter.DragonsKilled: return profile.DragonsKilled;
		case Counter.MagesKilled: return profile.MagesKilled;
		case Counter.WarriorsKilled: return profile.WarriorsKilled;
		case Counter.ArrowTowersBuilt: return profile.ArrowTowersBuilt;
		// Takes the best of the three fields. For example, D1=5, D2=20 and D3=0 give 20, which
		// meets the requirement of 20 set for this campaign's entry.
		case Counter.CampaignOneProgress: return Mathf.Max(profile.CampaignOneProgressD1, Mathf.Max(profile.CampaignOneProgressD2, profile.CampaignOneProgressD3));
		case Counter.CampaignTwoProgress: return Mathf.Max(profile.CampaignTwoProgressD1, Mathf.Max(profile.CampaignTwoProgressD2, profile.CampaignTwoProgressD3));
		case Counter.CampaignThreeProgress: return Mathf.Max(profile.CampaignThreeProgressD1, Mathf.Max(profile.CampaignThreeProgressD2, profile.CampaignThreeProgressD3));
		default: return profile.Crystals;
		}
	}
}
