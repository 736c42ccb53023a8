/*
 * Runs an in-game level editor: Start checks the LE_Config and inspector settings, adds a terrain
 * tool and an object tool as components, builds the right-hand window and an optional left menu
 * window, narrows the camera viewport, and subscribes to two level events. Each Update refreshes
 * the windows, decides from mouse and touch positions whether the GUI has focus, enables only the
 * 3d tool whose mode matches the right window's edit mode when it does not, then runs LE_Input.
 * OnGUI draws the windows and, by edit mode, extra overlays: terrain removal, an object list with
 * a text editor, or a wave table. The wave table's list and settings are written as flat string
 * pairs into the level metadata when a save collects it. Start creates the arrays and windows that
 * Update, OnGUI, the input callbacks and OnDestroy read.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Acts as the sound handler for GUI buttons and as the input handler that Start passes to
/// LE_Input, routing cursor events to the 3d tools and moving or turning the main camera.
/// </summary>
public class LE_GUILevelEditor : MonoBehaviour, GUIMyISoundHandler, LE_IInputHandler
{
	#region Fields
	/// <summary>
	/// The first brush becomes the terrain tool's alpha texture and the whole array goes to the
	/// right window; an empty array only logs an error.
	/// </summary>
	[SerializeField]
	Texture2D[] BRUSHES = new Texture2D[0];
	
	[SerializeField]
	private GUISkin SKIN;
	
	/// <summary>
	/// Start logs an error when this is not set, then reads its texture, size and offset arrays to
	/// build the right window.
	/// </summary>
	[SerializeField]
	private LE_TerrainTextureConfig TERRAIN_TEXTURE_CONFIG;
	
	[SerializeField]
	private bool ALLOW_BASE_TERRAIN_TEX_SELECTION = true;

	[SerializeField]
	private Projector BRUSH_PROJECTOR;
	
	[SerializeField]
	private LE_ObjectMap ROOT_OBJECT_MAP;
	
	[SerializeField]
	private LE_HelpMenu HELP_MENU;
	
	[SerializeField]
	private string[] ADDITIONAL_LEVEL_TAB_BUTTONS = new string[0];

	/// <summary>
	/// When null or empty, no left menu window is created and m_GUIWindows holds only the right
	/// window.
	/// </summary>
	[SerializeField]
	private string[] LEFT_MENU_BUTTONS = new string[0];

	/// <summary>
	/// Passed with LEVEL_ICON_WIDTH and LEVEL_ICON_HEIGHT to the right window unchanged.
	/// </summary>
	[SerializeField]
	private bool IS_WITH_LEVEL_ICON_RENDERING;

	[SerializeField]
	private int LEVEL_ICON_WIDTH = 256;

	[SerializeField]
	private int LEVEL_ICON_HEIGHT = 256;

	/// <summary>
	/// Optional; when null the matching button event plays nothing.
	/// </summary>
	[SerializeField]
	private AudioClip CLICK_SOUND;
	
	[SerializeField]
	private AudioClip OVER_SOUND;

	/// <summary>
	/// Filled in Start with the terrain tool at index 0 and the object tool at index 1; each is
	/// matched to the edit mode through its ActiveEditMode.
	/// </summary>
	LE_GUI3dBase[] m_GUI3d;
	
	/// <summary>
	/// Right window at index 0 and, when a menu exists, the menu window at index 1; they are
	/// updated, drawn and destroyed in this order.
	/// </summary>
	GUIMyWindowBase[] m_GUIWindows;
	LE_GUIWindowRight m_rightWindow;
	LE_GUIWindowMenu m_menuWindow;
	LE_Input m_input;
	
	AudioSource m_audioSource;
	
	/// <summary>
	/// Starts far in the past so the first frames do not count as GUI focus: at frame 0, 0 - (-100)
	/// = 100, which is above 1.
	/// </summary>
	int m_lastGUITouchFrame = -100;
	/// <summary>
	/// Stays -1 until OnChangeLevelData first runs; read through LastChangeFrame.
	/// </summary>
	int m_lastChangeFrame = -1;

	public bool loadFilesFromResources;
	
	/// <summary>
	/// Edited in the wave editor overlay and written into level metadata by
	/// OnCollectMetaDataBeforeSave.
	/// </summary>
	public List<LE_SaveLoad.GameWaveData> wavesMetaData = new List<LE_SaveLoad.GameWaveData>();
	public string waveModeMeta = "normal";
	public string waveStartOptionMeta = "cleared";
	public int secBetweenWavesMeta = 5;
	
	bool showObjectsList = false;
	bool showWaveEditor = false;

	Vector2 scrollPosition = Vector2.zero;
	Vector2 scrollWaveEditorPosition = Vector2.zero;
	/// <summary>
	/// A snapshot that is refreshed only when the Objects button is pressed, so it can hold objects
	/// destroyed since; OnGUI skips those that compare equal to null.
	/// </summary>
	List<LE_Object> m_listedObjects = new List<LE_Object>(); 
	bool showTextEditor = false;
	/// <summary>
	/// The object locked in the right window while the text editor is open.
	/// </summary>
	LE_Object textEditorTargetObj = null;
	#endregion
	
	#region GUIMyISoundHandler implementation

	/// <summary>
	/// Finds or adds an AudioSource on first use, so no source has to exist before a button is
	/// clicked.
	/// </summary>
	void GUIMyISoundHandler.PlayButtonClickSound()
	{
		if(CLICK_SOUND != null)
		{
			InitAudioSource();
			m_audioSource.PlayOneShot(CLICK_SOUND);
		}
	}
	
	void GUIMyISoundHandler.PlayButtonOverSound()
	{
		if(OVER_SOUND != null)
		{
			InitAudioSource();
			m_audioSource.PlayOneShot(OVER_SOUND);
		}
	}
	
	#endregion
	
	#region LE_IInputHandler implementation

	/// <summary>
	/// Only the tool that matches the current edit mode and is marked interactable by Update
	/// receives the position.
	/// </summary>
	void LE_IInputHandler.SetCursorPosition(Vector3 p_cursorScreenCoords)
	{
		for(int i = 0; i < m_GUI3d.Length; i++)
		{
			if(m_GUI3d[i].ActiveEditMode == m_rightWindow.EditMode && m_GUI3d[i].IsInteractable)
			{
				m_GUI3d[i].SetCursorPosition(p_cursorScreenCoords);
			}
		}
	}
	
	/// <summary>
	/// Unlike SetCursorPosition, this does not check IsInteractable, so the matching tool gets the
	/// action state even while the GUI has focus.
	/// </summary>
	void LE_IInputHandler.SetIsCursorAction(bool p_isCursorAction)
	{
		for(int i = 0; i < m_GUI3d.Length; i++)
		{
			if(m_GUI3d[i].ActiveEditMode == m_rightWindow.EditMode)
			{
				m_GUI3d[i].SetIsCursorAction(p_isCursorAction);
			}
		}
	}
	
	/// <summary>
	/// Pans the camera by the screen drag, scaled by the distance to what lies in view, so a drag
	/// covers more ground when the camera is far away.
	/// </summary>
	void LE_IInputHandler.MoveCamera(Vector3 p_fromScreenCoords, Vector3 p_toScreenCoords)
	{
		//Try to find a rough approximation of an average distance to the terrain in the screen rectangle:
		float hitCount = 0;
		Vector3 terrainPoints = Vector3.zero;
		// Casts four rays through the quarter points of the camera viewport (x and y at 0.25 and
		// 0.75 of its pixel size) and averages the hit points; any collider counts as a hit.
		for(float x = 0; x < 2; x++)
		{
			for(float y = 0; y < 2; y++)
			{
				Ray testRay = Camera.main.ScreenPointToRay(new Vector3(Camera.main.rect.width * Screen.width * (0.25f + 0.5f * x), Camera.main.rect.height * Screen.height * (0.25f + 0.5f * y), 0));
				RaycastHit rHit;
				if (Physics.Raycast(testRay, out rHit))
				{
					hitCount++;
					terrainPoints += rHit.point;
				}
				
			}
		}
		// Used when none of the four rays hits anything.
		float distToTerrain = 300;
		if(hitCount > 0)
		{
			terrainPoints /= hitCount;
			distToTerrain = (terrainPoints - Camera.main.transform.position).magnitude;
		}
		
		//Logic to move the camera:
		Vector3 moveVec = p_toScreenCoords - p_fromScreenCoords;
		moveVec = Camera.main.transform.TransformDirection(moveVec);
		// Example: with distToTerrain 300 and a screen 1500 pixels wide, each pixel moves 0.2
		// units, so a 100 pixel drag moves the camera 20 units along its own right and up axes.
		Camera.main.transform.position += moveVec * (distToTerrain / Screen.width);
	}
	
	/// <summary>
	/// Turns the camera by the angle between the view rays through both screen points, about the
	/// axis perpendicular to both; when the points match the angle is 0.
	/// </summary>
	void LE_IInputHandler.RotateCamera(Vector3 p_fromScreenCoords, Vector3 p_toScreenCoords)
	{
		Ray mouseStartRay = Camera.main.ScreenPointToRay(p_fromScreenCoords);
		Ray mouseEndRay = Camera.main.ScreenPointToRay(p_toScreenCoords);
		
		float angle = Vector3.Angle(mouseStartRay.direction, mouseEndRay.direction);
        Vector3 cross = Vector3.Cross(mouseStartRay.direction, mouseEndRay.direction);
        cross.Normalize();
		Camera.main.transform.Rotate(cross, -angle, Space.World);
        // Re-aims along the new forward with world up, which removes any roll the axis rotation
        // added.
        Camera.main.transform.LookAt(Camera.main.transform.position + Camera.main.transform.forward, Vector3.up);
	}
	
	#endregion

	#region Properties
	
	public LE_GUIWindowRight RightWindow
	{
		get { return m_rightWindow; }
	}

	public LE_GUIWindowMenu MenuWindow
	{
		get { return m_menuWindow; }
	}
	
	/// <summary>
	/// Compared with Time.frameCount by callers to tell whether the level changed recently.
	/// </summary>
	public int LastChangeFrame
	{
		get { return m_lastChangeFrame; }
	}
	
	public GUISkin Skin
	{
		get { return SKIN; }
	}
	#endregion

	#region MonoBehaviour functions

    // Use this for initialization
    void Start()
    {
		// Copied into the static flag before anything else in Start runs.
		ExampleGame_LoadSave.m_loadFromResources = loadFilesFromResources;
		
		// Searched on this object and its children; when missing, the error is logged and a
		// default LE_Config is added so the rest of Start can still run.
		LE_Config config = GetComponentInChildren<LE_Config>();
		if(config == null)
		{
			Debug.LogError("LE_GUILevelEditor: a LE_Config component must be added to the game object with the LE_GUILevelEditor script!");
			config = gameObject.AddComponent<LE_Config>();
		}
		
		if(TERRAIN_TEXTURE_CONFIG == null)
			Debug.LogError("LE_GUILevelEditor: TERRAIN_TEXTURE_CONFIG was not initialized! You need to set it in the inspector.");
		
		//Verify terrain configuration:
		if(config.TerrainHeightmapResolutions == null || config.TerrainHeightmapResolutions.Length == 0)
		{
			// These checks only log errors; Start goes on with whatever the config holds.
			Debug.LogError("LE_GUILevelEditor: LE_Config: TerrainHeightmapResolutions is null or empty! Add supported heightmap resolutions e.g. {65, 129, 257, 513} etc.");
		}
		else if(config.TerrainHeightmapResolutionSizes == null || config.TerrainHeightmapResolutionSizes.Length == 0)
		{
			Debug.LogError("LE_GUILevelEditor: LE_Config: TerrainHeightmapResolutionSizes is null or empty! Add the terrain size thresholds that define which of the supported heightmap resolutions is used e.g. TerrainHeightmapResolutions = {65, 129, 257, 513} and TerrainHeightmapResolutionSizes = {125, 250, 500, 9999} etc.");
		}
		else if(config.TerrainHeightmapResolutions.Length != config.TerrainHeightmapResolutionSizes.Length)
		{
			Debug.LogError("LE_GUILevelEditor: LE_Config: TerrainHeightmapResolutions and TerrainHeightmapResolutionSizes must have the same length!");
		}
		
		// Same rule as for heightmaps: a non-empty resolution array and a thresholds array of the
		// same length.
		if(config.TerrainAlphamapResolutions == null || config.TerrainAlphamapResolutions.Length == 0)
		{
			Debug.LogError("LE_GUILevelEditor: LE_Config: TerrainAlphamapResolutions is null or empty! Add supported alphamap resolutions e.g. {64, 128, 256, 512} etc.");
		}
		else if(config.TerrainAlphamapResolutionSizes == null || config.TerrainAlphamapResolutionSizes.Length == 0)
		{
			Debug.LogError("LE_GUILevelEditor: LE_Config: TerrainAlphamapResolutionSizes is null or empty! Add the terrain size thresholds that define which of the supported alphamap resolutions is used e.g. TerrainAlphamapResolutions = {64, 128, 256, 512} and TerrainAlphamapResolutionSizes = {125, 250, 500, 9999} etc.");
		}
		else if(config.TerrainAlphamapResolutions.Length != config.TerrainAlphamapResolutionSizes.Length)
		{
			Debug.LogError("LE_GUILevelEditor: LE_Config: TerrainAlphamapResolutions and TerrainAlphamapResolutionSizes must have the same length!");
		}
		
		m_GUI3d = new LE_GUI3dBase[2];
		
		// Both tools are added to this game object at runtime rather than set in the inspector.
		LE_GUI3dTerrain gui3dTerrain = gameObject.AddComponent<LE_GUI3dTerrain>();
		gui3dTerrain.BrushProjector = BRUSH_PROJECTOR;
		if(BRUSHES.Length > 0)
			gui3dTerrain.BrushAlphaTexture = BRUSHES[0];
		else
			Debug.LogError("LE_GUILevelEditor: BRUSHES was not initialized! You need to set it in the inspector.");
			
		if(BRUSH_PROJECTOR == null)
			Debug.LogError("LE_GUILevelEditor: BRUSH_PROJECTOR was not initialized! You need to set it in the inspector.");
			
		m_GUI3d[0] = gui3dTerrain;
		
		LE_GUI3dObject gui3dObject = gameObject.AddComponent<LE_GUI3dObject>();
		m_GUI3d[1] = gui3dObject;
		
		if(ROOT_OBJECT_MAP == null)
			Debug.LogError("LE_GUILevelEditor: ROOT_OBJECT_MAP was not initialized! You need to set it in the inspector.");
			
		if(HELP_MENU == null)
			Debug.LogError("LE_GUILevelEditor: HELP_MENU was not initialized! You need to set it in the inspector.");
		
		m_input = new LE_Input(this);

		bool hasMenu = LEFT_MENU_BUTTONS != null && LEFT_MENU_BUTTONS.Length > 0;

		m_GUIWindows = new GUIMyWindowBase[hasMenu ? 2 : 1];
		// Receives the config, both tools, the brushes, terrain texture data and all remaining
		// inspector settings.
		m_rightWindow = new LE_GUIWindowRight(SKIN, config, this, gui3dTerrain, gui3dObject, BRUSHES, 
			TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURES, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURE_SIZES, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURE_OFFSETS, 
			ALLOW_BASE_TERRAIN_TEX_SELECTION, ROOT_OBJECT_MAP, HELP_MENU, ADDITIONAL_LEVEL_TAB_BUTTONS, 
			IS_WITH_LEVEL_ICON_RENDERING, LEVEL_ICON_WIDTH, LEVEL_ICON_HEIGHT);
		m_GUIWindows[0] = m_rightWindow;

		if(hasMenu)
		{
			m_menuWindow = new LE_GUIWindowMenu(config, LEFT_MENU_BUTTONS, this);
			m_GUIWindows[1] = m_menuWindow;
		}

		//"Cut off" the screen borders where the GUI is drawn on top of the 3d world to avoid that the user clicks on the GUI and changes the terrain etc. in the background:
		Rect cropRect = new Rect(Camera.main.pixelRect);
		// Example: a 1920 pixel wide viewport with RightMenuWidth 300 ends at 1620, so clicks over
		// the right menu fall outside the rendered 3d view.
		cropRect.xMax -= config.RightMenuWidth;
		Camera.main.pixelRect = cropRect;
		
		// These static events are unsubscribed in OnDestroy, so they do not keep calling this
		// component after it is gone.
		LE_EventInterface.OnChangeLevelData += OnChangeLevelData;
		LE_EventInterface.OnCollectMetaDataBeforeSave += OnCollectMetaDataBeforeSave;
    }
	
	// Update is called once per frame
	void Update()
	{
		// Delete removes the selection only in object mode.
		if(m_rightWindow.EditMode == LE_EEditMode.OBJECT)
		{
			//Delete selected object (if any) if the delete key was hit:
			if(Input.GetKeyDown(KeyCode.Delete))
			{
				m_rightWindow.DeleteSelection();
			}
		}

		// Counts as focus when the GUI was touched this frame or the previous one: touched at
		// frame 50, frame 51 gives 1 and keeps focus, frame 52 gives 2 and does not.
		bool isGUIFocus = Time.frameCount - m_lastGUITouchFrame <= 1;
		for(int i = 0; i < m_GUIWindows.Length; i++)
		{
			m_GUIWindows[i].Update();

			//Determine whether focus is on GUI:
			Vector3 mousePos = Input.mousePosition;
			// IsOverGUI expects y counted from the top, so the mouse y is flipped and both axes
			// are clamped to the screen.
			mousePos.y = Mathf.Clamp(Screen.height - mousePos.y, 0, Screen.height);
			mousePos.x = Mathf.Clamp(mousePos.x, 0, Screen.width);
			bool isMouseOnGUI = m_GUIWindows[i].IsOverGUI(mousePos);
			bool isTouchOnGUI = false;
			if(!isMouseOnGUI)
			{
				for(int j = 0; j < Input.touchCount; j++)
				{
					Vector2 touchPos = Input.touches[j].position;
					// Touch positions count y from the bottom too, so y is flipped as for the mouse.
					Vector3 screenpos = new Vector3(touchPos.x, Screen.height - touchPos.y, 0);
					// The loop ends at the first touch found over this window.
					isTouchOnGUI = isTouchOnGUI || m_GUIWindows[i].IsOverGUI(screenpos);
					if(isTouchOnGUI)
						break;
				}
			}

			if(isMouseOnGUI || isTouchOnGUI)
			{
				isGUIFocus = true;
				m_lastGUITouchFrame = Time.frameCount;
			}
		}

		for(int i = 0; i < m_GUI3d.Length; i++)
		{
			// A tool accepts world input only when the GUI lacks focus and its mode is the current
			// edit mode; all others are turned off each frame.
			m_GUI3d[i].IsInteractable = !isGUIFocus && m_GUI3d[i].ActiveEditMode == m_rightWindow.EditMode;
		}

		//Disable left menu while a popup is drawn to avoid odd behaviour:
		if(m_menuWindow != null)
		{
			m_menuWindow.IsEnabled = !m_rightWindow.IsPopupDrawn;
		}
		
		// Runs after the interactable flags are set, so input handled now sees this frame's focus
		// state.
		m_input.Update();
	}
	
	/// <summary>
	/// Stores the waves as flat string pairs: "wavesDataCount" holds the count, then each wave i
	/// adds eleven keys such as "WaveData0:health" or "WaveData1:delayBetweenTo".
	/// </summary>
	private void OnCollectMetaDataBeforeSave(object p_sender, LE_CollectMetaDataEvent p_args)
	{
		int wavesCount = wavesMetaData.Count;
		p_args.LevelMetaData.Add("wavesDataCount", wavesCount.ToString());
		for(int i = 0; i < wavesCount; i++)
		{
			LE_SaveLoad.GameWaveData waveData = wavesMetaData[i];
			
			string keyPrefix = "WaveData" + i + ":";
			
			p_args.LevelMetaData.Add(keyPrefix+"waveIndex", waveData.waveIndex.ToString());
			p_args.LevelMetaData.Add(keyPrefix+"enemyName", waveData.enemyName);
			p_args.LevelMetaData.Add(keyPrefix+"pathStartName", waveData.pathStartName);
			p_args.LevelMetaData.Add(keyPrefix+"health", waveData.health.ToString());
			p_args.LevelMetaData.Add(keyPrefix+"shield", waveData.shield.ToString());
			p_args.LevelMetaData.Add(keyPrefix+"speed", waveData.speed.ToString());
			p_args.LevelMetaData.Add(keyPrefix+"count", waveData.count.ToString());
			p_args.LevelMetaData.Add(keyPrefix+"spawnDelayFrom", waveData.spawnDelayFrom.ToString());
			p_args.LevelMetaData.Add(keyPrefix+"spawnDelayTo", waveData.spawnDelayTo.ToString());
			p_args.LevelMetaData.Add(keyPrefix+"delayBetweenFrom", waveData.delayBetweenFrom.ToString());
			p_args.LevelMetaData.Add(keyPrefix+"delayBetweenTo", waveData.delayBetweenTo.ToString());
		}
		// The three wave settings are added after the per-wave keys, once per save.
		p_args.LevelMetaData.Add("waveModeMeta", waveModeMeta);
		p_args.LevelMetaData.Add("waveStartOptionMeta", waveStartOptionMeta);
		p_args.LevelMetaData.Add("secBetweenWavesMeta", secBetweenWavesMeta.ToString());
	}
	
	/// <summary>
	/// Draws the windows first, then one overlay chosen by the current edit mode in the screen's
	/// top-left corner.
	/// </summary>
	void OnGUI()
	{
		// When SKIN is null, the current GUI skin is kept.
		if(SKIN != null)
		{
			GUI.skin = SKIN;
		}

		for(int i = 0; i < m_GUIWindows.Length; i++)
		{
			m_GUIWindows[i].Draw();
		}
		
		if(m_rightWindow.EditMode == LE_EEditMode.TERRAIN)
		{
			// Sizes and positions are fractions of the screen, so the button scales with
			// resolution.
			if(GUI.Button(new Rect(Screen.width*0.06f, 0, Screen.width * 0.1f, Screen.height*0.05f), "Remove Terrain"))
			{
				// Destroys every active Terrain found in the scene; Unity removes them at the end
				// of the frame.
				Terrain[] terrain = GameObject.FindObjectsOfType(typeof(Terrain)) as Terrain[];
				foreach (Terrain ter in terrain)
				{
					Destroy(ter.gameObject);
				}
				
				//Additionally, remove the terrain manager:
				m_rightWindow.RemoveTerrainManager();
				//And rebuild the right window:
				m_rightWindow.Rebuild();
			}
		}
		else if (m_rightWindow.EditMode == LE_EEditMode.OBJECT)
		{
			if (GUI.Button(new Rect(Screen.width * 0.06f, 0, Screen.width * 0.1f, Screen.height * 0.05f), "Objects"))
			{
				// The snapshot is refreshed on every press, whether the list opens or closes.
				showObjectsList = !showObjectsList;
				UpdateObjectsList();
			}

			if (showObjectsList && m_listedObjects.Count > 0)
			{
				GUI.Box(new Rect(0, Screen.height * 0.1f, Screen.width * 0.62f, Screen.height * 0.7f), string.Empty);
				int objectCount = m_listedObjects.Count;
				// Each row is a tenth of the screen height: ten objects make content as tall as
				// the screen inside a view 0.7 of its height, so the list scrolls.
				scrollPosition = GUI.BeginScrollView(new Rect(0, Screen.height * 0.1f, Screen.width * 0.62f, Screen.height * 0.7f), scrollPosition,
					new Rect(0, 0, Screen.width * 0.6f, Screen.height * 0.1f * objectCount));
				for (int i = 0; i < objectCount; i++)
				{
					LE_Object obj = m_listedObjects[i];
					if (obj != null)
					{
						// Shows the part after the last '/' of the game object name; a name
						// without '/' is shown whole.
						string[] nameParts = obj.name.Split('/');
						GUI.Label(new Rect(Screen.width * 0.02f, Screen.height * 0.1f * i, Screen.width * 0.16f, Screen.height * 0.10f), nameParts[nameParts.Length - 1]);
						GUI.Label(new Rect(Screen.width * 0.2f, Screen.height * 0.1f * i, Screen.width * 0.18f, Screen.height * 0.10f), obj.ObjName);
						if (GUI.Button(new Rect(Screen.width * 0.4f, Screen.height * 0.1f * i + Screen.height * 0.01f, Screen.width * 0.18f, Screen.height * 0.08f), "Select"))
						{
							m_rightWindow.SelectObject(obj);
							showObjectsList = false;
						}
					}
				}
				GUI.EndScrollView();
			}

			// The text editor locks the selected object while open and edits its CustomData.
			var selObj = m_rightWindow.GetSelectedObj();

			if (selObj != null)
			{
				if (showTextEditor == true)
				{
					// When the selection is no longer the locked target, the editor state is
					// cleared.
					if (selObj == null || textEditorTargetObj != selObj)
					{
						showTextEditor = false;
						textEditorTargetObj = null;
					}
					else
					{
						GUI.Box(new Rect(0, Screen.height * 0.1f, Screen.width * 0.62f, Screen.height * 0.7f), string.Empty);
						// The text area's result is written back on every GUI pass, so edits apply
						// as they are typed.
						textEditorTargetObj.CustomData = GUI.TextArea(new Rect(25, Screen.height * 0.1f + 25, Screen.width * 0.62f - 50, Screen.height * 0.7f - 50), textEditorTargetObj.CustomData);
					}
					
					// Pressing again closes the editor, unlocks, and selects the former target
					// again before forgetting it.
					if (GUI.Button(new Rect(Screen.width * 0.165f, 0, Screen.width * 0.1f, Screen.height * 0.05f), "TextEditor"))
					{
						showTextEditor = !showTextEditor;
						m_rightWindow.UnlockObject();
						m_rightWindow.SelectObject(textEditorTargetObj);
						textEditorTargetObj = null;
					}
				}
				else
				{
					// Opening remembers the selection and locks it in the right window.
					if (GUI.Button(new Rect(Screen.width * 0.165f, 0, Screen.width * 0.1f, Screen.height * 0.05f), "TextEditor"))
					{
						showTextEditor = !showTextEditor;
						textEditorTargetObj = selObj;
						m_rightWindow.LockObject(selObj);
					}
				}
			}
			else if (showTextEditor == true)
			{
                // With no selection while the editor is open, the lock is released and the editor
                // closes.
                m_rightWindow.UnlockObject();
				showTextEditor = false;
				textEditorTargetObj = null;
			}
		}
		else if(m_rightWindow.EditMode == LE_EEditMode.NONE)
		{
			if (GUI.Button(new Rect(Screen.width * 0.06f, 0, Screen.width * 0.1f, Screen.height * 0.05f), "Waves Editor"))
			{
				showWaveEditor = !showWaveEditor;
			}
			
			if (showWaveEditor == true)
			{
				GUI.Box(new Rect(0, Screen.height * 0.1f, Screen.width * 0.77f, Screen.height * 0.71f), string.Empty);
				
				GUI.Label(new Rect(Screen.width * 0.02f, Screen.height * 0.11f, Screen.width * 0.09f, Screen.height * 0.04f), "Entries: " + wavesMetaData.Count.ToString());
				if (GUI.Button(new Rect(Screen.width * 0.12f, Screen.height * 0.11f, Screen.width * 0.04f, Screen.height * 0.04f), "+"))
				{
					// New entries start with the default GameWaveData values; "-" removes only the
					// last entry.
					wavesMetaData.Add(new LE_SaveLoad.GameWaveData());
				}
				if (wavesMetaData.Count > 0)
				{
					if (GUI.Button(new Rect(Screen.width * 0.17f, Screen.height * 0.11f, Screen.width * 0.04f, Screen.height * 0.04f), "-"))
					{
						wavesMetaData.RemoveAt(wavesMetaData.Count-1);
					}
				}
				
				GUI.Label(new Rect(Screen.width * 0.25f, Screen.height * 0.11f, Screen.width * 0.04f, Screen.height * 0.04f), "Mode");
				waveModeMeta = GUI.TextField(new Rect(Screen.width * 0.29f, Screen.height * 0.11f, Screen.width * 0.08f, Screen.height * 0.04f), waveModeMeta);
				GUI.Label(new Rect(Screen.width * 0.4f, Screen.height * 0.11f, Screen.width * 0.06f, Screen.height * 0.04f), "WaveStart");
				waveStartOptionMeta = GUI.TextField(new Rect(Screen.width * 0.46f, Screen.height * 0.11f, Screen.width * 0.08f, Screen.height * 0.04f), waveStartOptionMeta);
				GUI.Label(new Rect(Screen.width * 0.57f, Screen.height * 0.11f, Screen.width * 0.12f, Screen.height * 0.04f), "SecBetweenWaves");
				// The text field is parsed on every GUI pass; text that is not a valid integer,
				// such as an empty field, reads as 0, so the field can be cleared and typed again.
				int.TryParse(GUI.TextField(new Rect(Screen.width * 0.68f, Screen.height * 0.11f, Screen.width * 0.03f, Screen.height * 0.04f), secBetweenWavesMeta.ToString()), out secBetweenWavesMeta);
				
				GUI.Label(new Rect(Screen.width * 0.02f, Screen.height * 0.15f, Screen.width * 0.04f, Screen.height * 0.04f), "Idx");
				GUI.Label(new Rect(Screen.width * 0.06f, Screen.height * 0.15f, Screen.width * 0.09f, Screen.height * 0.04f), "Enemy");
				GUI.Label(new Rect(Screen.width * 0.15f, Screen.height * 0.15f, Screen.width * 0.08f, Screen.height * 0.04f), "Path");
				GUI.Label(new Rect(Screen.width * 0.23f, Screen.height * 0.15f, Screen.width * 0.05f, Screen.height * 0.04f), "Health");
				GUI.Label(new Rect(Screen.width * 0.28f, Screen.height * 0.15f, Screen.width * 0.05f, Screen.height * 0.04f), "Shield");
				GUI.Label(new Rect(Screen.width * 0.33f, Screen.height * 0.15f, Screen.width * 0.05f, Screen.height * 0.04f), "Speed");
				GUI.Label(new Rect(Screen.width * 0.38f, Screen.height * 0.15f, Screen.width * 0.05f, Screen.height * 0.04f), "Count");
				GUI.Label(new Rect(Screen.width * 0.42f, Screen.height * 0.15f, Screen.width * 0.09f, Screen.height * 0.04f), "SpawnDyFrom");
				GUI.Label(new Rect(Screen.width * 0.50f, Screen.height * 0.15f, Screen.width * 0.09f, Screen.height * 0.04f), "SpawnDyTo");
				GUI.Label(new Rect(Screen.width * 0.58f, Screen.height * 0.15f, Screen.width * 0.10f, Screen.height * 0.04f), "DyBetweenFrom");
				GUI.Label(new Rect(Screen.width * 0.67f, Screen.height * 0.15f, Screen.width * 0.09f, Screen.height * 0.04f), "DyBetweenTo");
				
				int count = wavesMetaData.Count;
				// Each wave row is five hundredths of the screen height tall.
				scrollWaveEditorPosition = GUI.BeginScrollView(new Rect(0, Screen.height * 0.2f, Screen.width * 0.72f, Screen.height * 0.6f), scrollWaveEditorPosition,
					new Rect(0, 0, Screen.width * 0.7f, Screen.height * 0.05f * count));
				for (int i = 0; i < count; i++)
				{
					LE_SaveLoad.GameWaveData waveData = wavesMetaData[i];
					// Each numeric field is parsed on every GUI pass; text that is not a valid
					// number reads as 0.
					int.TryParse(GUI.TextField(new Rect(Screen.width * 0.02f, Screen.height * 0.05f * i, Screen.width * 0.04f, Screen.height * 0.04f), waveData.waveIndex.ToString()), out waveData.waveIndex);
					waveData.enemyName = GUI.TextField(new Rect(Screen.width * 0.06f, Screen.height * 0.05f * i, Screen.width * 0.09f, Screen.height * 0.04f), waveData.enemyName);
					waveData.pathStartName = GUI.TextField(new Rect(Screen.width * 0.15f, Screen.height * 0.05f * i, Screen.width * 0.08f, Screen.height * 0.04f), waveData.pathStartName);
					int.TryParse(GUI.TextField(new Rect(Screen.width * 0.23f, Screen.height * 0.05f * i, Screen.width * 0.05f, Screen.height * 0.04f), waveData.health.ToString()), out waveData.health);
					int.TryParse(GUI.TextField(new Rect(Screen.width * 0.28f, Screen.height * 0.05f * i, Screen.width * 0.05f, Screen.height * 0.04f), waveData.shield.ToString()), out waveData.shield);
					int.TryParse(GUI.TextField(new Rect(Screen.width * 0.33f, Screen.height * 0.05f * i, Screen.width * 0.05f, Screen.height * 0.04f), waveData.speed.ToString()), out waveData.speed);
					int.TryParse(GUI.TextField(new Rect(Screen.width * 0.38f, Screen.height * 0.05f * i, Screen.width * 0.04f, Screen.height * 0.04f), waveData.count.ToString()), out waveData.count);
					// float.TryParse and ToString use the current culture, so the decimal separator
					// follows the system locale.
					float.TryParse(GUI.TextField(new Rect(Screen.width * 0.42f, Screen.height * 0.05f * i, Screen.width * 0.08f, Screen.height * 0.04f), waveData.spawnDelayFrom.ToString()), out waveData.spawnDelayFrom);
					float.TryParse(GUI.TextField(new Rect(Screen.width * 0.50f, Screen.height * 0.05f * i, Screen.width * 0.08f, Screen.height * 0.04f), waveData.spawnDelayTo.ToString()), out waveData.spawnDelayTo);
					float.TryParse(GUI.TextField(new Rect(Screen.width * 0.58f, Screen.height * 0.05f * i, Screen.width * 0.09f, Screen.height * 0.04f), waveData.delayBetweenFrom.ToString()), out waveData.delayBetweenFrom);
					float.TryParse(GUI.TextField(new Rect(Screen.width * 0.67f, Screen.height * 0.05f * i, Screen.width * 0.08f, Screen.height * 0.04f), waveData.delayBetweenTo.ToString()), out waveData.delayBetweenTo);
				}
				GUI.EndScrollView();
			}
		}
	}
	
	/// <summary>
	/// Replaces the list with the LE_Object instances FindObjectsOfType returns, which are active
	/// ones only.
	/// </summary>
	private void UpdateObjectsList()
	{
		LE_Object[] foundObjects = GameObject.FindObjectsOfType(typeof(LE_Object)) as LE_Object[];
		m_listedObjects.Clear();
		foreach (var obj in foundObjects)
			m_listedObjects.Add(obj);
	}
	
	/// <summary>
	/// Forwards the scene load to GUIMySound.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		GUIMySound.GUISoundButtonOnLevelWasLoaded();
	}

	/// <summary>
	/// Unsubscribes from both events, then destroys the input object and each window.
	/// </summary>
	void OnDestroy()
	{
		LE_EventInterface.OnChangeLevelData -= OnChangeLevelData;
		LE_EventInterface.OnCollectMetaDataBeforeSave -= OnCollectMetaDataBeforeSave;

		if(m_input != null)
			m_input.Destroy();

		for(int i = 0; i < m_GUIWindows.Length; i++)
		{
			m_GUIWindows[i].Destroy();
		}
	}
	
	/// <summary>
	/// Reuses an AudioSource on this object or a child and adds one only when none exists; the
	/// result is cached for later sounds.
	/// </summary>
	private void InitAudioSource()
	{
		if(m_audioSource == null)
		{
			m_audioSource = GetComponentInChildren<AudioSource>();
		}
		
		if(m_audioSource == null)
		{
			m_audioSource = gameObject.AddComponent<AudioSource>();
		}
	}
	
	#endregion
	
	/// <summary>
	/// Records the frame of the latest level change for LastChangeFrame.
	/// </summary>
	private void OnChangeLevelData(object p_sender, System.EventArgs p_args)
	{
		m_lastChangeFrame = Time.frameCount;
	}
}
