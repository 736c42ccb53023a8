// Cross platform encapsulation of gui input field, always with description text left of it
public class GUIMyInputBox : GUIMyText
{
	/// <summary>
	/// Invoked at the end of DrawActive with this box whenever mInputText differs from its value
	/// before the frame's draw.
	/// </summary>
	public delegate void OnTextChanged(GUIMyInputBox pInputBox);
	public OnTextChanged OnTextChangedCallback;

	private UnityEngine.Rect mInputRect;
	
    public GUIMyInputBox(UnityEngine.Rect pRect, string pText, string pStyle) : this(pRect, pText, pStyle, null){ }

    public GUIMyInputBox(UnityEngine.Rect pRect, string pText, string pStyle, float pRelativeTextSize) : this(pRect, pText, pStyle, pRelativeTextSize, null) { }

    /// <summary>
    /// Defaults to half the width for the label and no callback; useCleanup keeps its field default
    /// of true.
    /// </summary>
    public GUIMyInputBox(UnityEngine.Rect pRect, string pText, string pStyle,  OnTextChanged pOnTextChanged) : this(pRect, pText, pStyle, 0.5f, pOnTextChanged){}

	public GUIMyInputBox(bool cleanup, UnityEngine.Rect pRect, string pText, string pStyle,  OnTextChanged pOnTextChanged) : this(pRect, pText, pStyle, 0.5f, pOnTextChanged)
	{
		// Runs after the chained constructor, so this is the only constructor that can turn
		// cleanup off.
		useCleanup = cleanup;
	}

    public string mInputText = string.Empty;
    /// <summary>
    /// A value of zero or less uses CleanUpString's own default limit. Without cleanup there is no
    /// length limit at all.
    /// </summary>
    public int mMaxLength = -1;
	public bool useCleanup = true;

    public GUIMyInputBox(UnityEngine.Rect pRect, string pText, string pStyle, float pRelativeTextSize, OnTextChanged pOnTextChanged)
        : base(pRect, pText, pStyle)
	{
		OnTextChangedCallback = pOnTextChanged;
		
        mInputRect = new UnityEngine.Rect(pRect);
        // The left pRelativeTextSize fraction holds the label and the rest holds the field. For
        // example, width 400 at 0.5 gives the label x to x+200 and the field x+200 to x+400.
        mInputRect.xMin += mInputRect.width * pRelativeTextSize;
        rect.xMax = mInputRect.xMin;
	}
			
	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		base.DrawActive(pSound);
		
		string previous = mInputText;
		
		if (useCleanup)
        {
            // Chars are filtered here using a regular expression
            if (mMaxLength > 0)
            {
                mInputText = GUIMyUtility.CleanUpString(UnityEngine.GUI.TextField(mInputRect, mInputText), mMaxLength);
            }
            else
            {
                mInputText = GUIMyUtility.CleanUpString(UnityEngine.GUI.TextField(mInputRect, mInputText));
            }
        }
        else
        {
            mInputText = UnityEngine.GUI.TextField(mInputRect, mInputText);
        }
			
		// Text assigned to mInputText from outside that cleanup alters also counts as a change and
		// fires the callback on the next draw.
		if (OnTextChangedCallback != null &&previous != mInputText)
		{
			OnTextChangedCallback(this);
		}
    }
}
