using UnityEngine;

/// <summary>
/// Loads a scene asynchronously; the callers show their loading panel first.
/// </summary>
public static class LoadLevel {
	public static void Load(string sceneName) {
		Application.LoadLevelAsync(sceneName);
	}
}
