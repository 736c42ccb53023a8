/*
 * Drives the level editor through the command lines that Run takes, such as click, gui, dragto,
 * mouse, type, key, wait and show, and checks two things: the text Run gives back, searched for
 * shown controls and log messages, and the scene's components found with FindObjectsOfType. Most
 * tests start in the LE_TDEditor scene through StartEditor; DrawPath and AddWaves build a
 * three-point path and two waves, which the save, load and play tests reuse. Saved levels are
 * checked as files under DataDir and through the LE_EventInterface load event. The last test
 * carries a saved level through the menu into LE_TDGame and waits for enemies to walk the path.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The level editor: its start, objects, level tab and help, and a saved level that plays in the game.
public class EditorTests : Player {
	// Screen points (y up from the bottom) of the text fields that have no text of their own, for the default LE_Config on 1280x720.
	const string NameField = "mouse 1195 237";
	const string CustomField = "mouse 1195 155";
	const string FileNameField = "mouse 1202 555";
	/// <summary>
	/// The button that opens the list of placed objects, given as a screen point like the fields
	/// above.
	/// </summary>
	const string ObjectsListButton = "mouse 140 702";
	/// <summary>
	/// Screen y of the first and second rows of the waves editor, 36 points apart; the x values
	/// below are the columns WaveField clicks in those rows.
	/// </summary>
	const float WaveRow0 = 561, WaveRow1 = 525;
	const float WaveIndexX = 50, EnemyX = 134, PathX = 243, HealthX = 326, SpeedX = 454, CountX = 511;

	public EditorTests() {
		// The file name is static and would carry a level name typed in one test into the next, so
		// each test instance clears it.
		ExampleGame_LoadSave.m_fileName = string.Empty;
	}

	void StartEditor() {
		// Loads the editor scene at once, then lets the engine run before any command is sent.
		Engine.LoadSceneNow("LE_TDEditor");
		Engine.Run(1);
	}

	/// <summary>
	/// Every placed object carries an LE_Object, so this is how tests count and find them.
	/// </summary>
	static LE_Object[] Objects() { return Object.FindObjectsOfType<LE_Object>(); }

	static LE_GUI3dObject ObjectEditor() { return Object.FindObjectOfType<LE_GUI3dObject>(); }

	/// <summary>
	/// Two command lines: click the point, then type the text into the field it focuses.
	/// </summary>
	static string WaveField(float x, float y, string text) { return "mouse " + x + " " + y + "\ntype " + text; }

	/// <summary>
	/// Splits on newlines so a string built from several commands runs as separate lines.
	/// </summary>
	string RunLines(string script) { return Run(script.Split('\n')); }

	// A path start named Start1 chained to WP1 and WP2, as a player builds it.
	void DrawPath() {
		// Each dropped icon's name field gets its own name and its custom field the name of the
		// next point, so Start1 points to WP1 and WP1 to WP2, while WP2's custom field stays
		// empty.
		RunLines("gui Objects\ngui PathStartWaypoint\ndragto PathStartWaypoint 200 300\nwait 0.1\n" +
			NameField + "\ntype Start1\n" + CustomField + "\ntype WP1\n" +
			"gui PathWaypoint\ndragto PathWaypoint 500 300\nwait 0.1\n" + NameField + "\ntype WP1\n" + CustomField + "\ntype WP2\n" +
			"dragto PathWaypoint 800 300\nwait 0.1\n" + NameField + "\ntype WP2");
	}

	void AddWaves() {
		// Two + presses make two rows. Row 0 gets a Warrior on Start1 with health 100, speed 4 and
		// count 2, its wave index left as it is; row 1 gets wave index 1 and a Warrior on Start1
		// with health 50, speed 6 and count 3.
		RunLines("gui Level\ngui Waves Editor\ngui +\ngui +\n" +
			WaveField(EnemyX, WaveRow0, "Warrior") + "\n" + WaveField(PathX, WaveRow0, "Start1") + "\n" +
			WaveField(HealthX, WaveRow0, "100") + "\n" + WaveField(SpeedX, WaveRow0, "4") + "\n" + WaveField(CountX, WaveRow0, "2") + "\n" +
			WaveField(WaveIndexX, WaveRow1, "1") + "\n" + WaveField(EnemyX, WaveRow1, "Warrior") + "\n" + WaveField(PathX, WaveRow1, "Start1") + "\n" +
			WaveField(HealthX, WaveRow1, "50") + "\n" + WaveField(SpeedX, WaveRow1, "6") + "\n" + WaveField(CountX, WaveRow1, "3"));
	}

	[Fact]
	public void EditorOpensFromTheMenuWithItsTabsAndLeftMenu() {
		StartMenu();
		// Logs in as a guest from the main menu, then opens the editor.
		Run("click UI Root (2D)/LoginPanel/GuestButton", "wait 2", "click UI Root (2D)/MainPanel/EditorButton", "wait 1");
		Assert.Equal("LE_TDEditor", Engine.LoadedScene);
		Assert.True(ExampleGame_LoadSave.m_isInEditor);
		string shown = Run("show");
		foreach (string tab in new[] { "Terrain", "Objects", "Level", "Help", "Create Terrain" })
			Assert.Contains("gui Button '" + tab + "'", shown);
		// The 3d view ends where the right menu starts.
		Assert.Equal(1280 - 300, Camera.main.pixelRect.width);

		// Menu, then Main Menu, leaves the editor for the MainMenu scene.
		Run("gui Menu", "wait 0.1", "gui Main Menu", "wait 1");
		Assert.Equal("MainMenu", Engine.LoadedScene);
	}

	[Fact]
	public void EditorWithoutAConfigRunsOnTheDefaults() {
		Engine.LoadSceneNow("LE_TDEditor");
		// Removed right after the scene loads and before the wait lets frames run, so the editor
		// starts without one.
		Object.DestroyImmediate(Object.FindObjectOfType<LE_Config>());
		string log = Run("wait 1", "gui Objects", "show");
		// The editor warns and adds an LE_Config of its own, and the Objects tab still works on
		// its defaults.
		Assert.Contains("a LE_Config component must be added", log);
		Assert.NotNull(Object.FindObjectOfType<LE_Config>());
		Assert.Contains("gui Label 'drag&drop to place into level'", log);
	}

	[Fact]
	public void DroppedObjectsAreNamedByTheirPathAndChainedByTheirFields() {
		StartEditor();
		DrawPath();
		LE_Object[] objects = Objects();
		// A start and two waypoints; each LE_Object's name is its path constant from Scenes, while
		// ObjName holds the name typed in.
		Assert.Equal(3, objects.Length);
		LE_Object start = objects.Single(o => o.name == Scenes.PathStartPath);
		Assert.Equal("Start1", start.ObjName);
		Assert.Equal("WP1", start.CustomData);
		Assert.Equal(new[] { "WP1", "WP2" }, objects.Where(o => o.name == Scenes.WaypointPath).Select(o => o.ObjName).OrderBy(n => n));
		// The last one dropped is selected and its fields show its values.
		Assert.Equal("WP2", ObjectEditor().SelectedObject.ObjName);
		Assert.Equal("WP2", ObjectEditor().nameInputBox.mInputText);
		// The icon was dropped onto the ground plane in front of the camera.
		Assert.Equal(0, start.transform.position.y, 3);
	}

	[Fact]
	public void SelectedObjectIsMovedRotatedScaledClonedAndDeleted() {
		StartEditor();
		// One Grid dropped; the later drags start on it, at 400 400 and, after the move, at 500
		// 400.
		Run("gui Objects", "gui Grid", "dragto Grid 400 400", "wait 0.1");
		LE_Object grid = Objects().Single();
		Vector3 placed = grid.transform.position;

		// Dragging the object 100 points right moves it along x and leaves its z unchanged.
		Run("dragto 400 400 500 400");
		Assert.True(grid.transform.position.x > placed.x + 1);
		Assert.Equal(placed.z, grid.transform.position.z, 3);
		// With Rotate chosen, this 60-point drag must turn the object to 30 degrees about y.
		Run("gui Rotate", "dragto 500 400 560 400");
		Assert.Equal(30, grid.transform.eulerAngles.y, 1);
		Vector3 scale = grid.transform.localScale;
		// With Scale chosen, a 50-point drag up must make the x scale one and a half times what it
		// was.
		Run("gui Scale", "dragto 500 400 500 450");
		Assert.Equal(scale.x * 1.5f, grid.transform.localScale.x, 3);

		// Clone adds a second Grid and selects the copy, not the original.
		Run("gui Clone", "wait 0.1");
		Assert.Equal(2, Objects().Count(o => o.name == Scenes.GridPath));
		LE_Object clone = ObjectEditor().SelectedObject;
		Assert.NotSame(grid, clone);

		// Delete first asks Yes or No; No keeps both objects, Yes removes the selected clone and
		// leaves nothing selected.
		Assert.Contains("gui Button 'Yes'", Run("gui Delete", "wait 0.1", "show"));
		Run("gui No", "wait 0.1");
		Assert.Equal(2, Objects().Length);
		Run("gui Delete", "wait 0.1", "gui Yes", "wait 0.1");
		Assert.Same(grid, Objects().Single());
		Assert.Null(ObjectEditor().SelectedObject);
	}

	[Fact]
	public void ColourPropertyAndFocusWorkOnTheSelection() {
		StartEditor();
		Run("gui Objects", "gui Element", "dragto Element 400 400", "wait 0.1");
		LE_Object element = Objects().Single();
		// The colour panel opens above the object tab's bottom left corner; the red slider runs from x 805 to 975.
		Assert.Contains("gui Label 'Red'", Run("gui Color:", "wait 0.1", "show"));
		// 847.5 lies 42.5 along the 170-point slider from 805, so red becomes 42.5 / 170 = 0.25,
		// on the object's ColorProperty and on its material.
		Run("mouse 847.5 141", "wait 0.1");
		Assert.Equal(0.25f, element.ColorProperty.r, 2);
		Assert.Equal(0.25f, element.GetComponent<Renderer>().material.color.r, 2);

		Run("gui Focus");
		Transform cam = Camera.main.transform;
		// The cross product is zero only when the object lies on the line through the camera along
		// its forward direction, so Focus has aimed the camera at it.
		Assert.Equal(0, Vector3.Cross(element.transform.position - cam.position, cam.forward).magnitude, 2);
	}

	[Fact]
	public void DeleteKeyRemovesTheSelectionAndDoesNothingWithoutOne() {
		StartEditor();
		// Two grids; the second, dropped last, is the selection.
		Run("gui Objects", "gui Grid", "dragto Grid 400 400", "dragto Grid 600 400", "wait 0.1");
		// Delete removes the selected grid; with nothing selected afterwards, a second Delete
		// leaves the other grid in place.
		Run("key Delete");
		Assert.Single(Objects());
		Run("key Delete");
		Assert.Single(Objects());
	}

	[Fact]
	public void InstanceLimitRefusesTheDropAndTheClone() {
		StartEditor();
		// A ScriptElement may be placed once, so after the first drop Clone shows disabled and a
		// second drag places nothing.
		Run("gui Objects", "gui ScriptElement", "dragto ScriptElement 300 300", "wait 0.1");
		Assert.Contains("gui Texture 'Clone' (disabled)", Run("show"));
		// While the icon is dragged, it says why it cannot be placed.
		Assert.Contains("while held: 'Only 1 allowed in a level!'", Run("dragto ScriptElement 600 300", "wait 0.1"));
		Assert.Single(Objects());
	}

	[Fact]
	public void ObjectsListSelectsAndTheTextEditorWritesCustomData() {
		StartEditor();
		Run("gui Objects", "gui Grid", "dragto Grid 400 400", "gui PathWaypoint", "dragto PathWaypoint 600 400", "wait 0.1");
		// The list names each placed object by its type label.
		string list = Run(ObjectsListButton, "wait 0.1", "show");
		Assert.Contains("gui Label 'Grid'", list);
		Assert.Contains("gui Label 'PathWaypoint'", list);
		// gui Select must pick the Grid.
		Run("gui Select");
		LE_Object selected = ObjectEditor().SelectedObject;
		Assert.Equal(Scenes.GridPath, selected.name);

		// Opens the text editor, clicks at 400 400 and types; the text must end up as the selected
		// Grid's CustomData.
		Run("gui TextEditor", "wait 0.1", "mouse 400 400", "type print", "wait 0.1");
		Assert.Equal("print", selected.CustomData);
		// While the text editor is open, clicking another object does not change the selection.
		Run("mouse 600 400");
		Assert.Same(selected, ObjectEditor().SelectedObject);
		// Reopening the text editor shows the stored text in its input box.
		Run("gui TextEditor", "wait 0.1");
		Assert.Equal("print", ObjectEditor().customDataInputBox.mInputText);
	}

	[Fact]
	public void LevelIsSavedUnderItsNameAndLoadedBack() {
		StartEditor();
		DrawPath();
		AddWaves();
		// Saving writes the level and its meta data as two .bytes files named after the typed file
		// name.
		Run(FileNameField, "type mylevel", "gui Save");
		Assert.True(File.Exists(Path.Combine(DataDir, "mylevel.bytes")));
		Assert.True(File.Exists(Path.Combine(DataDir, "mylevel_meta.bytes")));

		// Removing a wave row and deleting the first listed object makes the scene differ from the
		// save: one wave and two objects.
		Run("gui -", "gui Objects");
		Run(ObjectsListButton, "wait 0.1", "gui Select", "wait 0.1", "key Delete", "wait 0.1");
		LE_GUILevelEditor editor = Object.FindObjectOfType<LE_GUILevelEditor>();
		Assert.Single(editor.wavesMetaData);
		Assert.Equal(2, Objects().Length);

		LE_LoadEvent load = null;
		// Keeps the load event so the same loader can be called again below; the handler comes off
		// straight after, since the event is static and would outlive this test.
		System.EventHandler<LE_LoadEvent> keep = (sender, e) => load = e;
		LE_EventInterface.OnLoad += keep;
		string log = Run("gui Level", "gui Load", "wait 0.2");
		LE_EventInterface.OnLoad -= keep;
		Assert.Contains("level 'mylevel' loaded", log);
		// The load brings back all three path objects.
		Assert.Equal(new[] { "Start1", "WP1", "WP2" }, Objects().Select(o => o.ObjName).OrderBy(n => n));
		// Loading again, the objects that the load replaces are gone at once, so only the loaded ones are found.
		load.LoadSavedLevelData(File.ReadAllBytes(Path.Combine(DataDir, "mylevel.bytes")));
		Assert.Equal(3, Objects().Length);
		// Both waves come back with their saved values: row 1's index 1 and count 3, row 0's path
		// start and health 100.
		Assert.Equal(2, editor.wavesMetaData.Count);
		Assert.Equal(1, editor.wavesMetaData[1].waveIndex);
		Assert.Equal(3, editor.wavesMetaData[1].count);
		Assert.Equal("Start1", editor.wavesMetaData[0].pathStartName);
		Assert.Equal(100, editor.wavesMetaData[0].health);
	}

	[Fact]
	public void ClearedWaveFieldsTakeANewNumber() {
		StartEditor();
		// The seconds-between-waves field is at 889 627.
		RunLines("gui Level\ngui Waves Editor\ngui +\n" + WaveField(HealthX, WaveRow0, "5") + "\nkey Backspace\ntype 7\n" +
			"mouse 889 627\nkey Backspace\ntype 8");
		LE_GUILevelEditor editor = Object.FindObjectOfType<LE_GUILevelEditor>();
		// Backspace clears the 5 before 7 is typed, so health is 7 and not 57; the seconds field
		// is cleared the same way before 8.
		Assert.Equal(7, editor.wavesMetaData[0].health);
		Assert.Equal(8, editor.secBetweenWavesMeta);
	}

	[Fact]
	public void SaveWithoutANameAndLoadOfAMissingLevelChangeNothing() {
		StartEditor();
		Run("gui Objects", "gui Grid", "dragto Grid 400 400");
		// With no file name set, Save logs why and writes no file, not even one named only .bytes.
		string log = Run("gui Level", "gui Save");
		Assert.Contains("no file name is set, so the level was not saved", log);
		Assert.False(File.Exists(Path.Combine(DataDir, ".bytes")));

		// Loading a name with no saved level only logs that, and the placed Grid stays.
		log = Run(FileNameField, "type nolevel", "gui Load", "wait 0.2");
		Assert.Contains("there is no level 'nolevel'", log);
		Assert.Single(Objects());
	}

	[Fact]
	public void HelpTabSwitchesTopicsAndPages() {
		StartEditor();
		// Help opens on the editor topic; each topic button swaps in its own text and drops the
		// previous one's.
		string shown = Run("gui Help", "show");
		Assert.Contains("gui Button 'Editor'", shown);
		Assert.Contains("gui Label 'Objects tab: pick an object", shown);
		Assert.Contains("gui Label 'Level tab:", Run("gui Waves and Saving", "show"));
		shown = Run("gui Terrain Tools", "show");
		Assert.Contains("gui Label 'Terrain tab:", shown);
		Assert.DoesNotContain("gui Label 'Level tab:", shown);
	}

	[Fact]
	public void RaiseAndLowerAreOneRadioGroup() {
		StartEditor();
		// Create Terrain must give the terrain editor a TerrainManager before Raise and Lower
		// apply.
		Run("gui Create Terrain", "wait 0.1");
		LE_GUI3dTerrain terrain = Object.FindObjectOfType<LE_GUI3dTerrain>();
		Assert.NotNull(terrain.TerrainManager);
		// Lower makes Amount negative and Raise makes it positive, and each unchecks the other.
		Run("gui Lower");
		Assert.True(terrain.Amount < 0);
		// Clicking the checked one again keeps it checked.
		Run("gui Lower");
		Assert.True(terrain.Amount < 0);
		Run("gui Raise");
		Assert.True(terrain.Amount > 0);
	}

	[Fact]
	public void LevelSavedInTheEditorPlaysInTheGame() {
		StartMenu();
		// Guest login and editor as in the first test; then the path and waves are built and saved
		// as roundtrip.
		Run("click UI Root (2D)/LoginPanel/GuestButton", "wait 2", "click UI Root (2D)/MainPanel/EditorButton", "wait 1");
		DrawPath();
		AddWaves();
		// Play Level starts the saved level in LE_TDGame.
		Run(FileNameField, "type roundtrip", "gui Save", "gui Menu", "wait 0.1", "gui Play Level", "wait 1");
		Assert.Equal("LE_TDGame", Engine.LoadedScene);
		PathManager path = Object.FindObjectOfType<PathManager>();
		// The PathManager's waypoints follow the custom-field chain: Start1, WP1, WP2.
		Assert.Equal(new[] { "Start1", "WP1", "WP2" }, path.waypoints.Select(w => w.name));
		// Twenty seconds of play must spawn a numbered Warrior clone on Start1 and let one reach
		// the end.
		string log = Run("wait 20");
		Assert.Matches(@"Spawned Warrior\(Clone\)\d+ on Start1", log);
		Assert.Contains(" reached the end", log);
	}
}
