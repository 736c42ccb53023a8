/// <summary>
/// The tower kinds, in the order of the HUD's tower buttons "0".."5", plus spells.
/// </summary>
public class TowerManager {
	public enum eTowerType {
		ARROW_TOWER,
		MULTI_TOWER,
		CANNON_TOWER,
		BALLISTA_TOWER,
		FROST_TOWER,
		FLAME_TOWER,
		SPELL
	}
}
