// Cross platform encapsulation of gui texture
public class GUIMyIcon : GUIMyElement
{
	/// <summary>
	/// Nothing is drawn while this is null.
	/// </summary>
	public UnityEngine.Texture2D texture;
	public UnityEngine.ScaleMode scale = UnityEngine.ScaleMode.StretchToFill;

	/// <summary>
	/// Above zero the icon pulses by up to half this many pixels on each side.
	/// </summary>
	private float m_animationIntensity;

	public GUIMyIcon(UnityEngine.Rect pRect, UnityEngine.Texture2D pTexture)
		: this(pRect, pTexture, 0f)
	{
	}

	public GUIMyIcon(UnityEngine.Rect pRect, UnityEngine.Texture2D pTexture, float pAnimationIntensity)
		: base(pRect, string.Empty, true)
	{
		texture = pTexture;
		m_animationIntensity = pAnimationIntensity;
	}

	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		if (texture != null)
		{
			if (m_animationIntensity > 0f)
			{
				UnityEngine.GUI.DrawTexture(HelperGUIMyElements.AnimateRect(rect, m_animationIntensity), texture, scale);
			}
			else
			{
				UnityEngine.GUI.DrawTexture(rect, texture, scale);
			}
		}
	}
}
