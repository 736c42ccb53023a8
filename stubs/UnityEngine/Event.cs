// Stand-in for Unity's IMGUI Event and EventType: the event each OnGUI pass handles, fed by IMGUIHost.
using System;

namespace UnityEngine {
	public enum EventType {
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
		DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16,
		MouseEnterWindow = 20, MouseLeaveWindow = 21,
		[Obsolete("Use MouseDown instead")] mouseDown = 0,
		[Obsolete("Use MouseUp instead")] mouseUp = 1,
		[Obsolete("Use MouseMove instead")] mouseMove = 2,
		[Obsolete("Use MouseDrag instead")] mouseDrag = 3,
		[Obsolete("Use KeyDown instead")] keyDown = 4,
		[Obsolete("Use KeyUp instead")] keyUp = 5,
		[Obsolete("Use ScrollWheel instead")] scrollWheel = 6,
		[Obsolete("Use Repaint instead")] repaint = 7,
		[Obsolete("Use Layout instead")] layout = 8,
		[Obsolete("Use DragUpdated instead")] dragUpdated = 9,
		[Obsolete("Use DragPerform instead")] dragPerform = 10,
		[Obsolete("Use Ignore instead")] ignore = 11,
		[Obsolete("Use Used instead")] used = 12
	}

	public class Event {
		static Event s_current = new Event { type = EventType.Layout };
		public static Event current { get { return s_current; } set { s_current = value ?? new Event { type = EventType.Layout }; } }

		public EventType type { get; set; } = EventType.Ignore;
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public int button { get; set; }
		public bool alt { get; set; }
		public bool command { get; set; }
		public bool control { get; set; }
		public bool shift { get; set; }

		public void Use() { if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used; }
	}
}
