using System;

/// <summary>
/// A passive power-up the player can switch on once per level, unless it is locked. While on, it
/// adds value percent to the towers' ability, like an item does ("Towers Damage", "Towers Speed"
/// or "Towers Range").
/// </summary>
[Serializable]
public class PassivePowerUp {
	public string name = string.Empty;
	public string description = string.Empty;
	public string enabledSprite = string.Empty;
	public bool enabled;
	public bool locked;
	public UISprite sprite;
	public string ability = string.Empty;
	public int value;
}
