/// <summary>
/// Lets GUI code ask for button click and button-over sounds without knowing how they are played.
/// </summary>
public interface GUIMyISoundHandler
{
	void PlayButtonClickSound();
	void PlayButtonOverSound();
}
