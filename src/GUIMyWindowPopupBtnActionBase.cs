/// <summary>
/// Popup with a background box and a centred row of named buttons along its bottom edge. Each click
/// looks up its button's action by name in m_btnActions at click time, so actions added later
/// through AddOnButtonFunction take effect without rebuilding the buttons. Every action starts as
/// Close. With exactly one button, Update also fires that action on Return and plays the click
/// sound. Button names are dictionary keys, so duplicate names throw during construction.
/// </summary>
public abstract class GUIMyWindowPopupBtnActionBase : GUIMyWindowPopupBase
{
    //addressable elements:
    protected GUIMyButton m_closeButton;
    protected UnityEngine.Rect m_rect;
    protected GUIMyBox m_bgBox;

    //list1:
    protected System.Collections.Generic.Dictionary<string, System.Action> m_btnActions = new System.Collections.Generic.Dictionary<string, System.Action>(); //NOTE: these get primarily set only once in the constructor
    //list2:
    protected System.Collections.Generic.Dictionary<string, GUIMyButton> m_btns = new System.Collections.Generic.Dictionary<string, GUIMyButton>();


    public GUIMyWindowPopupBtnActionBase(GUIMyISoundHandler p_sound, UnityEngine.Rect p_rect, string[] p_buttonNames, float p_padding, float p_btnHeight, float p_btnWidth)
        : base(p_sound)
    {
        //store rect:
        m_rect = p_rect;

        //add box:
        m_bgBox = new GUIMyBox(p_rect, string.Empty);
        AddElement(m_bgBox);

        //add buttons:
        float btnY = p_rect.yMax - p_padding - p_btnHeight;
        float btnX;
        // Even count example: xMin 0, xMax 400, width 100, padding 20 and two buttons give btnX
        // 90. The buttons span 90–190 and 210–310, centred on 200.
        if (p_buttonNames.Length % 2 == 0)
        {
            btnX = 0.5f * (p_rect.xMin + p_rect.xMax - p_padding) - p_btnWidth - ((0.5f * p_buttonNames.Length) - 1.0f) * (p_btnWidth + p_padding);
        }
        else
        {
            // Odd count example: the same rect with three buttons gives btnX 30. The middle button
            // spans 150–250, centred on 200.
            btnX = 0.5f * (p_rect.xMin + p_rect.xMax - p_btnWidth) - (0.5f * (p_buttonNames.Length - 1)) * (p_btnWidth + p_padding);
        }

        for (int i = 0; i < p_buttonNames.Length; ++i)
        {
            string buttonName = p_buttonNames[i];

            //rect:
            UnityEngine.Rect btnRect = new UnityEngine.Rect((btnX + i * (p_padding + p_btnWidth)), btnY, p_btnWidth, p_btnHeight);

            //action:
            System.Action action = null;
            // Every button closes the popup by default. Functions added later are appended, so
            // Close runs before them.
            action += Close; //by default

            m_btnActions.Add(p_buttonNames[i], action);

            //button:
            GUIMyButton button = new GUIMyButton(btnRect, buttonName,
                                                 delegate()
                                                 {
                                                     System.Action doAction = m_btnActions[buttonName];
                                                     if (doAction != null)
                                                     {
                                                         doAction();
                                                     }
                                                 });

            m_btns.Add(p_buttonNames[i], button);

            AddElement(button);
        }
    }
    /// <summary>
    /// Static, so one Return press seen by several single-button popups in the same frame fires
    /// only one action.
    /// </summary>
    protected static int s_keyPressedFrameNum = -1;

    public GUIMyButton GetButton(string buttonName)
    {
        // An unknown name throws KeyNotFoundException.
        return m_btns[buttonName];
    }

    public void AddOnButtonFunction(string buttonName, GUIMyButton.ButtonFunction function)
    {
        System.Action action = m_btnActions[buttonName];
        // Delegates are immutable, so += builds a new combined delegate that must be written back
        // to the dictionary.
        action += () => 
        {
            function();
        };
        m_btnActions[buttonName] = action;
    }

    public void AddCloseButton(float p_size, float p_offset, string p_style)
    {
        // Only the first call creates the button; later calls ignore their size, offset and style.
        if (m_closeButton == null)
        {
            UnityEngine.Rect closeBtnRect = new UnityEngine.Rect(m_rect);
            closeBtnRect.xMin = closeBtnRect.xMax - p_size;
            closeBtnRect.x -= p_offset;
            closeBtnRect.yMax = closeBtnRect.yMin + p_size;
            // A p_size square in the top-right corner, moved p_offset left and p_offset down.
            closeBtnRect.y += p_offset;

            m_closeButton = new GUIMyButton(closeBtnRect, string.Empty, Close, true, p_style);
            AddElement(m_closeButton);
        }
    }

    public override void Update()
    {
        base.Update();

        // The Return shortcut applies only to a single-button popup that is enabled, which is
        // false while it shows a popup of its own.
        if (m_btnActions.Count == 1 &&
            (IsEnabled == true))
        {
            bool keyAction = UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Return) &&
                             !(s_keyPressedFrameNum == UnityEngine.Time.frameCount);
            if (keyAction == true)
            {
                s_keyPressedFrameNum = UnityEngine.Time.frameCount;

                System.Collections.Generic.Dictionary<string, System.Action>.ValueCollection.Enumerator iter = m_btnActions.Values.GetEnumerator();
                iter.MoveNext();
                // With exactly one entry, the first enumerated value is the sole action.
                iter.Current();

                if (m_sound != null)
                {
                    m_sound.PlayButtonClickSound();
                }
            }
        }
    }
}
