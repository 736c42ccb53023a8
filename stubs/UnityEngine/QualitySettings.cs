// Stand-in for UnityEngine.QualitySettings: Unity's six default quality levels; the current one is held.
namespace UnityEngine {
	public static class QualitySettings {
		static int s_level = 3;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_level = Mathf.Clamp(index, 0, names.Length - 1); }
	}
}
