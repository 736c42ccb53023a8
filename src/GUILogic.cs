using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game HUD's tower logic. Level scripts cap tower upgrades here.
/// </summary>
public class GUILogic : MonoBehaviour {

	/// <summary>
	/// The highest upgrade level per tower name, with spaces removed so that "Arrow Tower" and
	/// "ArrowTower" are one tower.
	/// </summary>
	public Dictionary<string, int> towerLimits = new Dictionary<string, int>();

	public void AddTowerLimit(string towerName, int maxLevel) {
		towerLimits[towerName.Replace(" ", string.Empty)] = maxLevel;
	}
}
