// Stand-in for Unity's Screen: a fixed 1280x720 screen at 96 dpi unless the host sets another size.
namespace UnityEngine {
	public static class Screen {
		static int s_width = 1280, s_height = 720;
		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static float dpi { get { return 96f; } }

		public static void SetResolution(int width, int height, bool fullscreen) { s_width = width; s_height = height; }
	}
}
