// Stand-in for NGUI's NGUITools: SetActive sets the object's own active state at once.
using UnityEngine;

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) { if (go) go.SetActive(state); }
}
