using UnityEngine;

/// <summary>
/// A basic popup window with a headline, a custom content part and multiple buttons.
/// </summary>
public class LE_GUIWindowPopupSimple : GUIMyWindowPopupBtnActionBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LE_GUIWindowPopupSimple" /> class.
    /// </summary>
    /// <param name="p_sound">Interface to the sound handler.</param>
    /// <param name="p_conf">Level editor's Config.</param>
    /// <param name="p_rect">Rect for the popup's background box.</param>
    /// <param name="p_headline">The headline.</param>
    /// <param name="p_content">The content element. If null, then no content part will be created.</param>
    /// <param name="p_buttonNames">The names of the buttons.</param>
    public LE_GUIWindowPopupSimple(GUIMyISoundHandler p_sound, LE_Config p_conf, Rect p_rect, string p_headline, GUIMyElementBase p_content, params string[] p_buttonNames)
        : base(p_sound, p_rect, p_buttonNames, 2 * p_conf.Padding, p_conf.ButtonHeight, p_conf.ButtonWidth)
    {
        // The headline area height is the headline height plus the separator offset.
        m_bgBox.AddHeadline(p_conf.PopupHeadlineHeight + p_conf.PopupHeadlineSeparatorOffset, p_conf.PopupHeadlineSeparatorSize, p_conf.PopupHeadlineSeparatorStyle);
        AddElement(new GUIMyText(p_rect, p_headline, p_conf.PopupHeadlineStyle));

        // A null content argument means the popup has no content part.
        if (p_content != null)
        {
            AddElement(p_content);
        }
    }
}
