// Cross platform encapsulation of gui toggle
public class GUIMyCheckButton : GUIMyButton
{
	public bool isChecked;
	/// <summary>
	/// False in a radio group, where clicking the checked button leaves it checked.
	/// </summary>
	public bool isUncheckable = true;

	public GUIMyCheckButton(UnityEngine.Rect pRect, string pText, ButtonFunction pFunction, bool pIsChecked)
		: base(pRect, pText, pFunction)
	{
		isChecked = pIsChecked;
	}

	/// <summary>
	/// A click flips the state and calls the function.
	/// </summary>
	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		bool isCheckedNew = UnityEngine.GUI.Toggle(rect, isChecked, text);
		if (isCheckedNew != isChecked && (isCheckedNew || isUncheckable))
		{
			isChecked = isCheckedNew;
			if (pSound != null)
			{
				pSound.PlayButtonClickSound();
			}
			m_function();
		}
	}
}
