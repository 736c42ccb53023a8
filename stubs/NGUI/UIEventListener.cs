// Stand-in for NGUI's UIEventListener: one per object, whose onClick handlers a host click raises.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener ? listener : go.AddComponent<UIEventListener>();
	}
}
