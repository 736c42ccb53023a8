using UnityEngine;

/// <summary>
/// Holds the passive power-ups and the one the player selected.
/// </summary>
public class PowerUpManager : MonoBehaviour {

	public PassivePowerUp[] passivePowerUps = new PassivePowerUp[0];

	private int passiveSelection = -1;

	/// <summary>
	/// An index outside the list keeps the previous selection.
	/// </summary>
	public void SelectPassivePowerUp(int index) {
		if (index >= 0 && index < passivePowerUps.Length) {
			passiveSelection = index;
		}
	}

	public bool HasPassiveSelection() {
		return passiveSelection >= 0;
	}

	public PassivePowerUp GetPassiveSelection() {
		return HasPassiveSelection() ? passivePowerUps[passiveSelection] : null;
	}

	/// <summary>
	/// Turns the selected power-up on, unless it is locked or already on; its sprite then shows
	/// the enabled sprite, and the towers in play take its bonus.
	/// </summary>
	public void ActivatePassive() {
		PassivePowerUp powerUp = GetPassiveSelection();
		if (powerUp == null || powerUp.locked || powerUp.enabled) {
			return;
		}
		powerUp.enabled = true;
		if (powerUp.sprite && !string.IsNullOrEmpty(powerUp.enabledSprite)) {
			powerUp.sprite.spriteName = powerUp.enabledSprite;
		}
		Debug.Log("Power-up " + powerUp.name + " activated");
		foreach (TowerBase tower in FindObjectsOfType<TowerBase>()) {
			tower.ApplyLevel();
		}
	}

	/// <summary>
	/// The share (0.2 for 20%) that the enabled power-ups add to an ability.
	/// </summary>
	public float GetBonus(string ability) {
		int total = 0;
		foreach (PassivePowerUp powerUp in passivePowerUps) {
			if (powerUp.enabled && powerUp.ability == ability) {
				total += powerUp.value;
			}
		}
		return total * 0.01f;
	}
}
