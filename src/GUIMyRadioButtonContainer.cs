/// <summary>
/// Group of check buttons of which exactly one is checked: a click checks the clicked one, unchecks
/// the others and fires only the clicked one's function.
/// </summary>
public class GUIMyRadioButtonContainer : GUIMyContainer
{
	public void Add(GUIMyCheckButton pButton)
	{
		// A checked radio button cannot be unchecked by clicking it again.
		pButton.isUncheckable = false;
		base.Add(pButton);
	}

	public override void Draw(GUIMyISoundHandler pSound)
	{
		for (int i = 0; i < Count; i++)
		{
			GUIMyCheckButton button = (GUIMyCheckButton)Get(i);
			bool wasChecked = button.isChecked;
			button.Draw(pSound);
			if (!wasChecked && button.isChecked)
			{
				for (int j = 0; j < Count; j++)
				{
					if (j != i)
					{
						((GUIMyCheckButton)Get(j)).isChecked = false;
					}
				}
			}
		}
	}
}
