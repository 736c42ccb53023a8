/// <summary>
/// Base for a GUI window that owns an ordered list of elements and at most one popup window.
/// Elements are drawn in list order, so later ones lie on top. While a popup is set, Draw disables
/// the window's own elements and tints them with DisabledColor, then draws the popup over them.
/// Once the popup reports closed after its draw, the window drops it and raises OnPopupClose.
/// Update only forwards to the popup, and IsOverGUI counts only a present popup as covering the
/// screen.
/// </summary>
public abstract class GUIMyWindowBase
{
    //############################ FIELDS: ############################
    protected GUIMyISoundHandler m_sound;
    /// <summary>
    /// Null when there is no popup. Draw clears it once the popup closes, and SetPopup replaces it.
    /// </summary>
    private GUIMyWindowPopupBase m_popup;
    protected bool m_isEnabled = true;
    protected System.Collections.Generic.List<GUIMyElementBase> m_elements = new System.Collections.Generic.List<GUIMyElementBase>();

    //############################ CONSTRUCTORS: ############################
    public GUIMyWindowBase(GUIMyISoundHandler p_sound)
    {
        m_sound = p_sound;
    }

    //############################ CONSTANTS & STATIC: ############################
    private static UnityEngine.Color s_disabledColor = new UnityEngine.Color(0.2f, 0.2f, 0.2f, 1.0f);

    /// <summary>
    /// Static and shared by every window. It also applies when the window is disabled through
    /// IsEnabled or drawn inside an outer disabled GUI.
    /// </summary>
    public static UnityEngine.Color DisabledColor
    {
        get { return s_disabledColor; }
        set { s_disabledColor = value; }
    }

    //############################ PROPERTIES: ############################
    public bool IsEnabled
    {
        get { return m_isEnabled; }
        set { m_isEnabled = value; }
    }

    public bool IsPopupDrawn
    {
        get { return m_popup != null; }
    }

    public GUIMyWindowPopupBase Popup
    {
        get { return m_popup; }
    }

    public void SetPopup(GUIMyWindowPopupBase popup)
    {
        // Replacing a popup raises OnPopupClose for the old one, after a warning if it was still
        // open, so passing null acts as a forced close. Setting a popup when none exists raises
        // nothing.
        if (m_popup != null)
        {
            if (!m_popup.IsClosed)
            {
                UnityEngine.Debug.LogWarning("GUIWindowBase: SetPopup: popup was already set and was still open! " + m_popup.GetType().FullName);
            }

            if (OnPopupClose != null)
            {
                OnPopupClose();
            }
        }

        m_popup = popup;
    }

    public System.Action OnPopupClose { get; set; }

    //############################ PUBLIC METHODS: ############################
    public void AddElement(GUIMyElementBase element)
    {
        m_elements.Add(element);
    }

    public void RemoveElement(GUIMyElementBase element)
    {
        m_elements.Remove(element);
    }

