/// <summary>
/// Container that can be hidden, drawn disabled or tinted as a whole.
/// </summary>
public class GUIMyContainerAdvanced : GUIMyContainer
{
	/// <summary>
	/// When false, nothing of the container is drawn.
	/// </summary>
	public bool isDrawn = true;
	/// <summary>
	/// When false, the elements are drawn disabled.
	/// </summary>
	public bool isActive = true;
	public UnityEngine.Color color = UnityEngine.Color.white;

	public override void Draw(GUIMyISoundHandler pSound)
	{
		if (!isDrawn)
		{
			return;
		}

		UnityEngine.Color previousColor = UnityEngine.GUI.color;
		bool previousEnabled = UnityEngine.GUI.enabled;

		UnityEngine.GUI.color = previousColor * color;
		UnityEngine.GUI.enabled = previousEnabled && isActive;
		base.Draw(pSound);

		UnityEngine.GUI.color = previousColor;
		UnityEngine.GUI.enabled = previousEnabled;
	}
}
