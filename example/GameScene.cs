// The game scene LE_TDGame and its prefabs: the level objects that levels hold, the enemies and the path manager.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes {
	// The resource paths of the level objects; a saved level names each object by its path.
	public const string GridPath = "LevelObjects/Grid";
	public const string PathStartPath = "LevelObjects/PathStartWaypoint";
	public const string WaypointPath = "LevelObjects/PathWaypoint";
	public const string CameraBoundPath = "LevelObjects/CameraBound";
	public const string ElementPath = "LevelObjects/Element";

	/// <summary>
	/// This config is built once by TerrainTextureConfig and returned on every later call, so the
	/// editor and the game hold the same object.
	/// </summary>
	static LE_TerrainTextureConfig s_terrainTextures;

	// The one terrain texture config of the editor and the game: levels store indices into it.
	public static LE_TerrainTextureConfig TerrainTextureConfig() {
		if (s_terrainTextures == null) {
			// There are four textures, at indices 0 to 3 in this order, each sized 10 by 10, with
			// their offsets left at zero.
			string[] names = { "Grass", "Rock", "Sand", "Snow" };
			s_terrainTextures = new LE_TerrainTextureConfig { name = "TerrainTextureConfig" };
			s_terrainTextures.TERRAIN_TEXTURES = new Texture2D[names.Length];
			s_terrainTextures.TERRAIN_TEXTURE_SIZES = new Vector2[names.Length];
			s_terrainTextures.TERRAIN_TEXTURE_OFFSETS = new Vector2[names.Length];
			for (int i = 0; i < names.Length; i++) {
				s_terrainTextures.TERRAIN_TEXTURES[i] = new Texture2D(2, 2) { name = names[i] };
				s_terrainTextures.TERRAIN_TEXTURE_SIZES[i] = new Vector2(10, 10);
			}
		}
		return s_terrainTextures;
	}

	// Sets an inspector field, private ones included, as Unity's editor would have saved it.
	static void Set(object target, string field, object value) {
		// The field is looked up on the object's runtime type. A private field declared by a base
		// class is not found this way, GetField returns null and the call fails with
		// NullReferenceException, which is why HelpPage goes through the base type.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Order matters here. Effects come before enemies because Enemy looks each effect up by name.
	/// The Warrior comes before the Mage, whose summon power points at it. Shots come before the
	/// towers that fire them. The GlobalManager prefab must already exist when the coin is attached
	/// to it.
	/// </summary>
	static void RegisterGame() {
		Engine.RegisterScene("LE_TDGame", GameScene);
		using (Engine.Assets()) {
			// A flat 4 by 4 tile that keeps its box collider in play, unlike the other level
			// objects, which are registered with removeCollider true.
			LevelObject(GridPath, new Vector3(4, 0.1f, 4), false, collider: true);
			LevelObject(PathStartPath, Vector3.one, true, collider: true);
			LevelObject(WaypointPath, Vector3.one, true, collider: true);
			LevelObject(CameraBoundPath, Vector3.one, true, collider: true);
			// An element is any prop, so its colour can be set in the editor.
			LevelObject(ElementPath, Vector3.one, true, collider: false).IsWithColorProperty = true;

			// Loaded back by name into ExampleGame_Game.pathManagerPrefab when the game scene is
			// built; the Dialog prefab below goes likewise into ScriptResources.
			GameObject pathManager = new GameObject("PathManager");
			pathManager.AddComponent<PathManager>();
			Engine.RegisterPrefab("PathManager", pathManager);

			GameObject dialog = new GameObject("Dialog");
			dialog.AddComponent<DialogEndEvent>();
			Engine.RegisterPrefab("Dialog", dialog);

			// Effects are kept only in s_effects, not registered as prefabs; Enemy reads them from
			// there by these names.
			Effect("Heal");
			Effect("Rage");
			Effect("Shield");
			Effect("Summon");

			// The Warrior object is kept so that the Mage's SUMMON power can carry it as
			// powerParamObj.
			GameObject warrior = Enemy("Warrior", "Ground", 100, 4,
				new EnemyAI.AiPower { type = EnemyAI.PowerType.SHIELD, powerParam = 0.3f, effectName = "Shield", triggerHpFactor = 0.5f });
			Enemy("Mage", "Ground", 80, 3,
				new EnemyAI.AiPower { type = EnemyAI.PowerType.HEAL, powerParam = 30, effectName = "Heal", castAnimId = 0, applyEffectDelay = 0.3f, triggerHpFactor = 0.6f },
				new EnemyAI.AiPower { type = EnemyAI.PowerType.SUMMON, powerParam = 2, powerParamObj = warrior, effectName = "Summon", castAnimId = 0, triggerHpFactor = 0, triggerTime = 4, spawnPowerSetHealth = 40 });
			Enemy("Dragon", "Air", 250, 5,
				new EnemyAI.AiPower { type = EnemyAI.PowerType.RAGE, powerParam = 1.5f, effectName = "Rage", triggerHpFactor = 0, triggerTime = 3 },
				new EnemyAI.AiPower { type = EnemyAI.PowerType.HOLY_DEFENSE, powerParam = 0.25f, triggerHpFactor = 0.5f });

			// The coin a kill drops; the game reads it from the GlobalManager prefab.
			GameObject coin = new GameObject("Coin");
			coin.AddComponent<Renderer>();
			coin.AddComponent<SphereCollider>().radius = 0.5f;
			coin.AddComponent<CoinScript>().giveResourcesSound = new AudioClip { name = "coin" };
			Engine.RegisterPrefab("Coin", coin);
			((GameObject)Resources.Load("GlobalManager")).GetComponent<GlobalManager>().coinPrefabs = new[] { coin };

			// The six towers of the tower buttons, with the table's level-1 radius; the Frost Tower shoots a laser.
			GameObject arrow = Shot("Arrow", 30);
			GameObject laser = Shot("Laser", 40);
			// The laser shot gets a LaserHelper wired to its own Projectile and a LineRenderer
			// that starts disabled; only the Frost Tower uses it.
			LaserHelper beam = laser.AddComponent<LaserHelper>();
			beam.proj = laser.GetComponent<Projectile>();
			beam.line = laser.AddComponent<LineRenderer>();
			beam.line.enabled = false;
			// The arguments are the display name, the prefab name (also the "Towers/" resource
			// name), the tower type, which enemies it targets, the range radius and the shot.
			Tower("Arrow Tower", "Arrow", TowerManager.eTowerType.ARROW_TOWER, TowerBase.EnemyType.Both, 6, arrow);
			Tower("Multi Tower", "Multi", TowerManager.eTowerType.MULTI_TOWER, TowerBase.EnemyType.Both, 5, arrow);
			Tower("Cannon Tower", "Cannon", TowerManager.eTowerType.CANNON_TOWER, TowerBase.EnemyType.Ground, 5.5f, arrow);
			Tower("Ballista Tower", "Ballista", TowerManager.eTowerType.BALLISTA_TOWER, TowerBase.EnemyType.Air, 8, arrow);
			Tower("Frost Tower", "Frost", TowerManager.eTowerType.FROST_TOWER, TowerBase.EnemyType.Both, 5, laser);
			Tower("Flame Tower", "Flame", TowerManager.eTowerType.FLAME_TOWER, TowerBase.EnemyType.Ground, 4.5f, arrow);
		}
	}

	/// <summary>
	/// The shot is registered as "Projectiles/" plus its name and returned, so several towers share
	/// one shot object.
	/// </summary>
	static GameObject Shot(string name, float speed) {
		GameObject go = new GameObject(name);
		go.AddComponent<Projectile>().speed = speed;
		Engine.RegisterPrefab("Projectiles/" + name, go);
		return go;
	}

	// A tower: TowerBase on the root, the turret that TowerRotation turns, and the range trigger, a sphere on the
	// Ignore Raycast layer so that a click passes through it to the tile below.
	static void Tower(string name, string prefab, TowerManager.eTowerType type, TowerBase.EnemyType targets, float radius, GameObject shot) {
		// The root is named by the prefab name and registered as "Towers/" plus that name, which
		// is how GameScene loads it for its tower buttons.
		GameObject go = new GameObject(prefab);
		go.AddComponent<Renderer>();
		TowerBase tower = go.AddComponent<TowerBase>();
		tower.towerName = name;
		tower.prefabName = prefab;
		tower.towerType = type;
		tower.myTargets = targets;
		tower.projectile = shot;
		// The turret sits 2 units above the root and also serves as the shoot point.
		GameObject turret = Child(go, "Turret", 0, 2);
		turret.AddComponent<TowerRotation>().damping = 5;
		tower.shootPoint = turret.transform;
		GameObject range = Child(go, "Range");
		range.layer = 2;
		tower.rangeTrigger = range.AddComponent<SphereCollider>();
		tower.rangeTrigger.isTrigger = true;
		tower.rangeTrigger.radius = radius;
		range.AddComponent<RangeTrigger>();
		Engine.RegisterPrefab("Towers/" + prefab, go);
	}

	// A passive power-up and its button, named by its index.
	static PassivePowerUp PowerUp(GameObject buttons, string name, string description, string ability, int value, bool locked) {
		// The button's name is the panel's child count before it is added, so three calls give
		// "0", "1" and "2" in call order.
		GameObject button = Child(buttons, buttons.transform.childCount.ToString());
		button.AddComponent<UIButton>();
		UISprite sprite = button.AddComponent<UISprite>();
		sprite.spriteName = name + " off";
		// The sprite starts on "name off", while enabledSprite holds the "name on" sprite name.
		return new PassivePowerUp { name = name, description = description, enabledSprite = name + " on", sprite = sprite, ability = ability, value = value, locked = locked };
	}

	// A level object prefab: renderer, optional collider (removed in play when RemoveCollider is set) and LE_Object.
	static LE_Object LevelObject(string path, Vector3 scale, bool removeCollider, bool collider) {
		// The object is named by its full resource path, and the LE_Object is returned so callers
		// can set more properties on it.
		GameObject go = new GameObject(path);
		go.transform.localScale = scale;
		go.AddComponent<Renderer>();
		if (collider) go.AddComponent<BoxCollider>();
		LE_Object levelObject = go.AddComponent<LE_Object>();
		levelObject.RemoveCollider = removeCollider;
		Engine.RegisterPrefab(path, go);
		return levelObject;
	}

	/// <summary>
	/// Filled by Effect and read by Enemy; a second Effect with the same name replaces the first.
	/// </summary>
	static readonly Dictionary<string, GameObject> s_effects = new Dictionary<string, GameObject>();

	static void Effect(string name) {
		GameObject go = new GameObject("Effect" + name);
		go.AddComponent<ParticleEmitter>();
		go.AddComponent<Renderer>();
		go.AddComponent<AnimatedTextureUV>().uvAnimationTileX = 8;
		s_effects[name] = go;
	}

	static GameObject Enemy(string name, string tag, float health, float speed, params EnemyAI.AiPower[] powers) {
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.layer = SV.enemyLayer;
		go.AddComponent<SphereCollider>().radius = 1f;
		Properties props = go.AddComponent<Properties>();
		props.type = name;
		// The enemy starts at full health.
		props.health = props.maxhealth = health;
		props.castSounds = new[] { new AudioClip { name = name + " cast" } };
		// Walking speed goes to TweenMove.
		go.AddComponent<TweenMove>().speed = speed;
		// The enemy's marker on the progress map: a bar of how far it walked and its sprite.
		ProgressMapObject marker = Child(go, "ProgressMap").AddComponent<ProgressMapObject>();
		marker.slider = marker.gameObject.AddComponent<UISlider>();
		marker.sprite = marker.gameObject.AddComponent<UISprite>();
		marker.objAliveSprite = name + " alive";
		marker.objDeadSprite = name + " dead";
		List<Effects.Effect> effects = new List<Effects.Effect>();
		// Each power with a non-empty effect name adds one Effects entry with a 1.5 s timer, so
		// the Mage gets Heal and Summon. A name that Effect never registered throws
		// KeyNotFoundException.
		foreach (EnemyAI.AiPower power in powers)
			if (power.effectName.Length > 0)
				effects.Add(new Effects.Effect { name = power.effectName, prefab = s_effects[power.effectName], timer = 1.5f });
		go.AddComponent<Effects>().effects = effects.ToArray();
		go.AddComponent<EnemyAI>().powers = powers;
		// Loaded back by these names into the WaveManager's enemy list.
		Engine.RegisterPrefab("Enemies/" + name, go);
		return go;
	}

	// ---- LE_TDGame ----
	static void GameScene() {
		GameObject camera = MainCamera(new Vector3(0, 30, -20), new Vector3(55, 0, 0));
		camera.AddComponent<MobileCameraControl>();
		new GameObject("EasyTouch").AddComponent<EasyTouch>();
		new GameObject("GameInput").AddComponent<GameInput>();
		new GameObject("EventsManager").AddComponent<EventsManager>();
		ScriptResources scriptResources = new GameObject("ScriptResources").AddComponent<ScriptResources>();
		// The Dialog prefab comes from RegisterGame, and the texture list starts empty.
		scriptResources.DialogPrefab = (GameObject)Resources.Load("Dialog");
		scriptResources.textures = new List<ScriptResources.TextureEntry>();

		GameObject root = new GameObject("UI Root (2D)");
		root.AddComponent<UIRoot>();
		Child(root, "Camera").AddComponent<Camera>();
		GameObject anchorButtons = Child(root, "Anchor_Buttons");
		// The tower buttons "0".."5", in TowerManager.eTowerType order, build on the picked tile; the upgrade button raises its tower.
		GUILogic gui = root.AddComponent<GUILogic>();
		GameObject towerButtons = Child(anchorButtons, "TowerButtons");
		string[] towers = { "Arrow", "Multi", "Cannon", "Ballista", "Frost", "Flame" };
		gui.towerPrefabs = new GameObject[towers.Length];
		for (int i = 0; i < towers.Length; i++) {
			// Button returns the button object and Label its child label, so transform.parent is
			// the button: button i sits at x = i * 100, which puts the Flame button at 500.
			Label(Button(towerButtons, i.ToString(), gui, "OnTowerButton"), "Label", towers[i] + " Tower").transform.parent.localPosition = new Vector3(i * 100, 0, 0);
			// The prefabs load in the same order as the buttons, so button "i" and towerPrefabs[i]
			// name the same tower.
			gui.towerPrefabs[i] = (GameObject)Resources.Load("Towers/" + towers[i]);
		}
		Button(anchorButtons, "UpgradeButton", gui, "OnUpgradeButton");
		// The passive power-up panel: its buttons "0".."2" select a power-up, and ActivateButton turns it on.
		PowerUpManager powerUps = new GameObject("PowerUpManager").AddComponent<PowerUpManager>();
		GameObject passive = Child(root, "PassivePanel");
		PassivePUTesting passivePanel = passive.AddComponent<PassivePUTesting>();
		passivePanel.powerUpScript = powerUps;
		passivePanel.passivePowerUpButtons = Child(passive, "PowerUpButtons");
		passivePanel.selection = Child(passive, "Selection").AddComponent<UISprite>();
		passivePanel.passiveName = Label(passive, "Name", string.Empty);
		passivePanel.passiveDescr = Label(passive, "Description", string.Empty);
		passivePanel.activateButton = Child(passive, "ActivateButton");
		passivePanel.activateButton.AddComponent<UIButton>();
		// The activate button starts hidden.
		passivePanel.activateButton.SetActive(false);
		// The array order matches the button names "0".."2" that PowerUp assigns; Quick Hands
		// starts locked.
		powerUps.passivePowerUps = new[] {
			PowerUp(passivePanel.passivePowerUpButtons, "Sharp Arrows", "Towers deal 20% more damage.", "Towers Damage", 20, false),
			PowerUp(passivePanel.passivePowerUpButtons, "Eagle Eye", "Towers reach 15% farther.", "Towers Range", 15, false),
			PowerUp(passivePanel.passivePowerUpButtons, "Quick Hands", "Towers shoot 25% faster.", "Towers Speed", 25, true) };
		GameObject info = Child(root, "Panel_Info");
		UILabel lives = Label(info, "Lives", string.Empty);
		UILabel resources = Label(info, "Resources", string.Empty);
		Label(Child(info, "Start"), "Label", "Start");
		// Two tutorial panels, each a text label over a background sprite, start hidden and are
		// handed to GameHandler.
		GameObject[] tutorials = new GameObject[2];
		for (int i = 0; i < tutorials.Length; i++) {
			tutorials[i] = Child(root, "Tutorial" + i);
			UILabel text = Label(tutorials[i], "Text", i == 0 ? "Enemies walk the path. Each one that gets through costs a life." : "Build towers on the grid tiles to stop them.");
			Child(text.gameObject, "Background").AddComponent<UISprite>();
			text.gameObject.AddComponent<NGUILabelCustomLogic>();
			tutorials[i].SetActive(false);
		}

		GameHandler handler = new GameObject("GameHandler").AddComponent<GameHandler>();
		handler.livesLabel = lives;
		handler.resourcesLabel = resources;
		handler.tutorials = tutorials;

		// The game gets the same TerrainTextureConfig object as the editor, so texture indices
		// stored in a saved level name the same textures.
		ExampleGame_Game game = new GameObject("Game").AddComponent<ExampleGame_Game>();
		Set(game, "TERRAIN_TEXTURE_CONFIG", TerrainTextureConfig());
		game.pathManagerPrefab = (GameObject)Resources.Load("PathManager");
		game.waypointManager = new GameObject("WaypointManager").AddComponent<WaypointManager>();
		game.gridManager = new GameObject("GridManager").AddComponent<GridManager>();
		game.scriptManager = new GameObject("ScriptManager").AddComponent<ScriptManager>();
		WaveManager waves = new GameObject("WaveManager").AddComponent<WaveManager>();
		// The enemies are added in this order, Warrior, Mage, Dragon, to the list the WaveManager
		// already holds.
		foreach (string enemy in new[] { "Warrior", "Mage", "Dragon" })
			waves.enemyPrefabs.Add((GameObject)Resources.Load("Enemies/" + enemy));
		waves.waveSounds.backgroundMusic = new[] { new AudioClip { name = "battle music 1" }, new AudioClip { name = "battle music 2" } };
		game.waveManager = waves;
	}
}
