/// <summary>
/// Group of check buttons of which exactly one is checked: a click checks the clicked one, unchecks
/// the others and fires only the clicked one's function.
/// </summary>
public class GUIMyRadioButtonContainer : GUIMyContainer
{
	private System.Collections.Generic.List<GUIMyCheckButton> m_buttons = new System.Collections.Generic.List<GUIMyCheckButton>();

	public void Add(GUIMyCheckButton pButton)
	{
		// A checked radio button cannot be unchecked by clicking it again.
		pButton.isUncheckable = false;
		m_buttons.Add(pButton);
		base.Add(pButton);
	}

	public override void Draw(GUIMyISoundHandler pSound)
	{
		for (int i = 0; i < m_buttons.Count; i++)
		{
			bool wasChecked = m_buttons[i].isChecked;
			m_buttons[i].Draw(pSound);
			if (!wasChecked && m_buttons[i].isChecked)
			{
				for (int j = 0; j < m_buttons.Count; j++)
				{
					if (j != i)
					{
						m_buttons[j].isChecked = false;
					}
				}
			}
		}
	}
}
