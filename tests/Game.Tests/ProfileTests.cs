/*
 * Works on the PlayerProfile and GlobalManager that the main menu scene creates. The tests cover
 * saving and reloading the profile across an engine reset, the bag and equipped-bar rules, and
 * which completions advance campaign progress. They also cover tower lookups scaled by abilities
 * from equipped items, with the tower table read under a comma-decimal culture.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

// The local profile, the tower table and the equipped items' abilities, on the global
// manager that the main menu creates.
public class ProfileTests : Player {
	[Fact]
	public void ProfileIsSavedAndLoadedBackAfterARestart() {
		StartMenu();
		PlayerProfile profile = PlayerProfile.Instance;
		profile.ReceiveCrystals(500);
		// 500 received minus 200 given leaves 300 after the reload.
		profile.GiveCrystals(200);
		profile.AddKill("Dragon");
		profile.AddKill("Goblin");
		profile.BuildTower("Arrow Tower");
		profile.BuildTower("Cannon Tower");
		profile.ReceiveItem(6, 40);
		profile.levelScores[3] = 1234;
		profile.SaveProfile();

		// Same reset as the Player constructor with the save folder kept, so StartMenu loads the
		// saved profile.
		Engine.Reset();
		Engine.PersistentDataPath = DataDir;
		Scenes.RegisterAll();
		StartMenu();
		profile = PlayerProfile.Instance;
		Assert.Equal(300, profile.Crystals);
		// Two kills of any kind count as enemies but only one as a dragon; of two towers built,
		// one is an arrow tower.
		Assert.Equal(2, profile.EnemiesKilled);
		Assert.Equal(1, profile.DragonsKilled);
		Assert.Equal(1, profile.ArrowTowersBuilt);
		Assert.Equal(6, profile.InventoryItems[0].itemId);
		Assert.Equal(40, profile.InventoryItems[0].itemLevel);
		Assert.Equal(1234, profile.levelScores[3]);

		profile.GiveCrystals(1000);
		// Giving 1000 with 300 in hand leaves 0, not a negative balance.
		Assert.Equal(0, profile.Crystals);
		profile.ResetAll();
		Assert.True(profile.InventoryItems[0].IsEmpty());
		profile.UnlockAll();
		Assert.Equal(20, profile.CampaignTwoProgressD3);
		Assert.Equal(10, profile.CampaignThreeProgressD1);
	}

	[Fact]
	public void InventoryRulesHoldForFullBarsAndFullBags() {
		StartMenu();
		PlayerProfile profile = PlayerProfile.Instance;
		Assert.Equal("Invalid slot", profile.EquipItemFromInventory(0));
		// Sixteen items fill the bag; ReceiveItem returns the slot it used, then -1 once the bag
		// is full.
		for (int i = 0; i < 16; i++) Assert.Equal(i, profile.ReceiveItem(i % 10, 10 + i));
		Assert.True(profile.IsInventoryFull());
		Assert.Equal(-1, profile.ReceiveItem(1, 10));
		// Equipping returns the equipped slot as text; the fifth is refused and that item stays in
		// bag slot 4.
		for (int i = 0; i < 4; i++) Assert.Equal(i.ToString(), profile.EquipItemFromInventory(i));
		Assert.Equal("You have to unequip an item first", profile.EquipItemFromInventory(4));
		Assert.Equal(4, profile.InventoryItems[4].itemId);
		for (int i = 0; i < 4; i++) profile.ReceiveItem(7, 50);
		// Equipping freed bag slots 0 to 3, and refilling them leaves no room to unequip into.
		Assert.Equal("There is no more space", profile.UnEquipItem(0));
		// After the swap and the clearing of bag slot 4, unequipping lands there, returns "4" and
		// saves it at once.
		profile.SwapItems(true, 1, false, 4);
		Assert.Equal(4, profile.EquipedItems[1].itemId);
		Assert.Equal(1, profile.InventoryItems[4].itemId);
		profile.RemoveItem(false, 4);
		Assert.True(profile.InventoryItems[4].IsEmpty());
		Assert.Equal("4", profile.UnEquipItem(1));
		Assert.Equal(4, profile.InventoryItems[4].itemId);
		Assert.Equal(4, PlayerPrefs.GetInt("InventoryItemsID4"));
	}

	[Fact]
	public void OnlyTheCurrentLevelAdvancesProgress() {
		StartMenu();
		PlayerProfile profile = PlayerProfile.Instance;
		profile.SelectedDifficulty = 1;
		profile.SelectedCampaign = 2;
		profile.SelectedLevel = 0;
		// Difficulty 1 with campaign 2 maps to the CampaignThreeProgressD2 counter, and completing
		// the selected level 0 raises it to 1.
		Assert.True(profile.OnCompleteCurrentLevel());
		Assert.Equal(1, profile.CampaignThreeProgressD2);
		Assert.Equal(1, profile.GetSelectedCampaignProgress());
		// Repeating the level and the other calls change nothing, neither the saved key nor
		// another difficulty's counter.
		Assert.False(profile.OnCompleteCurrentLevel());
		Assert.False(profile.OnCompleteLevel(1, 2, 5));
		Assert.False(profile.OnCompleteLevel(3, 0, 0));
		Assert.Equal(1, PlayerPrefs.GetInt("CampaignThreeProgressD2"));
		Assert.Equal(0, profile.CampaignThreeProgressD1);
	}

	[Fact]
	public void TowerLookupsAnswerWithTheEquippedBonuses() {
		StartMenu();
		GlobalManager manager = GlobalManager.Instance;
		Assert.Null(manager.GetTowerDataByNameAndLevel("Arrow Tower", 1));
		PlayerProfile.Instance.EquipedItems[0].Set(0, 100);
		PlayerProfile.Instance.EquipedItems[1].Set(10, 100);
		manager.PopulateAbilitiesFromEquippedItems();
		// Items 0 and 10 at level 100 give 25 for all towers and 50 for arrow towers; any other
		// name reads 0.
		Assert.Equal(25, manager.GetAbility("Towers Damage"));
		Assert.Equal(50, manager.GetAbility("Arrow Tower Damage"));
		Assert.Equal(0, manager.GetAbility("Nothing"));

		GlobalManager.TowerDataEntry arrow = manager.GetTowerDataByPrefabNameAndLevel("Arrow_1", 2);
		Assert.Equal("Arrow Tower", arrow.name);
		Assert.Equal(90, arrow.price);
		// Arrow level 2 damage is 37.5 times 1 + 0.25 + 0.50 = 1.75, and its delay is divided by
		// 1.3.
		Assert.Equal(37.5f * 1.75f, arrow.dmg, 3);
		Assert.Equal(0.9f / 1.3f, arrow.delay, 3);
		GlobalManager.TowerDataEntry cannon = manager.GetTowerDataByNameAndLevel("Cannon Tower", 3);
		// The cannon gets only the shared 25: 150 times 1.25.
		Assert.Equal(150f * 1.25f, cannon.dmg, 3);
		Assert.Null(manager.GetTowerDataByNameAndLevel("Arrow Tower", 4));

		// Populating again gives the same damage, so the bonuses are not stacked on earlier ones.
		manager.PopulateAbilitiesFromEquippedItems();
		Assert.Equal(37.5f * 1.75f, manager.GetTowerDataByPrefabNameAndLevel("Arrow_1", 2).dmg, 3);
	}

	[Fact]
	public void TowerTableReadsItsPointDecimalsInACommaCulture() {
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, yet the table must still read as 6, 25 and 1.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			StartMenu();
			GlobalManager.Instance.PopulateAbilitiesFromEquippedItems();
			GlobalManager.TowerDataEntry arrow = GlobalManager.Instance.GetTowerDataByPrefabNameAndLevel("Arrow", 1);
			Assert.Equal((6f, 25f, 1f), (arrow.radius, arrow.dmg, arrow.delay));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}
}
