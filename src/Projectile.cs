using UnityEngine;

/// <summary>
/// A tower's shot, from the pool "Projectiles". It flies from startPos to its target, or to endPos
/// once the target is gone, and on arrival deals its damage to the target. A laser (LaserHelper)
/// is a projectile whose beam is drawn from startPos.
/// </summary>
public class Projectile : MonoBehaviour {

	public float speed = 30.0f;

	[HideInInspector]
	public Vector3 startPos;
	[HideInInspector]
	public Vector3 endPos;
	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public float damage;
	[HideInInspector]
	public TowerManager.eTowerType towerType;

	void Update () {
		// A despawned enemy is gone, even though its pooled object still exists.
		if (target && !target.gameObject.activeInHierarchy) {
			target = null;
		}
		if (target) {
			endPos = target.position;
		}
		transform.position = Vector3.MoveTowards(transform.position, endPos, speed * Time.deltaTime);
		if (transform.position == endPos) {
			if (target) {
				target.GetComponent<Properties>().Hit(damage, towerType);
			}
			PoolManager.Pools["Projectiles"].Despawn(gameObject);
		}
	}
}
