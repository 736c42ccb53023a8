/*
 * Plays the LE_TDGame scene through the Player harness, with levels taken either from
 * Assets/Resources by name or from files the test writes into DataDir. For a local level, the test
 * first places level objects with Place and builds a meta dictionary, then PlayLocalLevel saves
 * both with LE_SaveLoad, sets ExampleGame_LoadSave's static fields and loads the scene. Objects
 * must be placed before that call, because saving reads the current scene. The tests then search
 * the transcripts that Run returns for log lines and inspect WaveManager, PathManager, Properties
 * and PoolManager directly. The last tests drive LE_SaveLoad's byte arrays and the enemy pool
 * without a full play.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A level played from the menu, level loading, waves, enemies, the level end and the camera; LE_SaveLoad's format.
public class GameSceneTests : Player {
	/// <summary>
	/// Prefix of the UI root object; every click path and Shown check in this class is built from
	/// it.
	/// </summary>
	const string Root = "UI Root (2D)/";

	// Loads LE_TDGame with the given level from Assets/Resources, as the menu does, and runs a frame for the load.
	void PlayLevel(string fileName) {
		// false is the menu's route, where the named level comes from Resources; PlayLocalLevel
		// sets true to read the files in DataDir instead.
		ExampleGame_LoadSave.m_isInEditor = false;
		ExampleGame_LoadSave.m_fileName = fileName;
		Engine.LoadSceneNow("LE_TDGame");
		Engine.Run(0.1f);
	}

	/// <summary>
	/// Instantiates a level-object prefab and fills in the LE_Object fields the level format saves.
	/// The name is set to the resource path, and the round-trip test shows the loaded object comes
	/// back under that name; an object whose name leads to no prefab is dropped on load.
	/// </summary>
	static GameObject Place(string path, string objName, string customData, Vector3 position) {
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(path));
		go.name = path;
		go.transform.position = position;
		go.GetComponent<LE_Object>().ObjName = objName;
		go.GetComponent<LE_Object>().CustomData = customData;
		return go;
	}

	// A path of two waypoints, 10 units long.
	static Dictionary<string, string> ShortPath() {
		// A path start's or waypoint's CustomData names the ObjName of the next waypoint; P1End
		// has empty CustomData, which ends the chain.
		Place(Scenes.PathStartPath, "P1Start", "P1End", new Vector3(0, 0, 0));
		Place(Scenes.WaypointPath, "P1End", string.Empty, new Vector3(10, 0, 0));
		// Empty meta, so a level built from this path alone has no wave entries.
		return new Dictionary<string, string>();
	}

	// The short path and one wave entry, with the meta keys the editor writes.
	static Dictionary<string, string> ShortLevel(string enemy, int count, string mode, string startOption) {
		ShortPath();
		return new Dictionary<string, string> {
			{ "wavesDataCount", "1" }, { "WaveData0:waveIndex", "0" }, { "WaveData0:enemyName", enemy }, { "WaveData0:pathStartName", "P1Start" },
			{ "WaveData0:health", "50" }, { "WaveData0:shield", "0" }, { "WaveData0:speed", "10" }, { "WaveData0:count", count.ToString() },
			{ "WaveData0:spawnDelayFrom", "0" }, { "WaveData0:spawnDelayTo", "0" }, { "WaveData0:delayBetweenFrom", "0.5" }, { "WaveData0:delayBetweenTo", "0.5" },
			{ "waveModeMeta", mode }, { "waveStartOptionMeta", startOption }, { "secBetweenWavesMeta", "1" } };
	}

	// Saves the scene's level objects and the meta as a local level file, then plays it as the editor's test run does.
	void PlayLocalLevel(string fileName, Dictionary<string, string> meta) {
		// CreateDirectory does nothing when DataDir already exists, so this is safe to repeat for
		// each test.
		Directory.CreateDirectory(DataDir);
		// Both files share fileName: the level goes to fileName.bytes and the meta to
		// fileName_meta.bytes. The null arguments pass no terrain textures here and no icon on the
		// next line.
		File.WriteAllBytes(Path.Combine(DataDir, fileName + ".bytes"), LE_SaveLoad.SaveCurrentLevelDataToByteArray(null));
		File.WriteAllBytes(Path.Combine(DataDir, fileName + "_meta.bytes"), LE_SaveLoad.SaveCurrentLevelMetaToByteArray(null, meta));
		// true makes the scene read these local files instead of Resources.
		ExampleGame_LoadSave.m_isInEditor = true;
		ExampleGame_LoadSave.m_fileName = fileName;
		Engine.LoadSceneNow("LE_TDGame");
		Engine.Run(0.1f);
	}

	[Fact]
	public void GuestPlaysCampaignOneLevelOneAndWinsBackToTheMenu() {
		// Guest login, Play, campaign one and its first button is the route a player takes;
		// Button1 leads to Ice/IceScene01.
		StartMenu();
		Run("click " + Root + "LoginPanel/GuestButton", "wait 2", "click " + Root + "MainPanel/PlayButton", "wait 1",
			"click " + Root + "LevelsPanel/CampaignOneButton", "wait 1");
		string played = Run("click " + Root + "CampaignOnePanel/Button1", "wait 1");
		Assert.Equal("LE_TDGame", Engine.LoadedScene);
		Assert.Equal("Ice/IceScene01", ExampleGame_LoadSave.m_fileName);
		Assert.Contains("Level loaded: 13 objects", played);

		// 60 s of play covers both waves. The first arriving Warrior takes lives from 20 to 19,
		// and the level ends with 15 lives left.
		string transcript = Run("wait 60");
		Assert.Contains("Warrior(Clone)", transcript);
		Assert.Contains("reached the end: 19 lives left", transcript);
		Assert.True(transcript.IndexOf("Wave 1 complete") < transcript.IndexOf("Wave 2 of 2 starts"));
		Assert.Contains("Victory! The level is won with 15 lives left", transcript);

		Assert.Equal("MainMenu", Engine.LoadedScene);
		Assert.True(Shown(Root + "CampaignOnePanel"));
		Assert.Equal(1, PlayerProfile.Instance.CampaignOneProgressD1);
		// Score is lives left times 100 plus 100, so 15 * 100 + 100 = 1600, which is also stored
		// under the PlayerPrefs key LevelScore0.
		Assert.Equal(15 * 100 + 100, PlayerProfile.Instance.levelScores[0]);
		Assert.NotEqual(-1, PlayerProfile.Instance.InventoryItems[0].itemId);
		Assert.Equal(1600, PlayerPrefs.GetInt("LevelScore0"));
	}

	[Fact]
	public void LoadedLevelBuildsGridPathsAndWavesAndHidesItsMarkers() {
		// After loading, the six grid tiles sit under GridManager in order, named with the grid
		// path plus an index from 1 to 6, and all their renderers are disabled.
		PlayLevel("Green/GreenScene12");
		GridManager grid = Object.FindObjectOfType<GridManager>();
		Assert.Equal(Enumerable.Range(1, 6).Select(i => Scenes.GridPath + i), grid.transform.Cast<Transform>().Select(t => t.name));
		Assert.All(grid.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));

		PathManager[] paths = Object.FindObjectOfType<WaypointManager>().GetComponentsInChildren<PathManager>();
		Assert.Equal(new[] { "Path1Start", "Path2Start" }, paths.Select(p => p.waypoints[0].name).OrderBy(n => n));
		PathManager path1 = paths.Single(p => p.waypoints[0].name == "Path1Start");
		Assert.Equal(new[] { "Path1Start", "Path1Wp1", "Path1Wp2", "Path1Wp3", "Path1End" }, path1.waypoints.Select(w => w.name));
		// Waypoints lose their colliders and have their renderers disabled, and no LE_Object
		// component is left anywhere after the load.
		Assert.All(path1.waypoints, w => Assert.Null(w.GetComponent<Collider>()));
		Assert.All(path1.waypoints, w => Assert.False(w.GetComponent<Renderer>().enabled));
		Assert.False(GameObject.Find("Element1").GetComponent<Renderer>().enabled);
		Assert.Null(Object.FindObjectOfType<LE_Object>());

		WaveManager waves = Object.FindObjectOfType<WaveManager>();
		Assert.Equal(3, waves.options.Count);
		// Wave 0 uses path1 only and wave 1 uses both paths; the level's meta sets the interval
		// start with 12 s between waves.
		Assert.Equal(new[] { path1 }, waves.options[0].path);
		Assert.Equal(2, waves.options[1].path.Count);
		Assert.Equal(WaveManager.WaveStartOption.interval, waves.waveStartOption);
		Assert.Equal(12, waves.secBetweenWaves);
	}

	[Fact]
	public void MissingLevelFileLogsAndTheSceneStillRuns() {
		// IceScene99 does not exist, so the scene must log the miss and still start its music and
		// HUD, with 20 lives and no wave options.
		ExampleGame_LoadSave.m_isInEditor = false;
		ExampleGame_LoadSave.m_fileName = "Ice/IceScene99";
		Engine.LoadSceneNow("LE_TDGame");
		string transcript = Run("wait 2", "show");
		Assert.Contains("ExampleGame_Game: No saved level found!", transcript);
		Assert.Contains("[sound] battle music 1", transcript);
		Assert.Contains("ngui label " + Root + "Panel_Info/Lives '20'", transcript);
		Assert.Empty(Object.FindObjectOfType<WaveManager>().options);
	}

	[Fact]
	public void WavesSpawnTheirEnemiesAndEachClearedWaveSendsWaveComplete() {
		// test1 holds a wave of three Warriors and then a wave of two Mages, going by the counts
		// asserted below.
		ExampleGame_LoadSave.m_isInEditor = false;
		ExampleGame_LoadSave.m_fileName = "test1";
		Engine.LoadSceneNow("LE_TDGame");
		List<int> completed = new List<int>();
		// The handler is registered after the scene load and before Run, so it sees every
		// WAVE_COMPLETE. nParam1 carries the zero-based wave index, which gives 0 and then 1.
		EventsManager.Register((sender, e) => { if (e.nType == eEventType.WAVE_COMPLETE) completed.Add(e.nParam1); });
		string transcript = Run("wait 60");
		Assert.Equal(3, Lines("Spawned Warrior", transcript));
		Assert.Equal(2, Lines("Spawned Mage", transcript));
		Assert.Equal(new[] { 0, 1 }, completed);
		// No Mage appears before wave 1 is logged as complete, so the second wave waits for the
		// first to clear.
		Assert.True(transcript.IndexOf("Wave 1 complete") < transcript.IndexOf("Spawned Mage"));
	}

	[Fact]
	public void WaveEntryWithAnUnknownEnemyOrPathIsSkippedWhole() {
		// Entry 0 names Goblin, which has no enemy prefab. Entries 1 to 3 copy entry 0's keys and
		// change the enemy, path and count, so wavesDataCount becomes 4. Entry 2 names Path9Start,
		// which is not in the level. All four share waveIndex 0, so the surviving Warrior (2) and
		// Dragon (4) entries merge into one wave, and each adds its own count and path.
		Dictionary<string, string> meta = ShortLevel("Goblin", 1, "normal", "waveCleared");
		string[] entries = { "Warrior P1Start 2", "Mage Path9Start 3", "Dragon P1Start 4" };
		meta["wavesDataCount"] = "4";
		for (int i = 1; i <= entries.Length; i++) {
			string[] entry = entries[i - 1].Split(' ');
			// ToList takes a copy of the keys because the loop adds new keys to the same
			// dictionary.
			foreach (string key in meta.Keys.Where(k => k.StartsWith("WaveData0:")).ToList())
				meta[key.Replace("WaveData0:", "WaveData" + i + ":")] = meta[key];
			meta["WaveData" + i + ":enemyName"] = entry[0];
			meta["WaveData" + i + ":pathStartName"] = entry[1];
			meta["WaveData" + i + ":count"] = entry[2];
		}
		PlayLocalLevel("misspelled", meta);
		WaveOptions wave = Object.FindObjectOfType<WaveManager>().options[0];
		Assert.Equal(new[] { "Warrior", "Dragon" }, wave.enemyPrefab.Select(e => e.name));
		Assert.Equal(new[] { 2, 4 }, wave.enemyCount);
		Assert.Equal(2, wave.path.Count);
	}

	[Fact]
	public void WaypointChainThatLoopsBackEndsAtTheRepeat() {
		// Every placed object gets CustomData P1Wp, and the new P1Wp points to P1End. The chain is
		// therefore P1Start to P1Wp to P1End and back to P1Wp, and the path must stop before the
		// repeat.
		Dictionary<string, string> meta = ShortLevel("Warrior", 1, "normal", "waveCleared");
		foreach (LE_Object waypoint in Object.FindObjectsOfType<LE_Object>()) waypoint.CustomData = "P1Wp";
		Place(Scenes.WaypointPath, "P1Wp", "P1End", new Vector3(5, 0, 0));
		PlayLocalLevel("loop", meta);
		PathManager path = Object.FindObjectOfType<PathManager>();
		Assert.Equal(new[] { "P1Start", "P1Wp", "P1End" }, path.waypoints.Select(w => w.name));
	}

	/// <summary>
	/// Counts only the lines that begin with text, so a line that mentions the name further along
	/// is not counted.
	/// </summary>
	static int Lines(string text, string transcript) { return transcript.Split('\n').Count(l => l.StartsWith(text)); }

	[Fact]
	public void IntervalStartsTheNextWaveWithoutWaitingForTheField() {
		// Two identical one-Warrior waves with the interval start and 1 s between waves. After 1.2
		// s the second wave has started while the first Warrior is still walking at speed 2, so
		// both are alive.
		Dictionary<string, string> meta = ShortLevel("Warrior", 1, "normal", "interval");
		meta["wavesDataCount"] = "2";
		foreach (string key in meta.Keys.Where(k => k.StartsWith("WaveData0:")).ToList())
			meta[key.Replace("WaveData0:", "WaveData1:")] = meta[key];
		meta["WaveData1:waveIndex"] = "1";
		// The chained assignment gives both entries the same slow speed.
		meta["WaveData0:speed"] = meta["WaveData1:speed"] = "2";
		PlayLocalLevel("interval", meta);
		string transcript = Run("wait 1.2");
		Assert.Contains("Wave 2 of 2 starts", transcript);
		Assert.DoesNotContain("Wave 1 complete", transcript);
		Assert.Equal(2, GameHandler.instance.enemiesAlive);
	}

	[Fact]
	public void EndlessModeRepeatsTheWavesStronger() {
		// Endless mode with one Warrior per round. The settings are changed after load but before
		// round 1 clears. A 50% HP increase on 50 health gives 75 max health, and a fixed +1
		// amount gives two enemies instead of one.
		Dictionary<string, string> meta = ShortLevel("Warrior", 1, "endless", "cleared");
		meta["WaveData0:speed"] = "5";
		PlayLocalLevel("endless", meta);
		WaveManager waves = Object.FindObjectOfType<WaveManager>();
		waves.endlessOptions.increaseHP = new EndlessOptions.Setting { enabled = true, type = TDValue.percentual, value = 50 };
		waves.endlessOptions.increaseAmount = new EndlessOptions.Setting { enabled = true, type = TDValue.fix, value = 1 };
		string transcript = Run("wait 3");
		Assert.Contains("Wave 1 of 1 (round 2) starts", transcript);
		Assert.DoesNotContain("Victory", transcript);
		Properties[] round2 = Object.FindObjectsOfType<Properties>();
		Assert.Equal(2, round2.Length);
		Assert.All(round2, p => Assert.Equal(75f, p.maxhealth));
	}

	[Fact]
	public void EnemyPowersApplyAndAKillIsCounted() {
		StartMenu();
		PlayLocalLevel("powers", ShortPath());
		PathManager path = Object.FindObjectOfType<PathManager>();
		// Spawns straight from the pool without any wave, so the test raises enemiesAlive by hand.
		// Speed 0.5 keeps the enemies on the path for the whole test.
		GameObject Spawn(string name) {
			GameObject enemy = PoolManager.Pools["Enemies"].Spawn((GameObject)Resources.Load("Enemies/" + name), Vector3.zero, Quaternion.identity);
			enemy.GetComponent<TweenMove>().pathContainer = path;
			enemy.GetComponent<TweenMove>().speed = 0.5f;
			GameHandler.instance.enemiesAlive++;
			return enemy;
		}
		Properties dragon = Spawn("Dragon").GetComponent<Properties>();
		Properties mage = Spawn("Mage").GetComponent<Properties>();
		Properties warrior = Spawn("Warrior").GetComponent<Properties>();
		Engine.Step();
		// The hit Mage must start casting within 0.2 s and has its movement disabled while it
		// casts.
		mage.Hit(40, TowerManager.eTowerType.ARROW_TOWER);
		warrior.Hit(60, TowerManager.eTowerType.ARROW_TOWER);
		Engine.Run(0.2f);
		Assert.True(mage.IsCasting());
		Assert.False(mage.GetComponent<TweenMove>().enabled);

		Engine.Run(3.2f);
		// After 3.4 s the Dragon moves at 0.75, one and a half times the 0.5 it was spawned with,
		// and has a particle emitter; two seconds later that emitter must have stopped.
		Assert.Equal(0.75f, dragon.GetComponent<TweenMove>().speed);
		ParticleEmitter rage = dragon.GetComponentInChildren<ParticleEmitter>();
		Assert.NotNull(rage);
		Assert.Equal(70f, mage.health);
		warrior.Hit(10, TowerManager.eTowerType.FROST_TOWER);
		Assert.Equal(33f, warrior.health);

		Engine.Run(2f);
		Assert.False(rage.emit);
		// The mage's summon comes 4 s after its heal cast, plus its own cast.
		for (int i = 0; i < 150 && GameHandler.instance.enemiesAlive == 3; i++) Engine.Step();
		Assert.Equal(4, GameHandler.instance.enemiesAlive);
		// The summoned Warrior is the one that is not the original, and it must follow the same
		// path container.
		Properties summoned = Object.FindObjectsOfType<Properties>().Single(p => p != warrior && p.type == "Warrior");
		Assert.Equal(40f, summoned.health);
		Assert.Same(path, summoned.GetComponent<TweenMove>().pathContainer);

		// A lethal hit despawns the Warrior (inactive, not destroyed), lowers enemiesAlive and
		// counts one Warrior kill in the profile.
		warrior.Hit(100, TowerManager.eTowerType.ARROW_TOWER);
		Assert.False(warrior.gameObject.activeSelf);
		Assert.Equal(3, GameHandler.instance.enemiesAlive);
		Assert.Equal(1, PlayerProfile.Instance.WarriorsKilled);
	}

	[Fact]
	public void ShieldTakesDamageBeforeHealth() {
		// The shield absorbs damage first. 15 shield minus 10 leaves 5 and health stays 100. The
		// next 10 takes the last 5 of shield and the other 5 from health, giving 95.
		PlayLocalLevel("shield", ShortPath());
		Properties enemy = PoolManager.Pools["Enemies"].Spawn((GameObject)Resources.Load("Enemies/Warrior"), Vector3.zero, Quaternion.identity).GetComponent<Properties>();
		enemy.shield = 15;
		enemy.Hit(10, TowerManager.eTowerType.CANNON_TOWER);
		Assert.Equal(5f, enemy.shield);
		Assert.Equal(100f, enemy.health);
		enemy.Hit(10, TowerManager.eTowerType.CANNON_TOWER);
		Assert.Equal(0f, enemy.shield);
		Assert.Equal(95f, enemy.health);
	}

	[Fact]
	public void LosingTheLastLifeEndsTheLevelInDefeat() {
		StartMenu();
		// Three Warriors against 2 lives: the first two take lives to 1 and then 0, defeat
		// follows, and the third must not drive lives to -1.
		PlayLocalLevel("defeat", ShortLevel("Warrior", 3, "normal", "cleared"));
		GameHandler.instance.lives = 2;
		string transcript = Run("wait 3");
		Assert.Contains("reached the end: 1 lives left", transcript);
		Assert.Contains("reached the end: 0 lives left", transcript);
		Assert.Contains("Defeat! No lives left", transcript);
		Assert.DoesNotContain("-1 lives left", transcript);
		// Another 3 s lets the defeat return to MainMenu with campaign progress still at 0.
		Run("wait 3");
		Assert.Equal("MainMenu", Engine.LoadedScene);
		Assert.Equal(0, PlayerProfile.Instance.CampaignOneProgressD1);
	}

	[Fact]
	public void WinningTheLastCampaignLevelUnlocksTheNextDifficulty() {
		StartMenu();
		PlayerProfile profile = PlayerProfile.Instance;
		// Campaign index 2, level 9 and progress 9 make this the last level of campaign three.
		// Winning raises progress to 10, sets the difficulty message and writes a score into slot
		// 49.
		profile.SelectedCampaign = 2;
		profile.SelectedLevel = 9;
		profile.CampaignThreeProgressD1 = 9;
		PlayLocalLevel("last", ShortLevel("Warrior", 1, "normal", "cleared"));
		Run("wait 3");
		Assert.Equal(10, profile.CampaignThreeProgressD1);
		Assert.True(GlobalManager.Instance.unlockedDifficultyMsg);
		Assert.True(profile.levelScores[49] > 0);
	}

	[Fact]
	public void CameraFollowsSwipePinchAndGoToObjectWithinItsBoundsAndHudHelpersWork() {
		// test1 again; its first Warrior walking is what gives the HUD a progress marker to check
		// later.
		PlayLevel("test1");
		Transform camera = Camera.main.transform;
		// The camera starts just outside the level's bound and is kept inside it (z -19).
		Assert.Contains("camera at -10 30 -19", Run("swipe 100 0"));
		// A large swipe is clamped to the bounds and ends at (-25, 30, 15).
		Run("swipe 1000 -1000");
		Assert.Equal(new Vector3(-25, 30, 15), camera.position);
		// Pinching in stops at height 20 and a large pinch out is held at 60, both checked to
		// three decimal places.
		Run("pinch 100");
		Assert.Equal(20f, camera.position.y, 3);
		Run("pinch -1000");
		Assert.Equal(60f, camera.position.y, 3);

		// The 1 s move to Element1 turns camera control off until it arrives, so the swipe made
		// during the move must be ignored.
		ScriptFunctions.CameraGoToObject("Element1", 1f);
		Run("swipe 100 0");
		Assert.False(GameInput.CameraControlEnabled);
		Run("wait 1");
		Assert.Equal(new Vector3(0, 60, 14), camera.position);
		Assert.True(GameInput.CameraControlEnabled);

		// The HUD helpers: a walking enemy's progress marker, and a tutorial label that shows its background.
		ProgressMapObject marker = Object.FindObjectsOfType<ProgressMapObject>().First();
		// The marker's slider must sit between 0.05 and 0.5 at this point, and its sprite shows
		// the enemy as alive.
		Assert.InRange(marker.slider.value, 0.05f, 0.5f);
		Assert.Equal("Warrior alive", marker.sprite.spriteName);
		// DoTutorial(1) must hide Tutorial0 and show Tutorial1 together with its label background.
		GameHandler.instance.DoTutorial(1);
		Run("wait 0.1");
		Assert.False(Shown(Root + "Tutorial0"));
		Assert.True(Shown(Root + "Tutorial1/Text/Background"));
	}

	[Fact]
	public void LevelDataAndMetaRoundTripWithTerrainObjectsAndIcon() {
		// The saved terrain has heightmap resolution 17, one height of 0.5 at (3, 4), and two
		// splat textures: one from the config's list and one that is not in it. After reload the
		// listed texture comes back as the same object and the other as null.
		LE_TerrainTextureConfig config = Scenes.TerrainTextureConfig();
		TerrainData data = new TerrainData { heightmapResolution = 17, size = new Vector3(32, 10, 32), alphamapResolution = 8 };
		data.splatPrototypes = new[] { new SplatPrototype { texture = config.TERRAIN_TEXTURES[2] }, new SplatPrototype { texture = new Texture2D(2, 2) } };
		float[,] heights = new float[1, 1] { { 0.5f } };
		data.SetHeights(3, 4, heights);
		GameObject saved = Terrain.CreateTerrainGameObject(data);
		saved.transform.position = new Vector3(-16, 0, -16);
		// The CustomData holds a newline to check that multi-line strings survive.
		// IsWithColorProperty is set so that red comes back on the material.
		GameObject grid = Place(Scenes.GridPath, "Tile", "data\nwith lines", new Vector3(1, 2, 3));
		grid.transform.localScale = new Vector3(2, 1, 2);
		grid.GetComponent<LE_Object>().IsWithColorProperty = true;
		grid.GetComponent<LE_Object>().ColorProperty = Color.red;
		Texture2D icon = new Texture2D(2, 2);
		icon.SetPixel(1, 0, Color.green);
		byte[] level = LE_SaveLoad.SaveCurrentLevelDataToByteArray(config.TERRAIN_TEXTURES);
		byte[] meta = LE_SaveLoad.SaveCurrentLevelMetaToByteArray(icon, new Dictionary<string, string> { { "wavesDataCount", "1" }, { "WaveData0:enemyName", "Dragon" }, { "WaveData0:spawnDelayTo", "1.5" } });
		// The originals are destroyed before loading, so the asserts see only what the bytes
		// rebuild.
		Object.DestroyImmediate(saved);
		Object.DestroyImmediate(grid);

		LE_SaveLoad.LoadedLevel loaded = LE_SaveLoad.LoadLevelDataFromByteArray(level, config.TERRAIN_TEXTURES, config.TERRAIN_TEXTURE_SIZES, config.TERRAIN_TEXTURE_OFFSETS);
		LE_Object levelObject = Assert.Single(loaded.LevelObjects);
		Assert.Equal(Scenes.GridPath, levelObject.name);
		Assert.Equal(("Tile", "data\nwith lines"), (levelObject.ObjName, levelObject.CustomData));
		Assert.Equal(new Vector3(1, 2, 3), levelObject.transform.position);
		Assert.Equal(new Vector3(2, 1, 2), levelObject.transform.localScale);
		Assert.Equal(Color.red, levelObject.GetComponent<Renderer>().material.color);
		Terrain terrain = Terrain.activeTerrain;
		Assert.Equal("Terrain", terrain.name);
		Assert.Equal(new Vector3(-16, 0, -16), terrain.transform.position);
		Assert.Equal(0.5f, terrain.terrainData.GetHeights(3, 4, 1, 1)[0, 0]);
		Assert.Equal(new Vector3(32, 10, 32), terrain.terrainData.size);
		Assert.Same(config.TERRAIN_TEXTURES[2], terrain.terrainData.splatPrototypes[0].texture);
		Assert.Null(terrain.terrainData.splatPrototypes[1].texture);

		// true decodes the icon, and false leaves Icon null.
		LE_SaveLoad.LevelMetaData read = LE_SaveLoad.LoadLevelMetaFromByteArray(meta, true);
		Assert.Equal(Color.green, read.Icon.GetPixel(1, 0));
		Assert.Null(LE_SaveLoad.LoadLevelMetaFromByteArray(meta, false).Icon);
		// ReadWavesData replaces the list's contents, so the two placeholders become the single
		// entry that wavesDataCount declares. Keys missing from the meta come back as defaults: an
		// empty path name and zero health.
		List<LE_SaveLoad.GameWaveData> waves = new List<LE_SaveLoad.GameWaveData> { new LE_SaveLoad.GameWaveData(), new LE_SaveLoad.GameWaveData() };
		read.ReadWavesData(waves);
		LE_SaveLoad.GameWaveData wave = Assert.Single(waves);
		Assert.Equal(("Dragon", "", 1.5f, 0), (wave.enemyName, wave.pathStartName, wave.spawnDelayTo, wave.health));
	}

	[Fact]
	public void MetaWithoutWavesAndObjectsWithoutPrefabGiveNothing() {
		// Null meta bytes read as meta without waves, and ReadWavesData then empties the list.
		List<LE_SaveLoad.GameWaveData> waves = new List<LE_SaveLoad.GameWaveData> { new LE_SaveLoad.GameWaveData() };
		LE_SaveLoad.LoadLevelMetaFromByteArray(null, false).ReadWavesData(waves);
		Assert.Empty(waves);

		GameObject gone = Place(Scenes.ElementPath, "Gone", string.Empty, Vector3.zero);
		// The renamed object names no loadable prefab, so loading must drop it and return no level
		// objects.
		gone.name = "LevelObjects/Removed";
		byte[] level = LE_SaveLoad.SaveCurrentLevelDataToByteArray(null);
		Object.DestroyImmediate(gone);
		Assert.Empty(LE_SaveLoad.LoadLevelDataFromByteArray(level, null, null, null).LevelObjects);
	}

	[Fact]
	public void PoolReusesDespawnedInstancesAndSendsSpawnMessages() {
		PlayLocalLevel("pool", ShortPath());
		// Spawned names get a three-digit suffix after (Clone), and PoolManager.Props maps that
		// name to the instance's Properties.
		GameObject prefab = (GameObject)Resources.Load("Enemies/Warrior");
		GameObject first = PoolManager.Pools["Enemies"].Spawn(prefab, Vector3.zero, Quaternion.identity);
		Assert.Matches(@"^Warrior\(Clone\)\d{3}$", first.name);
		Assert.Same(first.GetComponent<Properties>(), PoolManager.Props[first.name]);
		// Health is lowered before despawning so the respawn can show it reset to 100.
		first.GetComponent<Properties>().health = 1;
		PoolManager.Pools["Enemies"].Despawn(first);
		Assert.False(first.activeSelf);

		// Spawning the same prefab again reuses the despawned instance, reactivated, with health
		// reset and moved to the new position. With no free instance left, the next spawn creates
		// a new one.
		GameObject again = PoolManager.Pools["Enemies"].Spawn(prefab, Vector3.one, Quaternion.identity);
		Assert.Same(first, again);
		Assert.True(again.activeSelf);
		Assert.Equal(100f, again.GetComponent<Properties>().health);
		Assert.Equal(Vector3.one, again.transform.position);
		Assert.NotSame(first, PoolManager.Pools["Enemies"].Spawn(prefab, Vector3.zero, Quaternion.identity));
	}
}
