using System;

/// <summary>
/// A passive power-up the player can switch on once per level, unless it is locked.
/// </summary>
[Serializable]
public class PassivePowerUp {
	public string name = string.Empty;
	public string description = string.Empty;
	public string enabledSprite = string.Empty;
	public bool enabled;
	public bool locked;
	public UISprite sprite;
}
