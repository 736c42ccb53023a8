// Stand-in for UnityEngine.Input: keys and mouse that the host sets for the next frame; the host has no touch screen.
using System.Collections.Generic;

namespace UnityEngine {
	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_queuedDown = new HashSet<KeyCode>(), s_queuedUp = new HashSet<KeyCode>();
		static readonly bool[] s_buttons = new bool[3];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < s_buttons.Length && s_buttons[button]; }
		public static Touch GetTouch(int index) { return touches[index]; }

		// Unity's default keyboard axes, without smoothing; the mouse and gamepad axes stay still.
		public static float GetAxis(string axisName) {
			if (axisName == "Horizontal") return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical") return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
			return 0f;
		}
		static float Axis(KeyCode key, KeyCode alt) { return GetKey(key) || GetKey(alt) ? 1f : 0f; }

		// ---- set by the host; key presses take effect at the start of the next frame ----
		public static void PressKey(KeyCode key) { s_queuedDown.Add(key); }
		public static void ReleaseKey(KeyCode key) { s_queuedUp.Add(key); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetMouseButton(int button, bool held) { s_buttons[button] = held; }

		internal static void BeginFrame() {
			foreach (KeyCode k in s_queuedDown) if (s_held.Add(k)) s_down.Add(k);
			foreach (KeyCode k in s_queuedUp) if (s_held.Remove(k)) s_up.Add(k);
			s_queuedDown.Clear();
			s_queuedUp.Clear();
		}

		internal static void EndFrame() {
			s_down.Clear();
			s_up.Clear();
		}

		internal static void Reset() {
			s_held.Clear(); s_down.Clear(); s_up.Clear(); s_queuedDown.Clear(); s_queuedUp.Clear();
			s_buttons[0] = s_buttons[1] = s_buttons[2] = false;
			mousePosition = Vector3.zero;
		}
	}
}
