/*
 * Shows a progress slider and a sprite, which OnSpawn resets to zero and the alive sprite.
 */
using UnityEngine;

public class ProgressMapObject : MonoBehaviour {
	public UISlider slider;
	public UISprite sprite;
	public string objAliveSprite;
	public string objDeadSprite;

	void OnSpawn()
	{
		slider.value = 0f;
		sprite.spriteName = objAliveSprite;
	}

	public void CalculateProgress(float currentProgress)
	{
		slider.value = currentProgress;
	}
	
}
