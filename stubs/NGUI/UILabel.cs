// Stand-in for NGUI's UILabel: holds the text and colour that callers set; the text is never null.
using UnityEngine;

public class UILabel : UIWidget {
	[SerializeField] string mText = string.Empty;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }
}
