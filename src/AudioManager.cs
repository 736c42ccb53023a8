using UnityEngine;

/// <summary>
/// Plays the menu and level music on one kept AudioSource, and one-shot sounds at a point. A null
/// clip plays nothing.
/// </summary>
public static class AudioManager {
	static AudioSource music;

	public static void Play(AudioClip clip) {
		if (!music) {
			GameObject go = new GameObject("AudioManager");
			Object.DontDestroyOnLoad(go);
			music = go.AddComponent<AudioSource>();
			music.loop = true;
		}
		music.clip = clip;
		music.Play();
	}

	public static void Play(float volume, AudioClip clip, Vector3 position) {
		if (clip != null) {
			AudioSource.PlayClipAtPoint(clip, position, volume);
		}
	}
}
