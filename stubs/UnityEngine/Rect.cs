// Stand-in for UnityEngine.Rect and UnityEngine.RectOffset: 2D rectangles with Unity's min/max semantics.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Rect {
		private float m_X;
		private float m_Y;
		private float m_Width;
		private float m_Height;

		public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }
		public Rect(Rect source) { m_X = source.m_X; m_Y = source.m_Y; m_Width = source.m_Width; m_Height = source.m_Height; }

		public float x { get { return m_X; } set { m_X = value; } }
		public float y { get { return m_Y; } set { m_Y = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public float xMin { get { return m_X; } set { float max = xMax; m_X = value; m_Width = max - m_X; } }
		public float yMin { get { return m_Y; } set { float max = yMax; m_Y = value; m_Height = max - m_Y; } }
		public float xMax { get { return m_X + m_Width; } set { m_Width = value - m_X; } }
		public float yMax { get { return m_Y + m_Height; } set { m_Height = value - m_Y; } }

		public Vector2 center {
			get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); }
			set { m_X = value.x - m_Width / 2f; m_Y = value.y - m_Height / 2f; }
		}

		public bool Contains(Vector2 point) {
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
		public bool Contains(Vector3 point) {
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override bool Equals(object other) {
			return other is Rect r && m_X.Equals(r.m_X) && m_Y.Equals(r.m_Y) && m_Width.Equals(r.m_Width) && m_Height.Equals(r.m_Height);
		}
		public override int GetHashCode() { return HashCode.Combine(m_X, m_Y, m_Width, m_Height); }
		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height);
		}
	}

	/// <summary>
	/// This holds only the four edge values. Unity's RectOffset also has constructors, the
	/// horizontal and vertical sums, and Add and Remove, and this stub has none of them.
	/// </summary>
	public class RectOffset {
		public int left;
		public int right;
		public int top;
		public int bottom;

	}
}
