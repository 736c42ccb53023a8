// Stand-in for UnityEngine's colliders and Physics: box, sphere and terrain colliders, Raycast, and trigger enter/exit each frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum CollisionFlags { None = 0 }

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The distance along the ray to where it enters this collider; a ray starting inside does not hit.
		internal virtual bool Raycast(Ray ray, out float distance) { distance = 0f; return false; }
	}

	public class CharacterController : Collider {
		public CollisionFlags Move(Vector3 motion) {
			transform.position += motion;
			return CollisionFlags.None;
		}
	}

	// Axis-aligned in world space: the transform's position and scale apply, its rotation does not.
	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal void WorldBox(out Vector3 min, out Vector3 max) {
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			min = c - half;
			max = c + half;
		}

		internal override bool Raycast(Ray ray, out float distance) {
			WorldBox(out Vector3 min, out Vector3 max);
			return Physics.RayBox(ray, min, max, out distance, out _) && distance >= 0f;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal float worldRadius {
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}

		internal override bool Raycast(Ray ray, out float distance) {
			Vector3 oc = ray.origin - worldCenter;
			float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - worldRadius * worldRadius, disc = b * b - c;
			distance = -b - MathF.Sqrt(Math.Max(disc, 0f));
			return c > 0f && b < 0f && disc >= 0f;
		}
	}

	// The heightmap of its terrainData (or of the Terrain beside it), placed at the transform's position.
	public class TerrainCollider : Collider {
		public TerrainData terrainData { get; set; }

		internal override bool Raycast(Ray ray, out float distance) {
			distance = 0f;
			TerrainData data = terrainData ?? GetComponent<Terrain>()?.terrainData;
			if (data == null) return false;
			Vector3 pos = transform.position, size = data.size;
			if (!Physics.RayBox(ray, pos, pos + size, out float t0, out float t1)) return false;
			t0 = Math.Max(t0, 0f);
			Func<float, float> above = t => {
				Vector3 p = ray.GetPoint(t);
				return p.y - pos.y - data.GetInterpolatedHeight((p.x - pos.x) / size.x, (p.z - pos.z) / size.z);
			};
			float step = Math.Max(Math.Min(size.x, size.z) / (data.heightmapResolution - 1) * 0.5f, 1e-3f), prev = t0;
			if (above(t0) <= 0f) return false;
			for (float t = Math.Min(t0 + step, t1); ; t = Math.Min(t + step, t1)) {
				if (above(t) <= 0f) {
					float lo = prev, hi = t;
					for (int i = 0; i < 24; i++) { float mid = (lo + hi) * 0.5f; if (above(mid) > 0f) lo = mid; else hi = mid; }
					distance = hi;
					return true;
				}
				if (t >= t1) return false;
				prev = t;
			}
		}
	}

	public static class Physics {
		internal static Action Step = Simulate;
		static readonly HashSet<(Collider, Collider)> s_ignored = new HashSet<(Collider, Collider)>();
		static List<(Collider, Collider)> s_touching = new List<(Collider, Collider)>();

		public static void IgnoreCollision(Collider a, Collider b) { s_ignored.Add((a, b)); s_ignored.Add((b, a)); }

		static IEnumerable<Collider> Live() { return Object.FindObjectsOfType<Collider>().Where(c => c.enabled); }

		// The nearest enabled collider on an active object that the ray enters, as Unity's default layers do (not "Ignore Raycast").
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Live())
				if (c.gameObject.layer != 2 && c.Raycast(ray, out float d) && (!found || d < hitInfo.distance)) {
					found = true;
					hitInfo.distance = d;
					hitInfo.point = ray.GetPoint(d);
					hitInfo.collider = c;
				}
			return found;
		}

		// Slab test: the entry and exit distances of the ray through the box (entry is negative when it starts inside).
		internal static bool RayBox(Ray ray, Vector3 min, Vector3 max, out float enter, out float exit) {
			enter = float.NegativeInfinity;
			exit = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++) {
				float o = Get(ray.origin, axis), d = Get(ray.direction, axis), lo = Get(min, axis), hi = Get(max, axis);
				if (Math.Abs(d) < 1e-9f) {
					if (o < lo || o > hi) return false;
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return exit >= Math.Max(enter, 0f);
		}
		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		static bool Overlap(Collider a, Collider b) {
			if (a is BoxCollider && b is SphereCollider) return Overlap(b, a);
			if (a is SphereCollider sa) {
				if (b is SphereCollider sb) { float r = sa.worldRadius + sb.worldRadius; return (sa.worldCenter - sb.worldCenter).sqrMagnitude < r * r; }
				if (!(b is BoxCollider bb)) return false;
				bb.WorldBox(out Vector3 min, out Vector3 max);
				Vector3 c = sa.worldCenter;
				Vector3 nearest = new Vector3(Math.Clamp(c.x, min.x, max.x), Math.Clamp(c.y, min.y, max.y), Math.Clamp(c.z, min.z, max.z));
				return (c - nearest).sqrMagnitude < sa.worldRadius * sa.worldRadius;
			}
			if (a is BoxCollider ba && b is BoxCollider bx) {
				ba.WorldBox(out Vector3 amin, out Vector3 amax);
				bx.WorldBox(out Vector3 bmin, out Vector3 bmax);
				return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
			}
			return false;
		}

		// Once per frame: pairs with a trigger that start to overlap get OnTriggerEnter on both sides, pairs that stop get
		// OnTriggerExit. A pair whose collider was destroyed, disabled or deactivated is dropped without a message.
		static void Simulate() {
			s_ignored.RemoveWhere(p => !p.Item1 || !p.Item2);
			Collider[] live = Live().ToArray();
			List<(Collider, Collider)> now = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++) {
					Collider a = live[i], b = live[j];
					if ((a.isTrigger || b.isTrigger) && !s_ignored.Contains((a, b)) && Overlap(a, b))
						now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			HashSet<(Collider, Collider)> was = new HashSet<(Collider, Collider)>(s_touching), isNow = new HashSet<(Collider, Collider)>(now);
			List<(Collider, Collider)> ended = s_touching.Where(p => !isNow.Contains(p) && Alive(p.Item1) && Alive(p.Item2)).ToList();
			s_touching = now;
			foreach ((Collider a, Collider b) in ended) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
			foreach ((Collider a, Collider b) in now.Where(p => !was.Contains(p))) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
		}

		static bool Alive(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

		// As in Unity, disabled MonoBehaviours get trigger messages too.
		static void Send(Collider to, string message, Collider other) {
			foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>())
				if (mb && to.gameObject.activeInHierarchy) Messages.Send(mb, message, other);
		}
	}
}
