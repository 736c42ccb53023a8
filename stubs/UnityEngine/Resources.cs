// Stand-in for UnityEngine.Resources: the host's prefabs, and files under Assets/Resources.
using System.IO;

namespace UnityEngine {
	public static class Resources {
		public static Object Load(string path) {
			Object prefab = Engine.FindPrefab(path);
			if (prefab) return prefab;
			string basePath = Path.Combine(Application.dataPath, "Resources", path);
			// Only .txt and .bytes become TextAssets here, while Unity also loads .json, .xml and
			// .csv as text.
			foreach (string ext in new[] { ".txt", ".bytes" })
				if (File.Exists(basePath + ext))
					return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
			if (File.Exists(basePath + ".png")) {
				Texture2D tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
				tex.LoadImage(File.ReadAllBytes(basePath + ".png"));
				return tex;
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public class TextAsset : Object {
		readonly byte[] m_bytes;
		public TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
	}
}
