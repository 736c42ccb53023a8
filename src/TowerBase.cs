using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A tower in play. Its stats for its level come from the tower table, boosted by the equipped
/// items and the enabled passive power-ups. RangeTrigger lists the enemies in range; from the
/// first one on, the tower fires at up to targetCount of them every shootDelay, and its
/// TowerRotation turns the turret toward the current target.
/// </summary>
public class TowerBase : MonoBehaviour {

	/// <summary>
	/// What the tower shoots at; the members besides Both spell the enemies' tags.
	/// </summary>
	public enum EnemyType {
		Both,
		Ground,
		Air
	}

	/// <summary>
	/// The tower's name in the table and in the profile, e.g. "Arrow Tower".
	/// </summary>
	public string towerName = string.Empty;
	/// <summary>
	/// The table's prefab of level 1, e.g. "Arrow"; level 2 is "Arrow_1" and level 3 "Arrow_2".
	/// </summary>
	public string prefabName = string.Empty;
	public TowerManager.eTowerType towerType;
	public EnemyType myTargets = EnemyType.Both;
	public GameObject projectile;
	public Transform shootPoint;
	public SphereCollider rangeTrigger;
	public int level = 1;
	/// <summary>
	/// The stats of the current level.
	/// </summary>
	public UpgOptions stats = new UpgOptions();

	[HideInInspector]
	public Transform currentTarget;
	[HideInInspector]
	public List<GameObject> inRange = new List<GameObject>();

	private float lastShot = -1000.0f;

	void Start () {
		TowerRotation rotation = GetComponentInChildren<TowerRotation>();
		rotation.towerScript = this;
		rotation.enabled = true;
		ApplyLevel();
	}

	/// <summary>
	/// The table's row of a level, with the equipped items' bonuses; null past the last level.
	/// </summary>
	public GlobalManager.TowerDataEntry GetData (int lvl) {
		string prefab = lvl > 1 ? prefabName + "_" + (lvl - 1) : prefabName;
		return GlobalManager.Instance.GetTowerDataByPrefabNameAndLevel(prefab, lvl);
	}

	/// <summary>
	/// Reads the current level's stats, adds the power-up bonuses the same way as the items' ones,
	/// and sizes the range trigger.
	/// </summary>
	public void ApplyLevel () {
		GlobalManager.TowerDataEntry data = GetData(level);
		PowerUpManager powerUps = FindObjectOfType<PowerUpManager>();
		stats.radius = data.radius * (1.0f + (powerUps ? powerUps.GetBonus("Towers Range") : 0.0f));
		stats.damage = data.dmg * (1.0f + (powerUps ? powerUps.GetBonus("Towers Damage") : 0.0f));
		stats.shootDelay = data.delay / (1.0f + (powerUps ? powerUps.GetBonus("Towers Speed") : 0.0f));
		stats.targetCount = data.targets;
		rangeTrigger.radius = stats.radius;
		Debug.Log(towerName + " level " + level + ": damage " + stats.damage.ToString("0.#") + ", range " + stats.radius.ToString("0.#") + ", a shot every " + stats.shootDelay.ToString("0.##") + " s");
	}

	public void Upgrade () {
		level++;
		ApplyLevel();
	}

	/// <summary>
	/// Starts shooting after delay, or once the tower has reloaded; a tower already shooting goes
	/// on as it is.
	/// </summary>
	public void StartInvoke (float delay) {
		if (IsInvoking("Shoot")) {
			return;
		}
		Invoke("Shoot", Mathf.Max(delay, lastShot + stats.shootDelay - Time.time));
	}

	/// <summary>
	/// Fires at the current target and the next enemies in range, up to targetCount, and repeats
	/// every shootDelay until the range is empty.
	/// </summary>
	void Shoot () {
		inRange.RemoveAll(e => !e || !e.activeInHierarchy);
		if (inRange.Count == 0) {
			currentTarget = null;
			return;
		}
		if (!currentTarget || !inRange.Contains(currentTarget.gameObject)) {
			currentTarget = inRange[0].transform;
			Debug.Log(towerName + " turns to " + currentTarget.name);
		}
		Fire(currentTarget);
		int shots = 1;
		for (int i = 0; i < inRange.Count && shots < stats.targetCount; i++) {
			if (inRange[i] != currentTarget.gameObject) {
				Fire(inRange[i].transform);
				shots++;
			}
		}
		lastShot = Time.time;
		Invoke("Shoot", stats.shootDelay);
	}

	void Fire (Transform target) {
		Vector3 start = shootPoint.position;
		Projectile shot = PoolManager.Pools["Projectiles"].Spawn(projectile, start, Quaternion.identity).GetComponent<Projectile>();
		shot.startPos = start;
		shot.endPos = target.position;
		shot.target = target;
		shot.damage = stats.damage;
		shot.towerType = towerType;
	}
}
