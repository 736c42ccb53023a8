// Stand-in for NGUI's UITexture: holds the texture that callers set.
using UnityEngine;

public class UITexture : UIWidget {
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}
