// Stand-in for NGUI's UISlider: a value from 0 to 1, and the targets that a host slide notifies.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour {
	[SerializeField] float mValue = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
