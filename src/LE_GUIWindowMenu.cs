using UnityEngine;

/// <summary>
/// Displays additional menu items in the lower right corner.
/// </summary>
public class LE_GUIWindowMenu : GUIMyWindowBase
{
    private readonly LE_Config m_conf;
    private readonly string[] m_buttonNames;
    private Rect m_GUIRect;
    private bool m_nextIsMenuVisible;
    private bool m_isMenuVisible = false;
    private GUIMyButton m_btn;
    private GUIMyContainer m_menu = new GUIMyContainer();

    /// <summary>
    /// Initializes a new instance of the <see cref="LE_GUIWindowMenu" /> class.
    /// </summary>
    /// <param name="p_LEConf"> Level Editor config.</param>
    /// <param name="p_buttonNames">The names of the buttons to be displayed in the menu.</param>
    /// <param name="p_sound">Interface to the sound handler.</param>
    public LE_GUIWindowMenu(LE_Config p_LEConf, string[] p_buttonNames, GUIMyISoundHandler p_sound):base(p_sound)
    {
        m_conf = p_LEConf;
        m_buttonNames = p_buttonNames;
        Rebuild();
    }

    /// <summary>
    /// Determines whether the specified position is over the GUI. That is true if it is over the button for displaying the menu or over the menu itself.
    /// </summary>
    /// <param name="p_position">The position.</param>
    /// <returns>
    ///   <c>true</c> if the position is over the GUI; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsOverGUI(Vector3 p_position)
    {
        // While the menu is open every position counts as over the GUI, so clicks elsewhere do not
        // reach the editor.
        return base.IsOverGUI(p_position) || m_GUIRect.Contains(p_position) || m_isMenuVisible;
    }

    /// <summary>
    /// Rebuild the dynamic element of the menu.
    /// </summary>
    public override void Rebuild()
    {
        base.Rebuild();
        ClearElements();
        m_menu.Clear();
        Rect iconRect=new Rect(0f, 0f, m_conf.ButtonHeight, m_conf.ButtonHeight);
        // The click only records the wanted state; Update applies it, so the element list is not
        // changed from inside the button's callback.
        m_btn=new GUIMyButton(iconRect,string.Empty,()=>{m_nextIsMenuVisible=!m_isMenuVisible;});
        AddElement(m_btn);
        Rect buttonRect=new Rect(iconRect);
        buttonRect.xMin+=m_conf.Padding;
        buttonRect.yMin+=m_conf.Padding;
        buttonRect.xMax-=m_conf.Padding;
        buttonRect.yMax-=m_conf.Padding;
        AddElement(new GUIMyIcon(buttonRect, m_conf.SettingsIcon));

        // The menu box starts right below the icon; its height fits all buttons, e.g. 2 names,
        // ButtonHeight 40, Padding 5 give 5+2*45 = 95 pixels.
        Rect menuBgRect=new Rect(0f, iconRect.yMax,2f*m_conf.Padding+m_conf.ButtonWidth, m_conf.Padding+m_buttonNames.Length*(m_conf.ButtonHeight+m_conf.Padding));
        m_menu.Add(new GUIMyBox(menuBgRect,string.Empty));
        Rect tempButtonRect=new Rect(menuBgRect);
        tempButtonRect.xMin+=m_conf.Padding;
        tempButtonRect.xMax-=m_conf.Padding;
        tempButtonRect.yMin+=m_conf.Padding;
        tempButtonRect.height=m_conf.ButtonHeight;
        for (int i = 0; i < m_buttonNames.Length; i++)
        {
            int indexCopy=i;
            // The click reports the button's name and this window, so handlers tell buttons apart
            // by name.
            m_menu.Add(new GUIMyButton(tempButtonRect, m_buttonNames[i], () => { LE_EventInterface.OnAdditionalLeftMenuButtonClick(m_buttonNames[indexCopy], this);}));
            tempButtonRect.y+=tempButtonRect.height+m_conf.Padding;
        }
        m_GUIRect=new Rect(iconRect);
        m_GUIRect.xMin-=2;
        m_GUIRect.yMin-=2;
        m_GUIRect.xMax+=2;
        m_GUIRect.yMax+=2;
    }

    /// <summary>
    /// Update the menu's inner state, check if the player clicked the open/close button.
    /// </summary>
    public override void Update()
    {
        base.Update();
        // The menu container is added or removed only when the wanted state differs from the
        // current one, so it is never added twice.
        if(m_nextIsMenuVisible!=m_isMenuVisible)
        {
            if(m_isMenuVisible)
            {
                m_btn.color=Color.white;
                RemoveElement(m_menu);
            }
            else
            {
                m_btn.color = Color.green;
                AddElement(m_menu);
            }
            m_isMenuVisible = !m_isMenuVisible;
        }
    }
}
