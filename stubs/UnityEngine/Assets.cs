// Stand-in for Unity's asset types: ScriptableObject, Texture, Texture2D (PNG through StbImageSharp), AudioClip, Material and Renderer.
using System;
using System.IO;

namespace UnityEngine {
	public class ScriptableObject : Object { }

	public class AudioClip : Object { }

	public class Texture : Object {
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture {
		Color[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false, false) { }
		/// <summary>
		/// The format, mipmap and linear arguments are ignored; unlike Unity, every texture keeps
		/// float RGBA pixels as they are set.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { Resize(width, height); }

		void Resize(int w, int h) {
			width = w;
			height = h;
			m_pixels = new Color[w * h];
		}

		public void SetPixels(Color[] colors) { Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		public Color GetPixel(int x, int y) { return m_pixels[y * width + x]; }
		public void SetPixel(int x, int y, Color c) { m_pixels[y * width + x] = c; }
		// Nothing is rendered, so the screen region read is blank: opaque black.
		public void ReadPixels(Rect source, int destX, int destY) {
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
					m_pixels[(destY + y) * width + destX + x] = Color.black;
		}
		/// <summary>
		/// Does nothing; in Unity, Apply uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply(bool updateMipmaps) { }

		// Unity's rows run bottom to top; PNG rows run top to bottom.
		public bool LoadImage(byte[] data) {
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(img.Width, img.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) {
					int i = ((height - 1 - y) * width + x) * 4;
					m_pixels[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return true;
		}

		public byte[] EncodeToPNG() {
			byte[] data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) {
					Color c = m_pixels[y * width + x];
					int i = ((height - 1 - y) * width + x) * 4;
					data[i] = ToByte(c.r); data[i + 1] = ToByte(c.g); data[i + 2] = ToByte(c.b); data[i + 3] = ToByte(c.a);
				}
			using (MemoryStream stream = new MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
		static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }
	}

	public class Material : Object {
		public Color color { get; set; } = Color.white;
		// Nothing is drawn, so texture offsets and scales change nothing.
		public void SetTextureOffset(string property, Vector2 offset) { }
		public void SetTextureScale(string property, Vector2 scale) { }
	}

	public class Renderer : Component {
		Material m_material;
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Unlike Unity, which gives each renderer its own copy of its shared material, this stub
		/// makes a new white Material on first read.
		/// </summary>
		public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
	}
}
