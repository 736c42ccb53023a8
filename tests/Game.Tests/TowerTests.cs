/*
 * Game-scene tests start the menu first so that the global manager and the player profile exist,
 * then load a level by setting the static loader fields. Most tests add a grid tile to an empty
 * scene, set the gold, and then press the on-screen tower and upgrade buttons. Enemies are spawned
 * from the pool and stopped so that towers meet them in fixed places. The assertions check the log
 * text, the resources, the tower stats and the profile or achievement counters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Towers, passive power-ups, item bonuses in play, and kills and builds that move achievements.
public class TowerTests : Player {
	const string Root = "UI Root (2D)/";

	// The menu (for GlobalManager and the profile), then a level of the game scene.
	void Play(string level) {
		StartMenu();
		// These fields are static and are read by the game scene when it loads, so they must be
		// set before LoadSceneNow.
		ExampleGame_LoadSave.m_isInEditor = false;
		ExampleGame_LoadSave.m_fileName = level;
		Engine.LoadSceneNow("LE_TDGame");
		Engine.Run(0.1f);
	}

	// A scene without waves, 1000 gold and a grid tile "Tile" in the middle of the view.
	void PlayOnOneTile() {
		Play("Ice/IceScene99");
		// The tile is placed at the origin, and the enemies spawned later at 2 to 3 units from it
		// are within tower range.
		Tile("Tile", Vector3.zero);
		GameHandler.instance.resources[0] = 1000;
	}

	static void Tile(string name, Vector3 at) {
		GameObject tile = (GameObject)Object.Instantiate(Resources.Load(Scenes.GridPath), at, Quaternion.identity);
		tile.name = name;
		// The tile is parented to the GridManager so that it counts as a grid tile when it is
		// tapped.
		tile.transform.parent = Object.FindObjectOfType<GridManager>().transform;
	}

	/// <summary>
	/// Picks the tile first and then presses the tower button at the given index; the short wait
	/// lets the build and its log line complete.
	/// </summary>
	string Build(string tile, int button) { return Run("tap " + tile, "click " + Root + "Anchor_Buttons/TowerButtons/" + button, "wait 0.1"); }

	static Properties Enemy(string name, Vector3 at) {
		Properties enemy = PoolManager.Pools["Enemies"].Spawn((GameObject)Resources.Load("Enemies/" + name), at, Quaternion.identity).GetComponent<Properties>();
		// The enemy is stopped so it stays where it was placed instead of walking a path.
		enemy.StopMove();
		// Counts the spawned enemy as alive, because it was not spawned by a wave.
		GameHandler.instance.enemiesAlive++;
		return enemy;
	}

	[Fact]
	public void ArrowTowerBuiltOnAPickedTileTurnsFiresKillsAndItsCoinPays() {
		Play("Ice/IceScene01");
		string built = Build("LevelObjects/Grid5", 0);
		// The level starts with 100 gold, so the 60-gold tower leaves 40.
		Assert.Contains("Built Arrow Tower on LevelObjects/Grid5 for 60 gold, 40 left", built);
		TowerBase tower = Object.FindObjectOfType<TowerBase>();
		Assert.Equal(Object.FindObjectsOfType<Transform>().Single(t => t.name == "LevelObjects/Grid5").position, tower.transform.position);

		string fight = string.Empty;
		// Waits in quarter seconds, up to 15 s, until some enemy's health is no longer its
		// starting 75, which means the tower has fired.
		for (int i = 0; i < 60 && Object.FindObjectsOfType<Properties>().All(p => p.health == 75); i++) fight += Run("wait 0.25");
		Assert.Contains("Arrow Tower turns to Warrior(Clone)", fight);
		Assert.NotEqual(0f, tower.GetComponentInChildren<TowerRotation>().transform.eulerAngles.y);
		Properties[] enemies = Object.FindObjectsOfType<Properties>();
		foreach (Properties enemy in enemies) enemy.health = 1;
		string kill = string.Empty;
		// At 1 health the next hit kills, and a killed enemy is deactivated instead of destroyed.
		for (int i = 0; i < 30 && enemies.All(p => p.gameObject.activeSelf); i++) kill += Run("wait 0.1");
		Assert.Matches(@"Warrior\(Clone\)\d+ killed, drops Coin\(Clone\)\d+ worth 25", kill);
		Properties dead = enemies.Single(p => !p.gameObject.activeSelf);
		Assert.DoesNotContain(dead.gameObject, tower.inRange);
		foreach (Properties enemy in enemies) enemy.health = 75;

		CoinScript coin = Object.FindObjectOfType<CoinScript>();
		Run("wait 0.1", "tap " + coin.name, "tap " + coin.name);
		// 40 left after building plus the coin's 25 gives 65.
		Assert.Equal(65, GameHandler.instance.resources[0]);
		Assert.Equal(1, PlayerProfile.Instance.WarriorsKilled);
	}

	[Fact]
	public void EquippedItemBonusesReachTheTowersInPlay() {
		StartMenu();
		PlayerProfile.Instance.ReceiveItem(6, 80);
		PlayerProfile.Instance.EquipItemFromInventory(0);
		Play("Ice/IceScene01");
		Build("LevelObjects/Grid3", 0);
		TowerBase tower = Object.FindObjectOfType<TowerBase>();
		// Royal Crown at level 80: 32% more damage, 24% faster, 20% farther.
		Assert.Equal(33f, tower.stats.damage, 3);
		// A 24% faster rate divides the base delay of 1 by 1.24.
		Assert.Equal(1f / 1.24f, tower.stats.shootDelay, 3);
		// 20% farther turns a base radius of 6 into 7.2; likewise the damage of 33 is 25 × 1.32.
		Assert.Equal(7.2f, tower.rangeTrigger.radius, 3);
	}

	[Fact]
	public void PassivePowerUpIsSelectedShownAndActivatedOnceUnlessLocked() {
		PlayOnOneTile();
		Build("Tile", 0);
		TowerBase tower = Object.FindObjectOfType<TowerBase>();
		Run("click " + Root + "PassivePanel/PowerUpButtons/0");
		Assert.Equal("Sharp Arrows", GameObject.Find(Root + "PassivePanel/Name").GetComponent<UILabel>().text);
		Assert.Equal("Towers deal 20% more damage.", GameObject.Find(Root + "PassivePanel/Description").GetComponent<UILabel>().text);
		Assert.Equal("Sharp Arrows on", GameObject.Find(Root + "PassivePanel/Selection").GetComponent<UISprite>().spriteName);
		Assert.Contains("Power-up Sharp Arrows activated", Run("click " + Root + "PassivePanel/ActivateButton"));
		// 20% more damage turns 25 into 30.
		Assert.Equal(30f, tower.stats.damage, 3);
		Assert.Equal("Sharp Arrows on", GameObject.Find(Root + "PassivePanel/PowerUpButtons/0").GetComponent<UISprite>().spriteName);
		Assert.False(Shown(Root + "PassivePanel/ActivateButton"));

		// Enabled or locked power-ups hide the activate button; an unlocked one shows it again.
		Run("click " + Root + "PassivePanel/PowerUpButtons/0");
		Assert.False(Shown(Root + "PassivePanel/ActivateButton"));
		Run("click " + Root + "PassivePanel/PowerUpButtons/2");
		Assert.False(Shown(Root + "PassivePanel/ActivateButton"));
		Object.FindObjectOfType<PowerUpManager>().ActivatePassive();
		// Activating a locked power-up leaves the shoot delay at its base of 1.
		Assert.Equal(1f, tower.stats.shootDelay, 3);
		Run("click " + Root + "PassivePanel/PowerUpButtons/1");
		Assert.True(Shown(Root + "PassivePanel/ActivateButton"));
	}

	[Fact]
	public void TowerKillsAndBuildsMoveTheAchievements() {
		PlayOnOneTile();
		Build("Tile", 0);
		Properties enemy = Enemy("Mage", new Vector3(3, 0, 0));
		enemy.health = 5;
		Run("wait 1");
		AchievementsManager.Achievement[] achievements = AchievementsManager.Instance.achievementItems;
		// One kill by an arrow tower that was just built moves each of these three achievements by
		// one.
		Assert.Equal(1, achievements[0].progress);
		Assert.Equal(1, achievements[4].progress);
		Assert.Equal(1, achievements[6].progress);
		Assert.Equal(100, PlayerProfile.Instance.Crystals);
	}

	[Fact]
	public void BuildNeedsAnEmptyPickedTileAndTheTablePrice() {
		PlayOnOneTile();
		GameHandler.instance.resources[0] = 50;
		Assert.Contains("Pick an empty grid tile first", Run("click " + Root + "Anchor_Buttons/TowerButtons/0"));
		Assert.Contains("Arrow Tower costs 60 gold, only 50 left", Build("Tile", 0));
		Assert.Null(Object.FindObjectOfType<TowerBase>());
		Assert.Equal(50, GameHandler.instance.resources[0]);
		Assert.Equal(0, PlayerProfile.Instance.ArrowTowersBuilt);

		GameHandler.instance.resources[0] = 200;
		Build("Tile", 0);
		// The tile is now taken, so a second build is refused, and only the first build's 60 gold
		// is paid.
		Assert.Contains("Pick an empty grid tile first", Build("Tile", 1));
		Assert.Single(Object.FindObjectsOfType<TowerBase>());
		Assert.Equal(140, GameHandler.instance.resources[0]);
	}

	[Fact]
	public void UpgradesFollowTheTableUpToTheScriptLimitOrItsLastLevel() {
		PlayOnOneTile();
		Assert.Contains("Pick a tile with a tower first", Run("click " + Root + "Anchor_Buttons/UpgradeButton"));
		Build("Tile", 0);
		TowerBase tower = Object.FindObjectOfType<TowerBase>();
		ScriptFunctions.LimitTowerUpgrade("ArrowTower", 2);
		// 1000 − 90 = 850.
		Assert.Contains("Upgraded Arrow Tower on Tile to level 2 for 90 gold, 850 left", Run("click " + Root + "Anchor_Buttons/UpgradeButton"));
		// At level 2 the damage is 25 × 1.5, the range 6 × 1.1 and the delay 0.9.
		Assert.Equal((37.5f, 6.6f, 0.9f), (tower.stats.damage, tower.rangeTrigger.radius, tower.stats.shootDelay));
		Assert.Contains("Arrow Tower is at its highest level", Run("click " + Root + "Anchor_Buttons/UpgradeButton"));

		Object.FindObjectOfType<GUILogic>().towerLimits.Clear();
		// With the script limit cleared, this click reaches level 3 for 120 gold (850 → 730), and
		// the next click finds no further level in the table.
		Run("click " + Root + "Anchor_Buttons/UpgradeButton");
		Assert.Contains("Arrow Tower is at its highest level", Run("click " + Root + "Anchor_Buttons/UpgradeButton"));
		Assert.Equal(3, tower.level);
		Assert.Equal(730, GameHandler.instance.resources[0]);
	}

	[Fact]
	public void TowersTargetTheirEnemyTypeAndHitShieldBeforeHealth() {
		PlayOnOneTile();
		Build("Tile", 2);
		TowerBase cannon = Object.FindObjectOfType<TowerBase>();
		Properties dragon = Enemy("Dragon", new Vector3(2, 0, 0));
		Properties warrior = Enemy("Warrior", new Vector3(-2, 0, 0));
		warrior.shield = 100;
		Run("wait 1");
		// The cannon tracks only the warrior, and the dragon is left at its full 250 health.
		Assert.Equal(new[] { warrior.gameObject }, cannon.inRange);
		Assert.Equal(250f, dragon.health);
		// The 75 damage is taken from the shield first (100 → 25), so health stays at 100.
		Assert.Equal((25f, 100f), (warrior.shield, warrior.health));

		// The Frost Tower's laser beam runs from its turret.
		Tile("Tile2", new Vector3(0, 0, 12));
		Enemy("Mage", new Vector3(0, 0, 15));
		Build("Tile2", 4);
		// The laser helper appears only after the tower has acquired a target, so frames are
		// stepped one at a time, up to 30.
		for (int i = 0; i < 30 && !Object.FindObjectOfType<LaserHelper>(); i++) Engine.Step();
		LineRenderer beam = Object.FindObjectOfType<LaserHelper>().line;
		Assert.True(beam.enabled);
		// The beam starts 2 units above the tile at z 12, at the turret.
		Assert.Equal(new Vector3(0, 2, 12), beam.GetPosition(0));
	}

	[Fact]
	public void AnUnpickedCoinVanishesAfterSixSeconds() {
		PlayOnOneTile();
		// A hit of 100 kills the warrior directly, with no tower involved.
		Enemy("Warrior", new Vector3(3, 0, 0)).Hit(100, TowerManager.eTowerType.ARROW_TOWER);
		Run("wait 1");
		CoinScript coin = Object.FindObjectOfType<CoinScript>();
		Run("wait 6");
		Assert.False(coin.gameObject.activeSelf);
		// The coin expired without being tapped, so the gold stays at 1000.
		Assert.Equal(1000, GameHandler.instance.resources[0]);
	}
}
