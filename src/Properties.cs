using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An enemy's health, shield and state. A spawn restores the prefab's values; the wave then sets
/// its own. Damage takes the shield first, then health; at zero health the enemy dies and drops
/// a coin.
/// </summary>
public class Properties : MonoBehaviour {

	/// <summary>
	/// The enemy kind counted at a kill: "Warrior", "Mage" or "Dragon".
	/// </summary>
	public string type = string.Empty;
	public float health = 100.0f;
	public float maxhealth = 100.0f;
	public float shield = 0.0f;
	/// <summary>
	/// How long a cast keeps the enemy casting, and the sounds a cast can play by index.
	/// </summary>
	public float castTime = 1.0f;
	public AudioClip[] castSounds = new AudioClip[0];
	/// <summary>
	/// The gold of the coin that a kill drops.
	/// </summary>
	public int coinValue = 25;

	/// <summary>
	/// Counts the spawns of this instance, so a wave can tell its enemy from a later reuse.
	/// </summary>
	public int SpawnCount { get; private set; }

	private float startMaxHealth;
	private float startShield;
	private float castEndTime;
	private Dictionary<TowerManager.eTowerType, float> damageReduction = new Dictionary<TowerManager.eTowerType, float>();
	private TweenMove move;
	private List<TowerBase> towers = new List<TowerBase>();

	void Awake () {
		startMaxHealth = maxhealth;
		startShield = shield;
		move = GetComponent<TweenMove>();
	}

	void OnSpawn () {
		SpawnCount++;
		maxhealth = startMaxHealth;
		health = maxhealth;
		shield = startShield;
		castEndTime = 0.0f;
		damageReduction.Clear();
		PoolManager.Props[gameObject.name] = this;
	}

	/// <summary>
	/// RangeTrigger tells the enemy which towers list it, so that it can leave their lists when it
	/// is despawned: a deactivated collider sends no trigger exit.
	/// </summary>
	void AddTower (TowerBase tower) {
		towers.Add(tower);
	}

	void RemoveTower (TowerBase tower) {
		towers.Remove(tower);
	}

	void OnDespawn () {
		foreach (TowerBase tower in towers) {
			if (tower) {
				tower.inRange.Remove(gameObject);
			}
		}
		towers.Clear();
	}

	void OnDestroy () {
		Properties p;
		if (PoolManager.Props.TryGetValue(gameObject.name, out p) && p == this) {
			PoolManager.Props.Remove(gameObject.name);
		}
	}

	public bool IsAlive () {
		return health > 0.0f;
	}

	public bool IsCasting () {
		return Time.time < castEndTime;
	}

	public void IncreaseSpeed (float factor) {
		move.speed *= factor;
	}

	/// <summary>
	/// Adds a share (0.5 = half) by which damage from that tower type is reduced, up to all of it.
	/// </summary>
	public void AddDamageReductionFromPower (TowerManager.eTowerType towerType, float reduction) {
		float current;
		damageReduction.TryGetValue(towerType, out current);
		damageReduction[towerType] = Mathf.Clamp01(current + reduction);
	}

	public void Heal (float amount) {
		health = Mathf.Min(health + amount, maxhealth);
	}

	public void StopMove () {
		move.enabled = false;
	}

	public void ContinueMove () {
		move.enabled = true;
	}

	/// <summary>
	/// Casting lasts castTime; the sound with soundId plays if there is one. Nothing draws the
	/// animation, so animId only names it.
	/// </summary>
	public void Cast (int animId, int soundId) {
		castEndTime = Time.time + castTime;
		if (soundId >= 0 && soundId < castSounds.Length) {
			AudioManager.Play(1.0f, castSounds[soundId], transform.position);
		}
	}

	/// <summary>
	/// Damage from a tower, less the reduction for its type; the shield absorbs it first.
	/// </summary>
	public void Hit (float damage, TowerManager.eTowerType towerType) {
		if (!IsAlive()) {
			return;
		}
		float reduction;
		if (damageReduction.TryGetValue(towerType, out reduction)) {
			damage *= 1.0f - reduction;
		}
		float absorbed = Mathf.Min(shield, damage);
		shield -= absorbed;
		health -= damage - absorbed;
		if (health <= 0.0f) {
			health = 0.0f;
			GameHandler.instance.EnemyKilled(this);
			DropCoin();
			PoolManager.Pools["Enemies"].Despawn(gameObject);
		}
	}

	/// <summary>
	/// A kill leaves a coin worth coinValue where the enemy fell, from the pool "Coins".
	/// </summary>
	void DropCoin () {
		string drop = string.Empty;
		if (GlobalManager.Instance && GlobalManager.Instance.coinPrefabs.Length > 0) {
			GameObject coin = PoolManager.Pools["Coins"].Spawn(GlobalManager.Instance.coinPrefabs[0], transform.position + Vector3.up, Quaternion.identity);
			coin.GetComponent<CoinScript>().SetGiveResources(coinValue);
			drop = ", drops " + coin.name + " worth " + coinValue;
		}
		Debug.Log(gameObject.name + " killed" + drop);
	}
}
