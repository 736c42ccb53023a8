/*
 * Draws a two-point line from the projectile's start to its target, or to its end position without
 * a target; it is shown after OnSpawn's frame-end wait and hidden on OnDespawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LaserHelper : MonoBehaviour {
	
	public Projectile proj;
	public LineRenderer line;
	
	IEnumerator OnSpawn(){
		yield return new WaitForEndOfFrame();
		line.SetPosition(0, proj.startPos);
		line.SetPosition(1, transform.position);
		line.enabled = true;
	}
	
	void Update () {
		if(proj.target){
			line.SetPosition(1, proj.target.position);	
		}else{
			line.SetPosition(1, proj.endPos);
		}
	}
	
	void OnDespawn(){
		line.enabled = false;
	}
}
