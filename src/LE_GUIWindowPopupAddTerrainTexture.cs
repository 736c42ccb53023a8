using UnityEngine;

/// <summary>
/// Displays a window that allows the player to select one out of multiple terrain splatmaps
/// </summary>
public class LE_GUIWindowPopupAddTerrainTexture : GUIMyWindowPopupBase
{
    private Rect m_GUIRect;
    private ResultCallback m_callback;

    /// <summary>
    /// Initializes a new instance of the <see cref="LE_GUIWindowPopupAddTerrainTexture" /> class.
    /// </summary>
    /// <param name="p_sound">Interface to the sound handler.</param>
    /// <param name="p_conf">Level editor config.</param>
    /// <param name="p_topRight">Pixel position where the upper right corner of the window will be placed.</param>
    /// <param name="p_textures">Textures that will be displayed for selection.</param>
    /// <param name="p_resultFunction">Function to be called when the player selects an active texture.</param>
    public LE_GUIWindowPopupAddTerrainTexture(GUIMyISoundHandler p_sound, LE_Config p_conf,Vector2 p_topRight, Texture2D[] p_textures, ResultCallback p_resultFunction): base(p_sound)
    {
        m_callback = p_resultFunction;
        // One square button per texture plus padding on each side, e.g. 3 textures, ButtonHeight
        // 40, Padding 5 give 3*45+5 = 140 pixels.
        float width = p_textures.Length * (p_conf.ButtonHeight + p_conf.Padding) + p_conf.Padding;
        // The window grows leftwards from the given upper right corner.
        Rect rect = new Rect(p_topRight.x - width, p_topRight.y, width, p_conf.ButtonHeight + 2f * p_conf.Padding);
        AddElement(new GUIMyBox(rect, string.Empty));

        Rect buttonRect = new Rect(rect);
        buttonRect.xMin += p_conf.Padding;
        buttonRect.yMin += p_conf.Padding;
        buttonRect.width = p_conf.ButtonHeight;
        buttonRect.height = p_conf.ButtonHeight;

        for (int i = 0; i < p_textures.Length; i++)
        {
            AddElement(new GUIMyIcon(buttonRect, p_textures[i]));
            // Each closure needs its own copy of the index; capturing the loop variable would
            // report the wrong texture.
            int indexCopy = i;
            // The invisible button lies on top of the icon with the same rect, so the icon stays
            // visible while the click selects it and closes the popup.
            AddElement(new GUIMyButton(buttonRect, string.Empty, () => { m_callback(indexCopy); Close(); }, true, p_conf.InvisibleStyle));
            buttonRect.x += buttonRect.width + p_conf.Padding;
        }

        // The hit area is the window box grown by 2 pixels on every side.
        m_GUIRect = new Rect(rect);
        m_GUIRect.xMin -= 2;
        m_GUIRect.yMin -= 2;
        m_GUIRect.xMax += 2;
        m_GUIRect.yMax += 2;
    }

    /// <summary>
    /// Determines whether the specified position is over the GUI.
    /// </summary>
    /// <param name="p_position">The position.</param>
    /// <returns>
    ///   <c>true</c> if the position is over the GUI; otherwise, <c>false</c>.
    /// </returns>
    public override bool IsOverGUI(Vector3 p_position)
    {
        // A position also counts as over the GUI inside the enlarged window box.
        return base.IsOverGUI(p_position) || m_GUIRect.Contains(p_position);
    }

    public delegate void ResultCallback(int p_selectedTextureIndex);
}
