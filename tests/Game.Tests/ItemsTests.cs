/*
 * Builds the item database by adding ItemsDataBase to a fresh GlobalManager object and stepping
 * one frame so its start-up load runs. The tests then check lookups by id and name, per-level
 * property values and the descriptions built from them, and item worth. They also check random
 * picks bounded by level and an XML save of the list that loads back with the same names and
 * property counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Items.xml loads into ItemsDataBase when it starts; lookups, random picks, descriptions and worth.
public class ItemsTests : Player {
	ItemsDataBase StartDataBase() {
		GameObject go = new GameObject("GlobalManager");
		ItemsDataBase db = go.AddComponent<ItemsDataBase>();
		// One frame lets the component's start-up code run, and every lookup below depends on the
		// items having been loaded by then.
		Engine.Step();
		return db;
	}

	[Fact]
	public void ItemsLoadAtStartAndAreFoundByIdAndName() {
		ItemsDataBase db = StartDataBase();
		Assert.Same(db, ItemsDataBase.Instance);
		// The ids are not contiguous: 2 is missing, which the null check below relies on.
		foreach (int id in new[] { 0, 1, 3, 4, 5, 6, 7, 8, 9, 10, 13, 16, 19, 22, 25, 28 }) Assert.NotNull(db.GetItemById(id));
		Item item = db.GetItemById(0);
		Assert.Same(item, db.GetItemByName(item.Name));
		Assert.Null(db.GetItemById(2));
		Assert.Null(db.GetItemByName("no such item"));
	}

	[Fact]
	public void DescriptionsFillPerLevelValuesAndWorthFollowsLevel() {
		ItemsDataBase db = StartDataBase();
		Item item = db.GetItemById(4);
		GameItem atTen = new GameItem(item, 10);
		Assert.Equal(item.GetValue(10, 0), atTen.properties[0].Value);
		Assert.Contains(item.GetValue(10, 1) + "%", atTen.Description);
		Assert.DoesNotContain("[0]", atTen.Description);
		Assert.True(item.GetValue(100, 0) > item.GetValue(10, 0));
		// An index one past the last property yields -1 instead of throwing.
		Assert.Equal(-1, item.GetValue(10, item.properties.Count));
		Assert.Equal(110, atTen.GetWorth());
		Assert.Equal(16, atTen.GetSellWorth());
	}

	[Fact]
	public void RandomPicksStayWithinTheLevelRange() {
		ItemsDataBase db = StartDataBase();
		// A fixed seed makes the fifty picks the same on every run.
		Random.InitState(7);
		for (int i = 0; i < 50; i++) {
			Item item = db.GetRandomItem(20, 30);
			int level = db.GetRandomLevelFromItem(item, 20, 30);
			Assert.InRange(level, System.Math.Max(20, item.LevelMin), System.Math.Min(30, item.LevelMax));
			Assert.Contains(db.GetRandomItem(), db.items);
		}
		// A level range outside every item's levels yields null.
		Assert.Null(db.GetRandomItem(500, 600));
	}

	[Fact]
	public void SavedItemsLoadBack() {
		ItemsDataBase db = StartDataBase();
		string saved = System.IO.Path.Combine(DataDir, "Items.xml");
		System.IO.Directory.CreateDirectory(DataDir);
		MyXML.SerializeToXML(db.items, saved);
		var back = MyXML.DeserializeFromXML<Item>(saved);
		Assert.Equal(db.items.Select(i => i.Name + i.properties.Count), back.Select(i => i.Name + i.properties.Count));
	}
}
