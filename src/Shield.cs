/*
 * Serializable shield settings edited in the Unity inspector, with maxValue hidden from it.
 */
using UnityEngine;

[System.Serializable]
public class Shield {
	public bool enabled;
	public float value = 10.0f;
	public float interval = 1.0f;
	public float delay = 1.0f;
	public UISlider bar;
	[HideInInspector]
	public float maxValue;
	public TDValue regenType;
	public float regenValue;
}
