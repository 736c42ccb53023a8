// Not a Unity type: the bridge through which the engine's frame loop runs the OnGUI passes and the host queues input and reads the drawn controls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class IMGUIHost {
		public class Control {
			public string kind;
			public Rect rect;
			public string text;
			public bool enabled;
			public bool visible;
		}

		class Scroll { public Vector2 offset; public Rect clip; public bool clipped; public Event e; }

		public static List<Control> Controls = new List<Control>();

		static readonly List<Event> s_queue = new List<Event>();
		static readonly List<Scroll> s_scrolls = new List<Scroll>();
		static List<Control> s_recording;
		static Vector2 s_offset, s_lastMouse;
		static Rect s_clip;
		static bool s_clipped, s_tabbed;
		static int s_keyboardCount;
		internal static int keyboardFocus;

		public static void RunFrame(Action invokeAllOnGUI) {
			List<Event> events = new List<Event>(s_queue);
			s_queue.Clear();
			try {
				// Only one Layout pass runs per frame, ahead of all queued events, while Unity
				// sends a Layout event before each input event and before Repaint.
				Pass(new Event { type = EventType.Layout, mousePosition = s_lastMouse }, invokeAllOnGUI);
				foreach (Event e in events) {
					if (e.type == EventType.MouseDown || e.type == EventType.MouseUp || e.type == EventType.MouseMove || e.type == EventType.MouseDrag) s_lastMouse = e.mousePosition;
					Pass(e, invokeAllOnGUI);
				}
				s_recording = new List<Control>();
				Pass(new Event { type = EventType.Repaint, mousePosition = s_lastMouse }, invokeAllOnGUI);
			} finally {
				if (s_recording != null) Controls = s_recording;
				s_recording = null;
				ClearScrolls();
				Event.current = new Event { type = EventType.Layout, mousePosition = s_lastMouse };
			}
		}

		public static void BeginOnGUI() {
			ClearScrolls();
			GUI.ResetState();
		}

		public static bool Click(string text) {
			Control found = null;
			string wanted = (text ?? "").Trim();
			foreach (Control c in Controls) {
				if (!c.enabled || !c.visible || (c.text ?? "").Trim() != wanted) continue;
				bool interactive = c.kind != "Label" && c.kind != "Box" && c.kind != "Texture";
				if (interactive) { found = c; break; }
				if (found == null) found = c;
			}
			if (found == null) return false;
			QueueMouse(found.rect.x + found.rect.width / 2f, found.rect.y + found.rect.height / 2f);
			return true;
		}

		public static void QueueEvent(Event e) { if (e != null) s_queue.Add(e); }

		public static void QueueMouse(float x, float y) {
			QueueEvent(new Event { type = EventType.MouseDown, mousePosition = new Vector2(x, y) });
			QueueEvent(new Event { type = EventType.MouseUp, mousePosition = new Vector2(x, y) });
		}

		public static void QueueKey(KeyCode key, char character) {
			QueueEvent(new Event { type = EventType.KeyDown, keyCode = key, character = character, mousePosition = s_lastMouse });
		}

		public static void Reset() {
			s_queue.Clear();
			Controls = new List<Control>();
			s_recording = null;
			keyboardFocus = 0;
			s_keyboardCount = 0;
			s_tabbed = false;
			ClearScrolls();
			Event.current = new Event { type = EventType.Layout, mousePosition = s_lastMouse };
		}

		static void Pass(Event e, Action invokeAllOnGUI) {
			Event.current = e;
			ClearScrolls();
			GUI.ResetState();
			s_keyboardCount = 0;
			s_tabbed = false;
			bool mouseDown = e.type == EventType.MouseDown;
			invokeAllOnGUI();
			ClearScrolls();
			if (mouseDown && e.type == EventType.MouseDown) keyboardFocus = 0;
			if (s_tabbed && keyboardFocus > s_keyboardCount) keyboardFocus = s_keyboardCount > 0 ? 1 : 0;
			else if (keyboardFocus > s_keyboardCount && e.type == EventType.Layout) keyboardFocus = 0;
		}

		internal static int NextKeyboardControl() { return ++s_keyboardCount; }

		internal static void FocusNext(int id) { keyboardFocus = id + 1; s_tabbed = true; }

		internal static bool Hit(Rect r) {
			Vector2 m = Event.current.mousePosition;
			if (!r.Contains(m)) return false;
			return !s_clipped || s_clip.Contains(new Vector2(m.x + s_offset.x, m.y + s_offset.y));
		}

		/// <summary>
		/// A MouseUp over the rect counts as a click even when the press began elsewhere, while
		/// Unity's buttons track a hot control so that press and release must land on the same
		/// control.
		/// </summary>
		internal static bool Press(Rect r) {
			Event e = Event.current;
			if (!GUI.enabled || (e.type != EventType.MouseDown && e.type != EventType.MouseUp) || !Hit(r)) return false;
			bool up = e.type == EventType.MouseUp;
			e.Use();
			return up;
		}

		internal static void Record(string kind, Rect r, string text) {
			Control c = new Control { kind = kind, rect = new Rect(r.x + s_offset.x, r.y + s_offset.y, r.width, r.height), text = text ?? "", enabled = GUI.enabled };
			c.visible = !s_clipped || s_clip.Contains(new Vector2(c.rect.x + c.rect.width / 2f, c.rect.y + c.rect.height / 2f));
			if (s_recording != null) s_recording.Add(c);
		}

		internal static void PushScroll(Rect position, Vector2 offset) {
			Event e = Event.current;
			s_scrolls.Add(new Scroll { offset = offset, clip = s_clip, clipped = s_clipped, e = e });
			Rect screen = new Rect(position.x + s_offset.x, position.y + s_offset.y, position.width, position.height);
			if (s_clipped) {
				float xMin = Math.Max(screen.x, s_clip.x), yMin = Math.Max(screen.y, s_clip.y);
				float xMax = Math.Min(screen.x + screen.width, s_clip.x + s_clip.width), yMax = Math.Min(screen.y + screen.height, s_clip.y + s_clip.height);
				screen = new Rect(xMin, yMin, Math.Max(0f, xMax - xMin), Math.Max(0f, yMax - yMin));
			}
			s_clip = screen;
			s_clipped = true;
			s_offset = new Vector2(s_offset.x + offset.x, s_offset.y + offset.y);
			e.mousePosition = new Vector2(e.mousePosition.x - offset.x, e.mousePosition.y - offset.y);
		}

		internal static void PopScroll() {
			if (s_scrolls.Count == 0) return;
			Scroll s = s_scrolls[s_scrolls.Count - 1];
			s_scrolls.RemoveAt(s_scrolls.Count - 1);
			s_offset = new Vector2(s_offset.x - s.offset.x, s_offset.y - s.offset.y);
			s_clip = s.clip;
			s_clipped = s.clipped;
			s.e.mousePosition = new Vector2(s.e.mousePosition.x + s.offset.x, s.e.mousePosition.y + s.offset.y);
		}

		static void ClearScrolls() {
			while (s_scrolls.Count > 0) PopScroll();
			s_offset = Vector2.zero;
			s_clipped = false;
		}
	}
}
