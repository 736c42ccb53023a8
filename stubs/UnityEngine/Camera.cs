// Stand-in for UnityEngine.Camera: a holder of its rects; Camera.main is the enabled camera tagged MainCamera. Nothing renders.
using System;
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

		// A perspective ray from the camera's position through a screen point in pixels (origin bottom left).
		public Ray ScreenPointToRay(Vector3 position) {
			Rect r = pixelRect;
			float tan = MathF.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			float vx = (position.x - r.x) / r.width * 2f - 1f, vy = (position.y - r.y) / r.height * 2f - 1f;
			Vector3 local = new Vector3(vx * tan * r.width / r.height, vy * tan, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}
	}
}
