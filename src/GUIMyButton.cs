// Cross platform encapsulation of gui button
public class GUIMyButton : GUIMyElement
{
	public delegate void ButtonFunction();

	protected ButtonFunction m_function;
	/// <summary>
	/// Name of the skin style; null draws with "Button".
	/// </summary>
	private string m_style;

	// Constructor which is instantly activated
	public GUIMyButton(UnityEngine.Rect pRect, string pText, ButtonFunction pFunction)
		: this(pRect, pText, pFunction, true, null)
	{
	}

	public GUIMyButton(UnityEngine.Rect pRect, string pText, ButtonFunction pFunction, bool pIsActive, string pStyle)
		: base(pRect, pText, pIsActive)
	{
		m_function = pFunction;
		m_style = pStyle;
	}

	/// <summary>
	/// Plays the sounds through GUIMySound and calls the function on a click.
	/// </summary>
	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		if (GUIMySound.GUISoundButton(rect, text, pSound, m_style ?? "Button"))
		{
			m_function();
		}
	}
}
