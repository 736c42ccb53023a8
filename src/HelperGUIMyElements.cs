// Helper functions for cross platform gui elements
public static class HelperGUIMyElements
{
    public static UnityEngine.Rect AnimateRect(UnityEngine.Rect pRect, float pAnimIntensity)
    {
        // A triangle wave stepping 150 times per second through 100 steps, about 0.67 s per cycle.
        // For example, at t=1.0 the step is 150%100=50, giving 0.5, the peak.
        float pingValue = (int)(UnityEngine.Time.realtimeSinceStartup * 150.0f) % 100 * 0.01f;
        if (pingValue > 0.5f)
        {
            pingValue = 1.0f - pingValue;
        }

        // The rect grows by up to half of pAnimIntensity on every side and shrinks back.
        pingValue *= pAnimIntensity;

        UnityEngine.Rect rect = new UnityEngine.Rect(pRect);
        rect.xMin -= pingValue;
        rect.yMin -= pingValue;
        rect.xMax += pingValue;
        rect.yMax += pingValue;
        return rect;
    }

    public static void DrawOutlinedLabel(UnityEngine.Rect pRect, string pText, string pStyle)
    {
        // Cache original color
        UnityEngine.Color tempColor = UnityEngine.GUI.color;

        // Draw shadow first
        UnityEngine.GUI.color = UnityEngine.Color.black * tempColor;
        // Black multiplied by the current color keeps only its alpha, so the shadow copies drawn
        // at +1,+1 and -1,-1 fade with the text.
        UnityEngine.Rect shadowRect = new UnityEngine.Rect(pRect);
        shadowRect.x++;
        shadowRect.y++;
        UnityEngine.GUI.Label(shadowRect, pText, pStyle);
        shadowRect.x -= 2;
        shadowRect.y -= 2;
        UnityEngine.GUI.Label(shadowRect, pText, pStyle);

        // Restore original color
        UnityEngine.GUI.color = tempColor;

        // Draw original text
        UnityEngine.GUI.Label(pRect, pText, pStyle);
    }
}
