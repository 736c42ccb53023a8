/*
 * Turns a tower about its vertical axis toward its target, falling back to the first in-range
 * object when the current target has left towerScript.inRange.
 */
using UnityEngine;

public class TowerRotation : MonoBehaviour
{
	public float damping;

	[HideInInspector]
	public TowerBase towerScript;
	
	void Awake() {
		// Update runs only after enabled is set back to true.
		this.enabled = false;
	}
	
	void Update()
	{
		Transform lookTarget = towerScript.currentTarget;
		
		if (lookTarget && !towerScript.inRange.Contains(lookTarget.gameObject))
		{
			if (towerScript.inRange.Count > 0)
			{
				lookTarget = towerScript.inRange[0].transform;
			}
			else
			{
				lookTarget = null;
			}
		}
		
		if (!lookTarget)
		{
			return;
		}
    	Vector3 look = lookTarget.position - transform.position;
		// With damping 20 the step is deltaTime/2 per frame; larger damping turns more slowly.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(look), Time.deltaTime / (damping / 10));
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
	}
}
