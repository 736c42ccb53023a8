// Stand-in for NGUI's UISprite: holds the sprite name and colour that callers set.
using UnityEngine;

public class UISprite : UIWidget {
	[SerializeField] string mSpriteName = string.Empty;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}
