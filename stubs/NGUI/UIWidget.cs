// Stand-in for NGUI's UIWidget, the base of labels, sprites and textures: holds colour and depth; nothing is drawn, so size changes nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public void SetDimensions(int w, int h) { }
}
