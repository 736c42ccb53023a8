using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's object pools by name ("Enemies", "Particles", "Coins"), each made on first use, and
/// the Properties of spawned enemies by their object name.
/// </summary>
public static class PoolManager {

	public static readonly PoolTable Pools = new PoolTable();
	public static Dictionary<string, Properties> Props = new Dictionary<string, Properties>();

	public class PoolTable {
		private Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

		public Pool this[string name] {
			get {
				Pool pool;
				if (!pools.TryGetValue(name, out pool)) {
					pool = new Pool();
					pools[name] = pool;
				}
				return pool;
			}
		}
	}

	/// <summary>
	/// Spawn reuses a despawned instance of the same prefab, or makes a new one named after the
	/// prefab with "(Clone)" and a running number, e.g. "Warrior(Clone)003". Both then get
	/// OnSpawn, children included; Despawn sends OnDespawn and deactivates the object for reuse.
	/// Instances destroyed with their scene are forgotten.
	/// </summary>
	public class Pool {
		private Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
		private Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
		private int count;

		public GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot) {
			GameObject go = null;
			List<GameObject> free;
			if (despawned.TryGetValue(prefab, out free)) {
				free.RemoveAll(x => x == null);
				if (free.Count > 0) {
					go = free[free.Count - 1];
					free.RemoveAt(free.Count - 1);
				}
			}
			if (go != null) {
				go.transform.position = pos;
				go.transform.rotation = rot;
				go.SetActive(true);
			} else {
				foreach (GameObject gone in new List<GameObject>(prefabOf.Keys)) {
					if (gone == null) {
						prefabOf.Remove(gone);
					}
				}
				go = (GameObject)Object.Instantiate(prefab, pos, rot);
				count++;
				go.name = prefab.name + "(Clone)" + count.ToString("000");
				prefabOf[go] = prefab;
			}
			go.BroadcastMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);
			return go;
		}

		/// <summary>
		/// An object this pool did not spawn is destroyed; one already despawned is left alone.
		/// </summary>
		public void Despawn(GameObject go) {
			GameObject prefab;
			if (!prefabOf.TryGetValue(go, out prefab)) {
				Object.Destroy(go);
				return;
			}
			if (!go.activeSelf) {
				return;
			}
			go.BroadcastMessage("OnDespawn", null, SendMessageOptions.DontRequireReceiver);
			go.transform.parent = null;
			go.SetActive(false);
			List<GameObject> free;
			if (!despawned.TryGetValue(prefab, out free)) {
				free = new List<GameObject>();
				despawned[prefab] = free;
			}
			free.Add(go);
		}
	}
}
