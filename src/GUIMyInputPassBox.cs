// Cross platform encapsulation of gui password input field, always with description text left of it
public class GUIMyInputPassBox : GUIMyText
{
	private UnityEngine.Rect mInputRect;
	
    public string mInputText = string.Empty;

    /// <summary>
    /// The label takes the left half and the field the right half.
    /// </summary>
    public GUIMyInputPassBox(UnityEngine.Rect pRect, string pText, string pStyle) : base(pRect, pText, pStyle)
	{
		// Initialize text rect
        mInputRect = new UnityEngine.Rect(pRect);
        mInputRect.xMin += mInputRect.width * 0.5f;
        rect.xMax = mInputRect.xMin;
	}
			
	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		base.DrawActive(pSound);
		
		string currentInput = null;
		// On Repaint and MouseDown the field gets stars. On other events, such as key input, it
		// gets the real text, so editing works on real characters.
		if (UnityEngine.Event.current.type == UnityEngine.EventType.Repaint ||
            UnityEngine.Event.current.type == UnityEngine.EventType.MouseDown)
        {
			currentInput = string.Empty;
			for (int i=0; i<mInputText.Length; i++)
            {
				currentInput += "*"; //replace with '*'
			}
		}
		else
        {
			currentInput = mInputText;
		}
		
		// Without clearing, a change from an earlier control would copy the displayed stars into
		// mInputText.
		UnityEngine.GUI.changed = false; //clear the changed flag
			
		// Chars are filtered here using a regular expression
        currentInput = GUIMyUtility.CleanUpString(UnityEngine.GUI.TextField(mInputRect, currentInput));
			
		if (UnityEngine.GUI.changed)
		{
			mInputText = currentInput;
		}
	}
}
