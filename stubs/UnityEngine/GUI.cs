// Stand-in for Unity's immediate-mode GUI: controls react to the pass's Event and are recorded on Repaint; nothing is drawn.
using System;
using System.Globalization;

namespace UnityEngine {
	public static class GUI {
		static GUISkin s_skin, s_defaultSkin;

		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static GUISkin skin {
			get {
				if ((object)s_skin != null) return s_skin;
				return s_defaultSkin ?? (s_defaultSkin = new GUISkin());
			}
			set { s_skin = value; }
		}

		internal static void ResetState() { color = Color.white; enabled = true; changed = false; s_skin = null; }

		public static void Label(Rect position, string text) { IMGUIHost.Record("Label", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { IMGUIHost.Record("Label", position, text); }

		public static void Box(Rect position, string text) { IMGUIHost.Record("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { IMGUIHost.Record("Box", position, text); }
		public static void Box(Rect position, Texture image) { IMGUIHost.Record("Box", position, NameOf(image)); }

		public static bool Button(Rect position, string text) { return DoButton(position, text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(position, text); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return DoButton(position, NameOf(image)); }

		public static void DrawTexture(Rect position, Texture image) { IMGUIHost.Record("Texture", position, NameOf(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { IMGUIHost.Record("Texture", position, NameOf(image)); }

		public static bool Toggle(Rect position, bool value, string text) {
			if (IMGUIHost.Press(position)) { value = !value; changed = true; }
			IMGUIHost.Record("Toggle", position, text);
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
			Event e = Event.current;
			if (enabled && (e.type == EventType.MouseDown || e.type == EventType.MouseUp || e.type == EventType.MouseDrag) && IMGUIHost.Hit(position)) {
				float t = position.width > 0f ? Math.Clamp((e.mousePosition.x - position.x) / position.width, 0f, 1f) : 0f;
				float v = leftValue + t * (rightValue - leftValue);
				if (v != value) { value = v; changed = true; }
				e.Use();
			}
			IMGUIHost.Record("Slider", position, value.ToString(CultureInfo.InvariantCulture));
			return value;
		}

		public static string TextField(Rect position, string text) { return DoText("TextField", position, text, false, '\0'); }
		public static string TextArea(Rect position, string text) { return DoText("TextArea", position, text, true, '\0'); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return DoText("TextArea", position, text, true, '\0'); }
		public static string PasswordField(Rect position, string password, char maskChar) { return DoText("PasswordField", position, password, false, maskChar); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return BeginScrollView(position, scrollPosition, viewRect, false, false); }
		/// <summary>
		/// The scroll position comes back unchanged and no scrollbars are recorded, while Unity's
		/// scroll view also handles scrollbars and the mouse wheel and clamps the position.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) {
			IMGUIHost.PushScroll(position, new Vector2(position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y));
			return scrollPosition;
		}
		public static void EndScrollView() { IMGUIHost.PopScroll(); }

		static string NameOf(Texture image) { return image == null ? "" : image.name ?? ""; }

		static bool DoButton(Rect position, string text) {
			bool clicked = IMGUIHost.Press(position);
			if (clicked) changed = true;
			IMGUIHost.Record("Button", position, text);
			return clicked;
		}

		/// <summary>
		/// Typing always adds at the end of the text and Backspace drops the last character,
		/// because this stub keeps no cursor or selection as Unity's text fields do.
		/// </summary>
		static string DoText(string kind, Rect position, string text, bool multiline, char mask) {
			if (text == null) text = "";
			int id = IMGUIHost.NextKeyboardControl();
			Event e = Event.current;
			if (enabled && e.type == EventType.MouseDown && IMGUIHost.Hit(position)) {
				IMGUIHost.keyboardFocus = id;
				e.Use();
			} else if (enabled && e.type == EventType.KeyDown && IMGUIHost.keyboardFocus == id) {
				string edited = text;
				char c = e.character;
				if (e.keyCode == KeyCode.Backspace) {
					if (edited.Length > 0) edited = edited.Substring(0, edited.Length - 1);
					e.Use();
				} else if (e.keyCode == KeyCode.Return || c == '\n' || c == '\r') {
					if (multiline) { edited += "\n"; e.Use(); }
				} else if (e.keyCode == KeyCode.Tab || c == '\t') {
					IMGUIHost.FocusNext(id);
					e.Use();
				} else if (c != '\0' && !char.IsControl(c) && !e.control && !e.command) {
					edited += c;
					e.Use();
				}
				if (edited != text) { text = edited; changed = true; }
			}
			IMGUIHost.Record(kind, position, mask != '\0' ? new string(mask, text.Length) : text);
			return text;
		}
	}

	public static class GUIUtility {
		/// <summary>
		/// This is read-only here, while Unity also lets code set keyboardControl.
		/// </summary>
		public static int keyboardControl { get { return IMGUIHost.keyboardFocus; } }
	}
}
