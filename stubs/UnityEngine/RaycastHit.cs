// Stand-in for UnityEngine.RaycastHit: where a ray hit and which collider.
namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
	}
}
