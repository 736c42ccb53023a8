// The level editor scene LE_TDEditor: the editor with its config, object map, help and brushes, the way Unity's editor would have saved them.
using System.Reflection;
using UnityEngine;

public static partial class Scenes {
	// The level objects that the game understands, by the resource paths of their prefabs (GameScene.cs).
	public const string ScriptElementPath = "LevelObjects/ScriptElement";
	static readonly string[] EditorObjectPaths = { GridPath, PathStartPath, WaypointPath, CameraBoundPath, ElementPath, ScriptElementPath };

	static void RegisterEditor() {
		Engine.RegisterScene("LE_TDEditor", Editor);
		using (Engine.Assets()) {
			// A level object that carries a level script in its custom data; the game hides it as an Element. A level holds one at most.
			LevelObject(ScriptElementPath, Vector3.one, true, collider: true).MaxInstancesInLevel = 1;
			// The object browser's icons, one per level object.
			foreach (string path in EditorObjectPaths) {
				string name = path.Substring(path.LastIndexOf('/') + 1);
				((GameObject)Resources.Load(path)).GetComponent<LE_Object>().IconPath = "LevelObjects/Icons/" + name;
				Engine.RegisterPrefab("LevelObjects/Icons/" + name, EditorIcon(name));
			}
		}
	}

	static void Editor() {
		MainCamera(new Vector3(0, 40, -30), new Vector3(50, 0, 0));

		GameObject brush = new GameObject("Brush Projector");
		brush.transform.rotation = Quaternion.Euler(90, 0, 0);
		Projector projector = brush.AddComponent<Projector>();

		GameObject go = new GameObject("Level Editor");
		LE_Config config = go.AddComponent<LE_Config>();
		config.FocusButtonIcon = EditorIcon("Focus");
		config.DuplicateButtonIcon = EditorIcon("Clone");
		config.DeleteButtonIcon = EditorIcon("Delete");
		config.AddNewIcon = EditorIcon("AddTexture");
		config.SettingsIcon = EditorIcon("Menu");
		config.TerrainEditTabButtonIcons = new[] { EditorIcon("RaiseLower"), EditorIcon("PaintHeight"), EditorIcon("Smooth"), EditorIcon("PaintTexture") };
		config.ObjectEditTabButtonIcons = new[] { EditorIcon("NoEdit"), EditorIcon("Move"), EditorIcon("Rotate"), EditorIcon("Scale") };

		LE_ObjectMap objectMap = new LE_ObjectMap { name = "TD_Objects" };
		LE_Object[] prefabs = new LE_Object[EditorObjectPaths.Length];
		for (int i = 0; i < prefabs.Length; i++) prefabs[i] = ((GameObject)Resources.Load(EditorObjectPaths[i])).GetComponent<LE_Object>();
		Set(objectMap, "m_objectPrefabs", prefabs);
		// What the Unity editor fills in when the map is saved: the prefabs' resource paths.
		objectMap.ObjectPrefabResourcePaths = (string[])EditorObjectPaths.Clone();

		LE_HelpMenu help = new LE_HelpMenu { name = "HelpMenu" };
		Set(help, "m_topics", new[] {
			HelpTopic("Editor",
				HelpPage("Placing Objects",
					"Objects tab: pick an object and drag its big icon into the level. Click an object to select it, drag it to move, rotate or scale it.\n" +
					"Paths: give each waypoint a name, and write the name of the next waypoint into the custom data of the one before it, starting at the path start."),
				HelpPage("Waves and Saving", "Level tab: the Waves Editor sets the waves. Enter a file name, then Save or Load. The menu's Play Level plays the saved level.")),
			HelpTopic("Terrain Tools",
				HelpPage("Brushes", "Terrain tab: create a terrain, then raise, lower, smooth or paint it with the brush under the cursor. Choose the brush, its size and amount.")) });

		LE_GUILevelEditor editor = go.AddComponent<LE_GUILevelEditor>();
		Set(editor, "BRUSHES", new[] { RoundBrush(), SquareBrush() });
		Set(editor, "SKIN", new GUISkin { name = "EditorSkin" });
		Set(editor, "TERRAIN_TEXTURE_CONFIG", TerrainTextureConfig());
		Set(editor, "BRUSH_PROJECTOR", projector);
		Set(editor, "ROOT_OBJECT_MAP", objectMap);
		Set(editor, "HELP_MENU", help);
		Set(editor, "LEFT_MENU_BUTTONS", new[] { "Play Level", "Main Menu" });
		Set(editor, "IS_WITH_LEVEL_ICON_RENDERING", true);
		go.AddComponent<ExampleGame_LoadSave>();
	}

	static Texture2D EditorIcon(string name) { return new Texture2D(2, 2) { name = name }; }

	static LE_HelpTopic HelpTopic(string title, params LE_GUIHelpPageBase[] pages) {
		LE_HelpTopic topic = new LE_HelpTopic { name = "Help_" + title };
		Set(topic, "m_title", title);
		Set(topic, "m_pages", pages);
		return topic;
	}

	static LE_GUIHelpPageBase HelpPage(string title, string text) {
		LE_GUIHelpPageText page = new LE_GUIHelpPageText { name = "Help_" + title };
		// The title is a private field of the base class, which GetField on the page's own type does not see.
		typeof(LE_GUIHelpPageBase).GetField("m_pageTitle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, title);
		Set(page, "m_text", text);
		return page;
	}

	// The terrain brush: its alpha is the edit's strength, full in the middle and falling off to nothing at the rim.
	static Texture2D RoundBrush() {
		const int size = 32;
		Texture2D brush = new Texture2D(size, size) { name = "Brush" };
		for (int y = 0; y < size; y++)
			for (int x = 0; x < size; x++) {
				float r = new Vector2(x - (size - 1) * 0.5f, y - (size - 1) * 0.5f).magnitude / (size * 0.5f);
				brush.SetPixel(x, y, new Color(1, 1, 1, Mathf.Clamp01(1 - r)));
			}
		return brush;
	}

	// The square brush: full strength over its whole footprint.
	static Texture2D SquareBrush() {
		const int size = 32;
		Texture2D brush = new Texture2D(size, size) { name = "SquareBrush" };
		for (int y = 0; y < size; y++)
			for (int x = 0; x < size; x++) brush.SetPixel(x, y, Color.white);
		return brush;
	}
}