    /// <summary>
    /// Returns the first element in draw order that is a T or a subclass of it, or null if none is.
    /// </summary>
    public T FindElementOfType<T>() where T : GUIMyElementBase
    {
        for (int i = 0; i < m_elements.Count; ++i)
        {
            if (m_elements[i] is T)
            {
                return (T)m_elements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps the new element at the old one's draw position; without the old one it is inserted
    /// first, under all others.
    /// </summary>
    public void ReplaceElement(GUIMyElementBase oldElement, GUIMyElementBase newElement)
    {
        int index = 0;
        if (m_elements.Contains(oldElement))
        {
            // Only the first occurrence is replaced if the element was added more than once.
            index = m_elements.IndexOf(oldElement);
            m_elements.RemoveAt(index);
        }

        m_elements.Insert(index, newElement);
    }

    public GUIMyIcon AddElementWithIcon(GUIMyElement element, UnityEngine.Texture2D iconTexture)
    {
        m_elements.Add(element);

        // The icon takes the element's rect and active state as they are now and is not linked to
        // the element afterwards.
        GUIMyIcon icon = GetIcon(element.rect, element.isActive, iconTexture);
        if (icon != null)
        {
            // Added after the element, so the icon is drawn on top of it.
            m_elements.Add(icon);
        }
        return icon;
    }

    public GUIMyIcon AddElementWithIcon(GUIMyElement element, UnityEngine.Texture2D iconTexture, float animationIntensity)
    {
        m_elements.Add(element);

        GUIMyIcon icon = GetIcon(element.rect, element.isActive, iconTexture, animationIntensity);
        if (icon != null)
        {
            m_elements.Add(icon);
        }
        return icon;
    }

    public GUIMyIcon GetIcon(UnityEngine.Rect pRect, bool pIsActive, UnityEngine.Texture2D iconTexture)
    {
        if (iconTexture != null)
        {
            UnityEngine.Rect iconRect = new UnityEngine.Rect(pRect);
            iconRect.height *= 0.5f;
            iconRect.xMin = pRect.xMax - iconRect.height;
            // The icon is a square half the element's height, placed at its top-right corner. For
            // example, rect (10,20,200,60) gives an icon at (180,20,30,30).
            iconRect.width = iconRect.height;

            return new GUIMyIcon(iconRect, iconTexture) { isActive = pIsActive };
        }
        return null;
    }

    public GUIMyIcon GetIcon(UnityEngine.Rect pRect, bool pIsActive, UnityEngine.Texture2D iconTexture, float animationIntensity)
    {
        if (iconTexture != null)
        {
            UnityEngine.Rect iconRect = new UnityEngine.Rect(pRect);
            iconRect.height *= 0.5f;
            iconRect.xMin = pRect.xMax - iconRect.height;
            iconRect.width = iconRect.height;

            return new GUIMyIcon(iconRect, iconTexture, animationIntensity) { isActive = pIsActive };
        }
        return null;
    }

    public void AddButtonWithLockIcon(GUIMyElement element, UnityEngine.Texture2D lockIcon, bool isUnlocked)
    {
        if (isUnlocked)
        {
            AddElement(element);
        }
        else
        {
            element.isActive = false;
            // If lockIcon is null, only the inactive element is added.
            AddElementWithIcon(element, lockIcon);
        }
    }

    public void ClearElements()
    {
        m_elements.Clear();
    }

    public virtual void Update()
    {
        if (m_popup != null)
        {
            m_popup.Update();
        }
    }

    public virtual void Draw()
    {
        bool previousEnabled = UnityEngine.GUI.enabled;
        // The window's own elements take input only when the window is enabled, no popup is set
        // and the outer GUI was enabled.
        UnityEngine.GUI.enabled = m_isEnabled && m_popup == null && previousEnabled;

        UnityEngine.Color previousColor = UnityEngine.GUI.color;
        if (!UnityEngine.GUI.enabled)
        {
            UnityEngine.GUI.color = DisabledColor;
        }

        foreach (GUIMyElementBase element in m_elements)
        {
            element.Draw(m_sound);
        }

        // Restored before the popup draws, so the popup sees the caller's enabled state and color
        // rather than the disabled tint.
        UnityEngine.GUI.enabled = previousEnabled;
        UnityEngine.GUI.color = previousColor;

        if (m_popup != null)
        {
            m_popup.Draw();

            // Checked right after the draw, so a popup closed by its own button this frame is
            // dropped at once. OnPopupClose runs after m_popup is null, so a handler can set a new
            // popup without triggering the close handler again.
            if (m_popup.IsClosed)
            {
                m_popup = null;

                if (OnPopupClose != null)
                {
                    OnPopupClose();
                }
            }
        }
    }

    public virtual void Rebuild()
    {
    }

    public virtual void Destroy()
    {
    }

    public virtual bool IsOverGUI(UnityEngine.Vector3 position)
    {
        return m_popup != null;
    }
}
