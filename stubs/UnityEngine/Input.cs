// Stand-in for UnityEngine.Input: keys, mouse, touches and axes that the host sets for the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Input {
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_queuedDown = new HashSet<KeyCode>(), s_queuedUp = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static readonly bool[] s_buttons = new bool[3];
		static Touch[] s_touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get { return s_touches.ToArray(); } }
		public static int touchCount { get { return s_touches.Length; } }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < s_buttons.Length && s_buttons[button]; }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }

		// ---- set by the host; key presses take effect at the start of the next frame ----
		public static void PressKey(KeyCode key) { s_queuedDown.Add(key); }
		public static void ReleaseKey(KeyCode key) { s_queuedUp.Add(key); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetMouseButton(int button, bool held) { s_buttons[button] = held; }
		public static void SetTouches(params Touch[] touches) { s_touches = touches; }
		public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }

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
			s_held.Clear(); s_down.Clear(); s_up.Clear(); s_queuedDown.Clear(); s_queuedUp.Clear(); s_axes.Clear();
			s_buttons[0] = s_buttons[1] = s_buttons[2] = false;
			s_touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
