// Stand-in for UnityEngine's colliders and Physics: collider holders and the ignored pairs.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class CharacterController : Collider {
		public CollisionFlags Move(Vector3 motion) {
			transform.position += motion;
			return CollisionFlags.None;
		}
	}

	public static class Physics {
		internal static Action Step;
		static readonly HashSet<(Collider, Collider)> s_ignored = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider a, Collider b) { s_ignored.Add((a, b)); s_ignored.Add((b, a)); }
		public static bool GetIgnoreCollision(Collider a, Collider b) { return s_ignored.Contains((a, b)); }
	}
}
