// Stand-in for Unity's IMGUI Event and EventType: the event each OnGUI pass handles, fed by IMGUIHost.
using System;

namespace UnityEngine {
	public enum EventType {
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, Repaint = 7, Layout = 8, Ignore = 11, Used = 12,
		[Obsolete("Use KeyDown instead")] keyDown = 4
	}

	public class Event {
		static Event s_current = new Event { type = EventType.Layout };
		public static Event current { get { return s_current; } set { s_current = value ?? new Event { type = EventType.Layout }; } }

		public EventType type { get; set; } = EventType.Ignore;
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public bool alt { get; set; }
		public bool command { get; set; }
		public bool control { get; set; }
		public bool shift { get; set; }

		/// <summary>
		/// Calling Use on a Repaint or Layout event silently does nothing here, while Unity logs a
		/// warning for it.
		/// </summary>
		public void Use() { if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used; }
	}
}
