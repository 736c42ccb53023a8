// Stand-in for Unity's GUIStyle, GUIStyleState, GUIContent, GUISkin, GUISettings, Font, TextAnchor and ScaleMode: holders with rough text measuring.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Only three anchors are defined here, numbered 0 to 2, while Unity has nine and numbers
	/// MiddleCenter 4 and MiddleRight 5.
	/// </summary>
	public enum TextAnchor { UpperLeft, MiddleCenter, MiddleRight }

	public enum ScaleMode { StretchToFill, ScaleToFit }

	public class Font : Object { }

	public class GUIContent {
		public string text { get; set; }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState {
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle {
		static GUIStyle s_none;
		public static GUIStyle none { get { return s_none ?? (s_none = new GUIStyle()); } }

		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public float fixedHeight { get; set; }
		public RectOffset margin { get; set; } = new RectOffset();

		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }

		float CharWidth { get { return fontSize > 0 ? fontSize * 7f / 12f : 7f; } }
		float LineHeight { get { return fontSize > 0 ? fontSize * 16f / 12f : 16f; } }

		/// <summary>
		/// Sizes come from a fixed width per character and height per line rather than from font
		/// metrics as in Unity.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) {
			string[] lines = (content == null || content.text == null ? "" : content.text).Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			return new Vector2(longest * CharWidth, fixedHeight > 0f ? fixedHeight : lines.Length * LineHeight);
		}

		public float CalcHeight(GUIContent content, float width) {
			if (fixedHeight > 0f) return fixedHeight;
			int count = 0;
			foreach (string line in (content == null || content.text == null ? "" : content.text).Split('\n')) {
				float w = line.Length * CharWidth;
				count += width > 0f && w > width ? (int)Math.Ceiling(w / width) : 1;
			}
			return count * LineHeight;
		}
	}

	public class GUISettings {
		public Color cursorColor { get; set; } = Color.white;
		public Color selectionColor { get; set; } = new Color(0.5f, 0.5f, 1f, 1f);
		public float cursorFlashSpeed { get; set; } = -1f;
		public bool doubleClickSelectsWord { get; set; } = true;
	}

	public class GUISkin : ScriptableObject {
		readonly Dictionary<string, GUIStyle> m_styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		public Font font { get; set; }
		public GUISettings settings { get; } = new GUISettings();
		public GUIStyle label { get { return GetStyle("label"); } set { m_styles["label"] = value; } }

		public GUIStyle GetStyle(string styleName) {
			if (string.IsNullOrEmpty(styleName)) return new GUIStyle();
			GUIStyle style;
			// An unknown name creates and keeps a new default style here, while Unity warns and
			// returns its error style.
			if (!m_styles.TryGetValue(styleName, out style) || style == null) {
				style = new GUIStyle();
				style.margin.left = style.margin.right = 4;
				style.margin.top = style.margin.bottom = 2;
				if (styleName.Equals("horizontalscrollbar", StringComparison.OrdinalIgnoreCase)) { style.fixedHeight = 15f; style.margin.top = 1; style.margin.bottom = 4; }
				m_styles[styleName] = style;
			}
			return style;
		}
	}
}
