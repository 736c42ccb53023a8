using UnityEngine;
using System.Collections.Generic;

public class RangeTrigger : MonoBehaviour
{
    TowerBase towerScript;

    void Start()
    {
        // The tower component is looked up among the children of this trigger's parent.
        towerScript = transform.parent.gameObject.GetComponentInChildren<TowerBase>();
    }

    //Reads the collission objects name and adds to the towerScript list. Also calls startInvoke() if there wasn't alreeady enemies in list
    void OnTriggerEnter(Collider col)
    {
        GameObject go = col.gameObject;
        // Enemies that are inactive or whose pooled health is already zero are not tracked.
        if (go.layer != SV.enemyLayer || !go.active || PoolManager.Props[go.name].health <= 0) {
            return;
        }
        // The enemy's tag must equal the name of the tower's target type, unless the tower targets
        // Both.
        if (towerScript.myTargets == TowerBase.EnemyType.Both || go.tag == towerScript.myTargets.ToString()) {
            towerScript.inRange.Add(go);
            go.SendMessage("AddTower", towerScript);
            // The first enemy in range starts the tower's invoke.
            if (towerScript.inRange.Count == 1) {
                towerScript.StartInvoke(0);
            }
        }
    }

    //removes the listed enemy when exiting range
    void OnTriggerExit(Collider col)
    {
        GameObject go = col.gameObject;
        // Only listed enemies get RemoveTower, so it always pairs with an earlier AddTower.
        if (towerScript.inRange.Contains(go))
        {
            towerScript.inRange.Remove(go);
            go.SendMessage("RemoveTower", towerScript);
        }
    }
}
