// Helper class for GUI sounds
public static class GUIMySound
{
    /// <summary>
    /// Hover state keyed by rect value, so buttons with identical rects share one entry. Entries
    /// stay until GUISoundButtonOnLevelWasLoaded clears them.
    /// </summary>
    private static System.Collections.Generic.Dictionary<UnityEngine.Rect, bool> s_overRects = new System.Collections.Generic.Dictionary<UnityEngine.Rect, bool>();

    /// <summary>
    /// Set by callers; the mouse point is passed through it before every hover test in
    /// IsMouseOverRect.
    /// </summary>
    private static UnityEngine.Matrix4x4 s_GUIMatrixInv = UnityEngine.Matrix4x4.identity;

    public static UnityEngine.Matrix4x4 GUIMatrixInv
    {
        get { return s_GUIMatrixInv; }
        set { s_GUIMatrixInv = value; }
    }


    public static bool IsMouseOverRect(UnityEngine.Rect pRect)
    {
        UnityEngine.Vector3 mousePos = UnityEngine.Input.mousePosition;
        mousePos.y = UnityEngine.Screen.height - mousePos.y;
        // The mouse is first flipped to top-down GUI y, then transformed, so it can be compared
        // with rects in GUI coordinates.
        mousePos = (UnityEngine.Vector3)(s_GUIMatrixInv * (UnityEngine.Vector4)mousePos);

        return pRect.Contains(mousePos);
    }

    public static void GUISoundButtonOnLevelWasLoaded()
    {
        s_overRects.Clear();
    }

    public static bool GUISoundButton(UnityEngine.Rect pRect, string pText, GUIMyISoundHandler pSoundHandler)
    {
        return GUISoundButton(pRect, pText, pSoundHandler, "Button");
    }

    public static bool GUISoundButton(UnityEngine.Rect pRect, string pText, GUIMyISoundHandler pSoundHandler, string pStyle)
    {
        // The hover check runs on every call, before and independent of the click.
        OverSound(pRect, pSoundHandler);
        if (UnityEngine.GUI.Button(pRect, pText, pStyle))
        {
            if(pSoundHandler != null)
            {
                pSoundHandler.PlayButtonClickSound();
            }
            return true;
        }
        return false;
    }

    public static bool GUISoundButton(UnityEngine.Rect pRect, string pText, GUIMyISoundHandler pSoundHandler, UnityEngine.GUIStyle pStyle)
    {
        OverSound(pRect, pSoundHandler);
        if (UnityEngine.GUI.Button(pRect, pText, pStyle))
        {
            if (pSoundHandler != null)
            {
                pSoundHandler.PlayButtonClickSound();
            }
            return true;
        }
        return false;
    }

    private static void OverSound(UnityEngine.Rect pRect, GUIMyISoundHandler pSoundHandler)
    {
        // With a null handler, no hover state is recorded for the rect.
        if (pSoundHandler != null)
        {
            if (IsMouseOverRect(pRect) == true)
            {
                // The over sound plays only when the rect goes from unseen or not hovered to
                // hovered, so it sounds once per entry rather than every frame.
                if (s_overRects.ContainsKey(pRect) == false || s_overRects[pRect] == false)
                {
                    pSoundHandler.PlayButtonOverSound();

                    s_overRects[pRect] = true;
                }
            }
            else
            {
                s_overRects[pRect] = false;
            }
        }
    }
}
