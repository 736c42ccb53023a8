// Stand-in for NGUI's UIScrollView: nothing is drawn, so updating the scroll bars changes nothing.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	public void UpdateScrollbars() { }
}
