// Stand-in for NGUI's UIWidget, the base of labels, sprites and textures: holds colour, depth and size.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public void SetDimensions(int w, int h) { mWidth = w; mHeight = h; }
}
