// Stand-in for UnityEngine.Camera: a holder of its rects; Camera.main is the enabled camera tagged MainCamera. Nothing renders.
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public static Camera main {
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect {
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float fieldOfView { get; set; } = 60f;
		public void Render() { }
	}
}
