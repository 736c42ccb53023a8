// Stand-in for NGUI's UIButton: the click targets set by the scene, and the button being dispatched.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public static UIButton current;
	public List<EventDelegate> onClick = new List<EventDelegate>();
}
