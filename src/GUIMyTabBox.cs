// Cross platform encapsulation of gui mytab
// NOTE: The elements of a GUIMyTab have to be initialized and added...
public class GUIMyTabBox : GUIMyElement
{
	private GUIMyButton[] mButtons = null;
	/// <summary>
	/// Indexed by mSelectedTab in DrawActive, in parallel with mButtons, so it needs an entry for
	/// every selectable index.
	/// </summary>
	private GUIMyElementBase[] mTabs = null;
	
    /// <summary>
    /// Public and set without raising mOnTabChanged. A negative value draws the buttons with no tab
    /// content.
    /// </summary>
    public int mSelectedTab = 0;
	public bool mIsHidden = false;
	
	private UnityEngine.Color mSelectedColor;
    private float mNotSelectedColorFactor;
	
	public System.EventHandler mOnTabChanged;
    public GUIMyContainer mAdditionalElements; //these elements are drawn globally, no matter which tab

	public GUIMyTabBox(UnityEngine.Rect pRect, float pTabBtnSize, string[] pTabNames, GUIMyElementBase[] pTabs, UnityEngine.Color pSelectedButtonColor, float pNotSelectedButtonColorFactor) : base(pRect, string.Empty, true)
	{
		this.mTabs = pTabs;
		
		// Setup buttons
        UnityEngine.Rect btnRect = new UnityEngine.Rect(pRect);
        btnRect.yMax = btnRect.yMin + pTabBtnSize;
        // The buttons share a top strip pTabBtnSize high, split evenly. For example, width 300
        // with three names gives 100-wide buttons at x, x+100 and x+200.
        btnRect.width /= pTabNames.Length;
		
		this.mButtons = new GUIMyButton[pTabNames.Length];
		for (int i=0; i<pTabNames.Length; ++i)
		{
			// A per-iteration copy, so each lambda captures its own index instead of the shared
			// loop variable.
			int tabIndex = i;
			
			this.mButtons[i] = new GUIMyButton(btnRect, pTabNames[i], () => 
            {
				int previousTab = mSelectedTab;
				mSelectedTab = tabIndex;
				
				// Clicking the tab that is already selected raises no event.
				if (previousTab != mSelectedTab && mOnTabChanged != null)
				{
					mOnTabChanged(this, System.EventArgs.Empty);
				}
            });
			
			btnRect.x += btnRect.width;
		}
		
        this.mAdditionalElements = new GUIMyContainer();

        //set colors
        this.mSelectedColor = pSelectedButtonColor;
        this.mNotSelectedColorFactor = pNotSelectedButtonColorFactor;
	}
	
	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		if (this.mIsHidden == true)
        {
			return;
		}
		
		//draw tab buttons:
        UnityEngine.Color previousColor = UnityEngine.GUI.color;
        
        for (int i = 0; i < mButtons.Length; ++i)
        {
            // The selected button gets the fixed color; the others get the incoming GUI color
            // scaled by the factor.
            UnityEngine.Color currentColor = (i == mSelectedTab) ? this.mSelectedColor : previousColor * this.mNotSelectedColorFactor;
            // Alpha always comes from the incoming color, so outer fades still apply to every
            // button.
            currentColor.a = previousColor.a;
            UnityEngine.GUI.color = currentColor;
            mButtons[i].Draw(pSound);
        }

        // Restored before drawing content, so the tab elements see the caller's color.
        UnityEngine.GUI.color = previousColor;

		//draw tab content:
        if (this.mSelectedTab >= 0)
        {
            mTabs[this.mSelectedTab].Draw(pSound);
        }

        //NOTE: the elements of 'mAdditionalElements' are drawn globally, even if their tab is not selected
        mAdditionalElements.Draw(pSound);
    }

    public UnityEngine.Rect GetTabButtonRect(int pIndex)
    {
        if (pIndex >= 0 &&
            mButtons.Length > pIndex)
        {
            return mButtons[pIndex].rect;
        }
        else
        {
            // An out-of-range index yields an empty rect instead of throwing.
            return new UnityEngine.Rect(0.0f, 0.0f, 0.0f, 0.0f);
        }
    }

    public void SetTabButtonRect(int pIndex, UnityEngine.Rect pRect)
    {
        if (pIndex >= 0 &&
            mButtons.Length > pIndex)
        {
            mButtons[pIndex].rect = pRect;
        }
        else
        {
            UnityEngine.Debug.LogError("GUIMyTabBox: SetTabButtonRect: index '" + pIndex + "' out of bounds!");
        }
    }

    public void TrySelectTab(int pTabIndex)
    {
        // Bounds are checked against mTabs, not mButtons, and the change raises no mOnTabChanged.
        if (pTabIndex >= 0 && pTabIndex < this.mTabs.Length)
        {
            this.mSelectedTab = pTabIndex;
        }
    }
}
