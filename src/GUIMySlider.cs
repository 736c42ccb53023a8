// Cross platform encapsulation of a horizontal gui slider from 0 to 1
public class GUIMySlider : GUIMyElement
{
	public delegate void SliderFunction(float p_newValue);

	/// <summary>
	/// Setting it moves the slider without calling the function.
	/// </summary>
	public float currentValue;

	private SliderFunction m_function;

	public GUIMySlider(UnityEngine.Rect pRect, string pText, SliderFunction pFunction, float pInitialValue)
		: base(pRect, pText, true)
	{
		m_function = pFunction;
		currentValue = pInitialValue;
	}

	/// <summary>
	/// The function is called only when the user changes the value.
	/// </summary>
	public override void DrawActive(GUIMyISoundHandler pSound)
	{
		float newValue = UnityEngine.GUI.HorizontalSlider(rect, currentValue, 0f, 1f);
		if (newValue != currentValue)
		{
			currentValue = newValue;
			m_function(newValue);
		}
	}
}
