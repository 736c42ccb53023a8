// Stand-in for the id.net SDK's PlayerAchievement: an achievement as the current user sees it; there is no icon to download.
using UnityEngine;

public class PlayerAchievement {
	public enum Difficulty { Easy, Medium, Hard, Unknown }

	public string achievement = string.Empty;
	public string description = string.Empty;
	public Texture IconTexture;
	public bool HasUserUnlocked;
	public Difficulty DifficultyValue = Difficulty.Unknown;

	public void AsyncCache(MonoBehaviour host) { }
}
