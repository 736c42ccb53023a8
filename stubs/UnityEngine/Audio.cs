// Stand-in for Unity's audio: AudioSource and AudioListener hold what callers set; playing a sound writes one log line.
namespace UnityEngine {
	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public bool loop { get; set; }

		public void Play() { if (clip != null) Debug.Log("[sound] " + clip.name); }
		public void PlayOneShot(AudioClip clip) { if (clip != null) Debug.Log("[sound] " + clip.name); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			if (clip != null) Debug.Log("[sound] " + clip.name);
		}
	}

	public static class AudioListener {
		public static float volume { get; set; } = 1f;
	}
}
