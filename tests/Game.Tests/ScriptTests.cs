/*
 * Runs level scripts inside the LE_TDGame scene. One test plays a campaign level through the menu.
 * The others build a small level in code, save it to the temporary folder as script and load it in
 * editor mode. A script is the text of an object's CustomData below a header line. ScriptManager
 * runs it and resumes Run after each yield, passes game events to OnEvent, and reports errors in
 * the transcript while the game goes on.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Level scripts: the shipped script in play, ScriptManager's scheduling and events, the game commands and mistakes.
public class ScriptTests : Player {
	const string Root = "UI Root (2D)/";

	/// <summary>
	/// Instantiates a level-editor prefab and sets the name and custom data the level save records;
	/// for the path start, the custom data names its end point.
	/// </summary>
	static void Place(string path, string objName, string customData, Vector3 position) {
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(path));
		go.name = path;
		go.transform.position = position;
		go.GetComponent<LE_Object>().ObjName = objName;
		go.GetComponent<LE_Object>().CustomData = customData;
	}

	// Saves a local level of a 10-unit path, one wave of one warrior (health 50, speed 5) and, if given, a script carrier.
	void SaveLevel(params string[] script) {
		Place(Scenes.PathStartPath, "P1Start", "P1End", Vector3.zero);
		Place(Scenes.WaypointPath, "P1End", string.Empty, new Vector3(10, 0, 0));
		// The header line goes first, then the given lines, each on its own line.
		if (script.Length > 0) Place(Scenes.ElementPath, "Script", "\\Run GalraTix Script\n" + string.Join("\n", script), Vector3.zero);
		Dictionary<string, string> meta = new Dictionary<string, string> {
			{ "wavesDataCount", "1" }, { "WaveData0:enemyName", "Warrior" }, { "WaveData0:pathStartName", "P1Start" },
			{ "WaveData0:health", "50" }, { "WaveData0:speed", "5" }, { "WaveData0:count", "1" } };
		Directory.CreateDirectory(DataDir);
		// The level bytes and its meta are written under the base name script, which PlayLevel
		// asks for.
		File.WriteAllBytes(Path.Combine(DataDir, "script.bytes"), LE_SaveLoad.SaveCurrentLevelDataToByteArray(null));
		File.WriteAllBytes(Path.Combine(DataDir, "script_meta.bytes"), LE_SaveLoad.SaveCurrentLevelMetaToByteArray(null, meta));
	}

	static void PlayLevel() {
		ExampleGame_LoadSave.m_isInEditor = true;
		ExampleGame_LoadSave.m_fileName = "script";
		Engine.LoadSceneNow("LE_TDGame");
	}

	static int Gold() { return GameHandler.instance.resources[0]; }

	[Fact]
	public void TheScoutScriptOfGreenLevelOneRunsItsDialogHudAndEventsThenEnds() {
		StartMenu();
		Run("click " + Root + "LoginPanel/GuestButton", "wait 2", "click " + Root + "MainPanel/UnlockAllButton", "click " + Root + "MainPanel/PlayButton",
			"wait 1", "click " + Root + "LevelsPanel/CampaignTwoButton", "wait 1", "click " + Root + "CampaignTwoPanel/Button1");
		// Within 2.5 s the first dialog line shows, with 150 gold, lives and tower buttons hidden,
		// the camera moved and an arrow-tower limit of 1.
		Assert.Contains("[dialog 1] Scout: Welcome to the green lands, commander.", Run("wait 2.5"));
		Assert.Equal(150, Gold());
		Assert.False(Shown(Root + "Panel_Info/Lives"));
		Assert.False(Shown(Root + "Anchor_Buttons/TowerButtons"));
		Assert.Equal(new Vector3(-22, 30, 2), Camera.main.transform.position);
		Assert.Equal(1, Object.FindObjectOfType<GUILogic>().towerLimits["ArrowTower"]);

		string dialog = Run("wait 4");
		// The second dialog page comes before tutorial 0, and after it the lives and the tower
		// buttons up to 4, but not 5, are shown.
		Assert.True(dialog.IndexOf("[dialog 2] Scout: The enemy comes down this road.") < dialog.IndexOf("Tutorial 0"));
		Assert.True(Shown(Root + "Panel_Info/Lives"));
		Assert.False(Shown(Root + "Panel_Info/Start"));
		Assert.True(Shown(Root + "Anchor_Buttons/TowerButtons/4"));
		Assert.False(Shown(Root + "Anchor_Buttons/TowerButtons/5"));
		Assert.True(Shown(Root + "Tutorial0"));

		string waveOne = Run("wait 25");
		int complete = waveOne.IndexOf("Wave 1 complete");
		// The end of wave 1 reaches OnEvent: tutorial 1 and the next dialog follow it, the music
		// changes and gold rises to 200.
		Assert.True(complete >= 0 && complete < waveOne.IndexOf("Tutorial 1"));
		Assert.True(complete < waveOne.IndexOf("[dialog 1] Scout: The first wave is beaten."));
		Assert.Contains("[sound] battle music 2", waveOne);
		Assert.Equal(200, Gold());
		Assert.True(Shown(Root + "Panel_Info/Start"));
		// Destroy = true removed the script: the last dialog's end and wave 2 reach no OnEvent.
		string waveTwo = Run("wait 15");
		Assert.Contains("Wave 2 complete", waveTwo);
		Assert.DoesNotContain("Tutorial", waveOne.Substring(waveOne.IndexOf("Tutorial 1") + 10) + waveTwo);
	}

	[Fact]
	public void ScriptsResumeEveryThirdOfASecondAndHearTheWaveUntilDestroyIsSet() {
		SaveLevel(
			"object @Destroy",
			"Destroy = false",
			"SetStartLevelResources(0)",
			"SetLevelDifficultyFactor(2)",
			"function(Run)",
			"	AddLevelResources(scriptId + 1)",
			"	while(true)",
			"		yield",
			"		AddLevelResources(1)",
			"	end",
			"end",
			"function(OnEvent)",
			"	if(eventName == 'WaveComplete')",
			"		AddLevelResources(1000 + nParam1)",
			"		Destroy = true",
			"	end",
			"end");
		PlayLevel();
		Run("wait 1.5");
		// 5 is 1 from the first AddLevelResources, scriptId + 1, plus four resumes at one per
		// third of a second over 1.5 s.
		Assert.Equal(1 + 4, Gold());
		// Difficulty factor 2 doubles the wave's health of 50.
		Assert.Equal(100f, Object.FindObjectOfType<Properties>().maxhealth);
		Assert.Contains("Wave 1 complete", Run("wait 1.5"));
		int gold = Gold();
		// 1000 plus the event parameter and the resumes so far; the range allows for the frame on
		// which the wave ends.
		Assert.InRange(gold, 1000 + 7, 1000 + 10);
		Run("wait 1.5");
		// Setting Destroy to true also stops the Run loop, so no more gold is added.
		Assert.Equal(gold, Gold());
	}

	[Fact]
	public void TowerButtonsAndUpgradeLimitsChangeOnlyAtDifficultyZero() {
		StartMenu();
		SaveLevel("EnableTowerButton('Multi Tower', false)", "LimitTowerUpgrade('ArrowTower', 3)");
		PlayLevel();
		Run("wait 0.1");
		Assert.False(Shown(Root + "Anchor_Buttons/TowerButtons/1"));
		Transform buttons = GameObject.Find(Root + "Anchor_Buttons/TowerButtons").transform;
		// The buttons after the hidden one close the gap.
		Assert.Equal(new float[] { 0, 100, 100, 200, 300, 400 }, buttons.Cast<Transform>().Select(b => b.localPosition.x));
		// The limit given as 3 is stored as 2.
		Assert.Equal(2, Object.FindObjectOfType<GUILogic>().towerLimits["ArrowTower"]);

		// At difficulty 1 the same script hides no button and sets no limits.
		PlayerProfile.Instance.SelectedDifficulty = 1;
		PlayLevel();
		Run("wait 0.1");
		Assert.True(Shown(Root + "Anchor_Buttons/TowerButtons/1"));
		Assert.Empty(Object.FindObjectOfType<GUILogic>().towerLimits);
	}

	[Fact]
	public void PlayDialogMakesOnePagePerArrayOnOneDialogObject() {
		SaveLevel(
			"object a",
			"object b",
			"a = 'Hello', 'Ann'",
			"b = 'Bye', 'Bo', 1, 'face'",
			"PlayDialog(7)",
			"PlayDialog(a, 7, b)");
		PlayLevel();
		Texture2D face = new Texture2D(2, 2);
		// The texture is registered after the scene loads but before the script runs, so the
		// portrait named face can be found.
		Object.FindObjectOfType<ScriptResources>().textures.Add(new ScriptResources.TextureEntry { name = "face", texture = face });
		Run("wait 0.1");
		DialogScreen[] pages = Object.FindObjectsOfType<DialogScreen>();
		Assert.Equal("Dialog(Clone)", Assert.Single(pages.Select(p => p.gameObject).Distinct()).name);
		Assert.NotNull(Object.FindObjectOfType<DialogEndEvent>());
		// Only the two arrays become pages. A page without seconds lasts 5 and leads to the next
		// page, while the last page ends the dialog and destroys it.
		Assert.Equal(new[] { (1, "Ann", "Hello", 5f, 2, false, null), (2, "Bo", "Bye", 1f, 0, true, face) },
			pages.Select(p => (p.dialogID, p.screen.actorName, p.screen.dialogText, p.navigation.secondsToDisplay, p.navigation.screenToLoadOnNext,
				p.navigation.endDialogAfterThis && p.navigation.destroyAtEnd, p.screen.portrait)));
	}

	[Fact]
	public void ScriptMistakesAreReportedAndTheGameGoesOn() {
		StartMenu();
		SaveLevel();
		PlayLevel();
		ScriptManager scripts = Object.FindObjectOfType<ScriptManager>();
		scripts.AddScript(null, "\\Run GalraTix Script\nSetStartLevelResources(300)\nobject x\ny = 1\nAddLevelResources(1000)");
		scripts.AddScript(null, "\\Run GalraTix Script\nfunction(Run)\n\tAddLevelResources(5)\n\tExplode(1)\n\tAddLevelResources(1000)\nend\nPlayTutorial()");
		string transcript = Run("wait 3");
		Assert.Contains("Error on line 3 Message: Object reference not set to an instance of an object.\nLine data: y = 1", transcript);
		// The unknown function ends the second script's Run after its 5, yet the statement after
		// the function block still starts tutorial 0.
		Assert.Contains("Couldn't find function Explode", transcript);
		Assert.Contains("Tutorial 0", transcript);
		// 305 is the 300 start plus 5, and the wave still completes.
		Assert.Equal(305, Gold());
		Assert.Contains("Wave 1 complete", transcript);
	}
}
