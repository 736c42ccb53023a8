using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game HUD's tower logic. A click on a grid tile picks it, and a click on a coin picks the
/// coin up. The tower buttons "0".."5" (in TowerManager.eTowerType order) build their tower on the
/// picked tile, and the upgrade button raises the tower on it by one level, each for the table's
/// price in gold. Level scripts cap tower upgrades here.
/// </summary>
public class GUILogic : MonoBehaviour {

	/// <summary>
	/// The tower prefabs in the order of the tower buttons.
	/// </summary>
	public GameObject[] towerPrefabs = new GameObject[0];

	/// <summary>
	/// The highest upgrade level per tower name, with spaces removed so that "Arrow Tower" and
	/// "ArrowTower" are one tower.
	/// </summary>
	public Dictionary<string, int> towerLimits = new Dictionary<string, int>();

	private GameObject selectedTile;
	private Dictionary<GameObject, TowerBase> towers = new Dictionary<GameObject, TowerBase>();
	private bool mouseHeld;

	public void AddTowerLimit(string towerName, int maxLevel) {
		towerLimits[towerName.Replace(" ", string.Empty)] = maxLevel;
	}

	void Update() {
		bool pressed = Input.GetMouseButton(0) && !mouseHeld;
		mouseHeld = Input.GetMouseButton(0);
		RaycastHit hit;
		if (!pressed || !Camera.main || !Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) {
			return;
		}
		GameObject go = hit.collider.gameObject;
		if (go.GetComponent<CoinScript>()) {
			go.SendMessage("OnPlayerSelect");
		} else if (go.transform.parent && go.transform.parent.GetComponent<GridManager>()) {
			selectedTile = go;
			TowerBase tower;
			if (towers.TryGetValue(go, out tower)) {
				Debug.Log("Picked " + go.name + ": " + tower.towerName + " level " + tower.level);
			} else {
				Debug.Log("Picked " + go.name);
			}
		}
	}

	/// <summary>
	/// A tower button, named by its tower's index, builds on the picked empty tile.
	/// </summary>
	void OnTowerButton() {
		if (!selectedTile || towers.ContainsKey(selectedTile)) {
			Debug.Log("Pick an empty grid tile first");
			return;
		}
		GameObject prefab = towerPrefabs[int.Parse(UIButton.current.name)];
		TowerBase towerPrefab = prefab.GetComponent<TowerBase>();
		int price = towerPrefab.GetData(1).price;
		if (!Pay(towerPrefab.towerName, price)) {
			return;
		}
		TowerBase tower = ((GameObject)Instantiate(prefab, selectedTile.transform.position, Quaternion.identity)).GetComponent<TowerBase>();
		towers[selectedTile] = tower;
		GlobalManager.Instance.BuildTower(tower.towerName);
		Debug.Log("Built " + tower.towerName + " on " + selectedTile.name + " for " + price + " gold, " + GameHandler.instance.resources[0] + " left");
	}

	/// <summary>
	/// Raises the tower on the picked tile to the next level, if the table has one and no script
	/// limit stops it.
	/// </summary>
	void OnUpgradeButton() {
		TowerBase tower;
		if (!selectedTile || !towers.TryGetValue(selectedTile, out tower)) {
			Debug.Log("Pick a tile with a tower first");
			return;
		}
		GlobalManager.TowerDataEntry next = tower.GetData(tower.level + 1);
		int limit;
		// The limit counts levels from 0, so the tower's 1-based level is the next level's index.
		if (next == null || (towerLimits.TryGetValue(tower.towerName.Replace(" ", string.Empty), out limit) && tower.level > limit)) {
			Debug.Log(tower.towerName + " is at its highest level");
			return;
		}
		if (!Pay(tower.towerName + " level " + next.level, next.price)) {
			return;
		}
		Debug.Log("Upgraded " + tower.towerName + " on " + selectedTile.name + " to level " + next.level + " for " + next.price + " gold, " + GameHandler.instance.resources[0] + " left");
		tower.Upgrade();
	}

	bool Pay(string what, int price) {
		if (GameHandler.instance.resources[0] < price) {
			Debug.Log(what + " costs " + price + " gold, only " + GameHandler.instance.resources[0] + " left");
			return false;
		}
		GameHandler.SetResources(0, -price);
		return true;
	}
}
