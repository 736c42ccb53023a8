// Cross platform encapsulation of a gui element with a rect, a text, an active state and a tint
public abstract class GUIMyElement : GUIMyElementBase
{
	/// <summary>
	/// A field, so that callers can move or resize it in place.
	/// </summary>
	public UnityEngine.Rect rect;
	public string text;
	/// <summary>
	/// An inactive element is still drawn, but disabled.
	/// </summary>
	public bool isActive;
	/// <summary>
	/// Multiplied into GUI.color, so tints set by the caller (tab buttons, disabled windows) stay.
	/// </summary>
	public UnityEngine.Color color = UnityEngine.Color.white;

	public GUIMyElement(UnityEngine.Rect pRect, string pText, bool pIsActive)
	{
		rect = pRect;
		text = pText;
		isActive = pIsActive;
	}

	public override void Draw(GUIMyISoundHandler pSound)
	{
		UnityEngine.Color previousColor = UnityEngine.GUI.color;
		bool previousEnabled = UnityEngine.GUI.enabled;

		UnityEngine.GUI.color = previousColor * color;
		UnityEngine.GUI.enabled = previousEnabled && isActive;
		DrawActive(pSound);

		UnityEngine.GUI.color = previousColor;
		UnityEngine.GUI.enabled = previousEnabled;
	}

	public abstract void DrawActive(GUIMyISoundHandler pSound);
}
