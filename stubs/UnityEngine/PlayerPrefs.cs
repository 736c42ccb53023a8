// Stand-in for UnityEngine.PlayerPrefs: typed values kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, object> s_values;
		static bool s_dirty;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values {
			get {
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath)) {
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
						s_values[key] = p[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
							: p[0] == "float" ? (object)float.Parse(value, CultureInfo.InvariantCulture) : value;
					}
				return s_values;
			}
		}

		// Writes what changed, then forgets the values in memory; the next read loads the file again.
		internal static void Reload() { Flush(); s_values = null; }

		// Changes are written at the end of the frame, as well as on Save.
		internal static void Flush() { if (s_dirty) Save(); }

		static void Set(string key, object value) { Values[key] = value; s_dirty = true; }
		static T Get<T>(string key, T fallback) { return Values.TryGetValue(key, out object v) && v is T t ? t : fallback; }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, string.Empty); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		/// <summary>
		/// Unity's PlayerPrefs also has DeleteKey to remove a single key. This stub has none, so
		/// DeleteAll is the only way to remove values.
		/// </summary>
		public static void DeleteAll() { Values.Clear(); s_dirty = true; }

		public static void Save() {
			s_dirty = false;
			if (s_values == null) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(kv => (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t"
				+ Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		// Every key with its value, for the host's "prefs" command.
		public static IEnumerable<KeyValuePair<string, object>> All() { return Values.OrderBy(kv => kv.Key, StringComparer.Ordinal).ToList(); }
	}
}
