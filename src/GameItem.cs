/*
 * Builds a runtime item from a database entry at a given level, resolving each property's value
 * for that level, and prices it by level.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameItemProperties {
	public string Name;
	public int Value;
}

public class GameItem {
	public int ID;
	public string Name;
	public string Description;
	public int Level;
	public string Texture;
	public List<GameItemProperties> properties = new List<GameItemProperties>();
	
	public GameItem(Item dbItem, int level) {
		ID = dbItem.ID;
		Name = dbItem.Name;
		Description = dbItem.GetDescription(level);
		Level = level;
		Texture = dbItem.Texture;

		foreach (ItemProperties prop in dbItem.properties) {
			GameItemProperties p = new GameItemProperties();
			p.Name = prop.Name;
			p.Value = prop.GetValueByLevel(level, dbItem.LevelMin, dbItem.LevelMax);
			properties.Add(p);
		}
	}

	/// <summary>
	/// Level 4 gives 4 times 5, or 20, and GetSellWorth takes 15% of that floored, or 3.
	/// </summary>
	public int GetWorth() {
		return Level * (Level + 1);
	}
	
	public int GetSellWorth() {
		return Mathf.FloorToInt(GetWorth() * 0.15f);
	}
}
