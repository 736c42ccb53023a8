/*
 * Editor tests drive the terrain tools through the scripted input of the Player base class and
 * read the results back from the active terrain's heightmap and alphamaps. Each test first loads
 * the editor scene and creates a terrain, then clicks, types and holds the mouse, then checks the
 * terrain data or the tools' fields. The static level file name is cleared for each test, and the
 * last test saves a level, loads it back and plays it in the game scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The editor's terrain tools, and a terrain level that plays in the game.
public class TerrainTests : Player {
	const string Hill = "hold 490 360 1";

	public TerrainTests() {
		// The file name is static, so it is reset here to keep a name set by an earlier test from
		// reaching this one.
		ExampleGame_LoadSave.m_fileName = string.Empty;
	}

	static LE_GUI3dTerrain Tools() { return Object.FindObjectOfType<LE_GUI3dTerrain>(); }
	static TerrainData Data() { return Terrain.activeTerrain.terrainData; }

	void StartEditor(string create = "gui Create Terrain") {
		// The scene has to run for a second before the form can be clicked; the short wait after
		// the create click lets the terrain appear.
		Engine.LoadSceneNow("LE_TDEditor");
		Engine.Run(1);
		Run(create, "wait 0.1");
	}

	// As the hill grows, the cursor's ray meets it nearer the camera, so the brush moves; the peak is where it was.
	static float Peak() { return Data().GetHeights(0, 0, 65, 65).Cast<float>().Max(); }
	/// <summary>
	/// Sums a 65×65 block of normalized heights from the corner, so raising adds to it and lowering
	/// takes from it.
	/// </summary>
	static float Volume() { return Data().GetHeights(0, 0, 65, 65).Cast<float>().Sum(); }

	/// <summary>
	/// Reads every layer at full resolution; the result is indexed [y, x, layer].
	/// </summary>
	static float[,,] Alphamaps() { int r = Data().alphamapResolution; return Data().GetAlphamaps(0, 0, r, r); }

	[Fact]
	public void TerrainIsCreatedFromTheFormAndRemoved() {
		StartEditor("gui Rock");
		// Backspace twice leaves "1" of "100", and typing 60 makes "160", which becomes the width
		// checked below.
		Run("gui 100", "key Backspace", "key Backspace", "type 60", "gui Create Terrain", "wait 0.1");
		GameObject go = GameObject.Find("Terrain");
		Assert.NotNull(go.GetComponent<TerrainCollider>());
		Assert.Equal(new Vector3(160, 50, 100), Data().size);
		Assert.Equal(129, Data().heightmapResolution);
		Assert.Equal(128, Data().alphamapResolution);
		Assert.Equal("Rock", Data().splatPrototypes.Single().texture.name);
		Assert.Contains("gui Toggle 'Raise'", Run("show"));

		// The brush settings survive the tab's rebuild, and the new form creates what its fields show.
		// The angle slider runs from x 1055 to 1275.
		Run("gui Lower", "gui Smooth", "gui Is directed", "mouse 1110 380");
		// The click at x 1110 is (1110 − 1055) / 220 = 0.25 of the slider, and a quarter of a 360°
		// range gives the 90° expected here.
		Assert.Equal(90, Tools().DirectedSmoothAngle, 3);
		Run("gui Remove Terrain", "wait 0.1");
		Assert.Null(Terrain.activeTerrain);
		Assert.Null(Tools().TerrainManager);
		// After removal the form is rebuilt and shows its default width of 100 again, not the 160
		// used before.
		Assert.Contains("gui TextField '100'", Run("show"));
		Run("gui Create Terrain", "wait 0.1");
		Assert.Equal(new Vector3(100, 50, 100), Data().size);
		string shown = Run("show");
		Assert.Contains("gui Slider '0.1'", shown);
		Assert.Contains("gui Slider '0.25'", shown);
		// Choosing Lower earlier flips the brush amount to negative, and that sign survives the
		// rebuild.
		Assert.Equal(-0.1f, Tools().Amount);
	}

	[Fact]
	public void BrushRaisesSmoothsAndPaintsUnderTheCursor() {
		StartEditor();
		int changed = 0;
		// Counts level-change events while the brush is held, so a single stroke must report many
		// edits, not one.
		System.EventHandler onChange = (s, e) => changed++;
		LE_EventInterface.OnChangeLevelData += onChange;
		try {
			Run(Hill);
		} finally {
			LE_EventInterface.OnChangeLevelData -= onChange;
		}
		Assert.True(changed >= 30);
		float peak = Peak();
		Assert.InRange(peak, 0.05f, 0.1f);
		// The corner sample stays at 0, so the raise is confined to the area under the brush.
		Assert.Equal(0, Data().GetHeights(0, 0, 1, 1)[0, 0]);

		Run("gui Smooth", Hill);
		// The smoothed peak must fall by at least 0.01 but not drop to flat ground.
		Assert.InRange(Peak(), 0.01f, peak - 0.01f);

		Run("gui PaintTexture", "gui AddTexture", "wait 0.1", "gui Rock", "wait 0.1", Hill);
		Assert.Equal(new[] { "Grass", "Rock" }, Data().splatPrototypes.Select(s => s.texture.name));
		float[,,] maps = Alphamaps();
		float rock = Enumerable.Range(0, maps.GetLength(0)).Max(i => Enumerable.Range(0, maps.GetLength(1)).Max(j => maps[i, j, 1]));
		// The rock layer peaks at 0.5, half of the full weight.
		Assert.Equal(0.5f, rock, 3);
		// At every pixel of the first 64×64 block the grass and rock weights add up to 1, so
		// painting rock takes weight from grass.
		Assert.All(Enumerable.Range(0, 64 * 64), n => Assert.Equal(1f, maps[n / 64, n % 64, 0] + maps[n / 64, n % 64, 1], 4));
	}

	[Fact]
	public void ChosenBrushSetsTheFootprint() {
		StartEditor();
		Run(Hill);
		// Counts the samples the round brush raised, as a baseline for the square brush on a fresh
		// terrain.
		int round = Data().GetHeights(0, 0, 65, 65).Cast<float>().Count(h => h > 0);
		Run("gui Remove Terrain", "wait 0.1", "gui Create Terrain", "wait 0.1", "gui SquareBrush", Hill);
		Assert.True(Data().GetHeights(0, 0, 65, 65).Cast<float>().Count(h => h > 0) > round);
	}

	[Fact]
	public void LowerAndTargetHeightFollowTheSignAndTheTarget() {
		StartEditor();
		Run("gui PaintHeight", "hold 490 360 12");
		// A 12-second hold lets the paint-height brush reach its target, so the peak equals 0.5
		// exactly and does not overshoot.
		Assert.Equal(0.5f, Peak());
		float volume = Volume();
		Run("gui RaiseLower", "gui Lower", Hill);
		// Lowering must take something away but not more than half of the volume.
		Assert.InRange(Volume(), 0.5f * volume, volume - 1);
	}

	[Fact]
	public void BrushDoesNothingOverTheMenuOrOffTheTerrain() {
		StartEditor();
		// The first hold is over the menu and the second is off the terrain, so neither may change
		// a height.
		Run("hold 1100 200 1", "hold 490 710 1");
		Assert.All(Data().GetHeights(0, 0, 65, 65).Cast<float>(), h => Assert.Equal(0, h));
		Projector projector = GameObject.Find("Brush Projector").GetComponent<Projector>();
		Assert.False(projector.enabled);
		Run("mouse 490 360");
		Assert.True(projector.enabled);
	}

	[Fact]
	public void DirectedSmoothEvensOnlyAlongItsAngle() {
		Texture2D brush = new Texture2D(1, 1);
		brush.SetPixel(0, 0, Color.white);
		foreach (float angle in new[] { 0f, 90f }) {
			TerrainData data = new TerrainData { heightmapResolution = 9 };
			float[,] ridge = new float[9, 9];
			// The ridge fills row y = 4 across every x.
			for (int x = 0; x < 9; x++) ridge[4, x] = 1;
			data.SetHeights(0, 0, ridge);
			new LE_TerrainManager(data).SmoothHeight(brush, new Rect(0, 0, 1, 1), 1, true, angle);
			// Along the ridge (x) it stays; across it, it is spread out.
			Assert.Equal(angle == 0 ? 1 : 1f / 3, data.GetHeights(0, 0, 9, 9)[4, 4], 4);
		}
	}

	[Fact]
	public void TextureLimitHidesTheAddIcon() {
		Engine.LoadSceneNow("LE_TDEditor");
		// The limit must be set before the scene's first frame runs, so this test does not use
		// StartEditor.
		Object.FindObjectOfType<LE_Config>().MaxTerrainTexturesCount = 2;
		Engine.Run(1);
		Run("gui Create Terrain", "wait 0.1", "gui PaintTexture", "gui AddTexture", "wait 0.1", "gui Sand", "wait 0.1");
		Assert.DoesNotContain("AddTexture", Run("show"));
	}

	[Fact]
	public void LoadingALevelWithoutTerrainRemovesTheTools() {
		StartEditor("gui Level");
		// The level "flat" is saved before a terrain exists, so loading it afterwards has to
		// remove the terrain created in between.
		Run("mouse 1202 555", "type flat", "gui Save", "gui Terrain", "gui Create Terrain", "wait 0.1", "gui Level", "gui Load", "wait 0.2");
		Assert.Null(Tools().TerrainManager);
		Assert.Contains("gui Button 'Create Terrain'", Run("gui Terrain", "show"));
	}

	[Fact]
	public void TerrainLevelPlaysWithItsWaypointsOnTheHill() {
		StartEditor();
		Run("gui Objects", "gui PathStartWaypoint", "dragto PathStartWaypoint 300 300", "wait 0.1", "mouse 1195 237", "type Start1",
			"mouse 1195 155", "type WP1", "gui PathWaypoint", "dragto PathWaypoint 500 300", "wait 0.1", "mouse 1195 237", "type WP1");
		Run("gui Terrain", "hold 500 330 2", "gui PaintTexture", "gui AddTexture", "wait 0.1", "gui Snow", "wait 0.1", "hold 500 330 1");
		float[,] heights = Data().GetHeights(0, 0, 65, 65);
		float[,,] maps = Alphamaps();
		Run("gui Level", "gui Waves Editor", "gui +", "mouse 134 561", "type Warrior", "mouse 243 561", "type Start1", "mouse 511 561", "type 1",
			"gui Waves Editor", "mouse 1202 555", "type hill", "gui Save", "gui Load", "wait 0.2");
		// The saved level must give back the same heights, alphamaps and second texture that were
		// painted before saving.
		Assert.Equal(heights, Data().GetHeights(0, 0, 65, 65));
		Assert.Equal(maps, Alphamaps());
		Assert.Equal("Snow", Data().splatPrototypes[1].texture.name);

		// The game scene reads this flag, and it is set the way the menu would set it.
		ExampleGame_LoadSave.m_isInEditor = true; // as the menu's Editor button sets it
		string log = Run("load LE_TDGame", "wait 1");
		Assert.Equal("Ground", GameObject.Find("Terrain").tag);
		Transform wp1 = Object.FindObjectOfType<PathManager>().waypoints[1];
		Assert.True(wp1.position.y > 1);
		// The waypoint is moved onto the hill surface, so its y equals the terrain height sampled
		// under it.
		Assert.Equal(Terrain.activeTerrain.SampleHeight(wp1.position), wp1.position.y, 3);
		Assert.Matches(@"Spawned Warrior\(Clone\)\d+ on Start1", log);
	}
}
