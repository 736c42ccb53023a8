// Stand-in for UnityEngine.Application: data paths from the host, and URLs and quitting logged.
namespace UnityEngine {
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public class AsyncOperation : YieldInstruction { }

	public static class Application {
		public static string dataPath { get { return Engine.DataPath; } }
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static string absoluteURL { get { return Engine.AbsoluteURL; } }
		public static string unityVersion { get { return "stand-in"; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static void OpenURL(string url) {
			Engine.LastOpenedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		// Loads at the end of the frame, through the host's registered scenes.
		public static AsyncOperation LoadLevelAsync(string levelName) {
			Engine.LoadScene(levelName);
			return new AsyncOperation();
		}

		public static void Quit() {
			Engine.QuitRequested = true;
			Debug.Log("Application.Quit");
		}
	}
}
