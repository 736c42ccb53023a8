/*
 * Serializable set of stat values with a cost array and a model reference, so Unity can show and
 * store it inside components.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgOptions
{
	public float radius = 5;
	public float damage = 1;
	public float shootDelay = 3;
    public int targetCount = 1;
	
	public float[] cost;
	
	public GameObject swapModel;
}
