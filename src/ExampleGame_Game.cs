/*
 * Loads the chosen level when the scene wakes and turns the saved editor objects into a playable
 * tower-defence map. The load callback walks every loaded level object once, sorting it by its
 * saved name into grid cells, hidden path waypoints, camera bounds and scripted objects. It then
 * links the waypoints into chains, building one PathManager per start waypoint. Finally it reads
 * the wave metadata into the WaveManager's options. The terrain is tagged and DeferredStart is
 * called whether or not a level was found.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// Handles instantiating and loading the player's grid and settings as well as the chosen level
/// </summary>
public class ExampleGame_Game : MonoBehaviour
{
    public WaypointManager waypointManager;
	public GameObject pathManagerPrefab;
	public WaveManager waveManager;
	public ScriptManager scriptManager;
	public bool debugLoadFromResources;

	private bool m_goBackToEditor;

	[SerializeField]
	private LE_TerrainTextureConfig TERRAIN_TEXTURE_CONFIG;
	[SerializeField]
	private GameObject PLAYER;


	private int m_counter;
	public GridManager gridManager;

	public string levelFileName = string.Empty;
	
	public List<LE_SaveLoad.GameWaveData> wavesMetaData = new List<LE_SaveLoad.GameWaveData>();
	
    void Awake()
    {
		// Outside the editor, levels always load from resources; only in the editor does the debug
		// flag choose.
		ExampleGame_LoadSave.m_loadFromResources = (ExampleGame_LoadSave.m_isInEditor) ? debugLoadFromResources : true;
		
		// The inspector file name is only a fallback; a name already set on the static loader
		// wins.
		if (levelFileName.Length > 0 && ExampleGame_LoadSave.m_fileName.Length == 0)
		{
			ExampleGame_LoadSave.m_fileName = levelFileName;
		}

		if (Camera.main)
		{
			MobileCameraControl mcc = Camera.main.GetComponent<MobileCameraControl>();
			if (mcc)
			{
				// Old bounds are cleared before the loaded CameraBound objects are added again
				// further down.
				mcc.ClearCameraBounds();
			}
		}

		StartCoroutine( ExampleGame_LoadSave.LoadRoutine(
			delegate(byte[][] p_levelData)
			{
				// Slot 0 holds the level data and slot 1 holds the metadata read later for waves.
				if (p_levelData != null && p_levelData.Length > 0 && p_levelData[0] != null)
				{
					LE_SaveLoad.LoadedLevel level = LE_SaveLoad.LoadLevelDataFromByteArray(p_levelData[0], TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURES, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURE_SIZES, TERRAIN_TEXTURE_CONFIG.TERRAIN_TEXTURE_OFFSETS);

					int grids = 0;
					List<WaypointLink> leftovers = new List<WaypointLink>();
					List<WaypointLink> pathStarts = new List<WaypointLink>();
					
					for (int i = 0, iMax = level.LevelObjects.Length; i < iMax; i++)
					{
						LE_Object obj = level.LevelObjects[i];
						// The name is captured before renaming, so every type check below tests
						// the saved name and not ObjName.
						string savedName = obj.gameObject.name;
						if (obj.ObjName.Length > 0)
						{
							obj.gameObject.name = obj.ObjName;
						}
						
						if (savedName.Contains("Grid"))
						{
							// Grid cells are renamed with a running count, for example Grid1 and
							// Grid2, which replaces any ObjName set just above.
							obj.gameObject.transform.parent = gridManager.transform;

							obj.gameObject.transform.position = obj.gameObject.transform.position + new Vector3(0, 0.01f, 0);
                            grids++;
                            obj.gameObject.name = savedName + grids.ToString();
						}


						// CustomData of a path waypoint holds the next waypoint's name; start
						// waypoints begin chains and the rest wait to be linked.
						if (savedName.Contains("Waypoint") && savedName.Contains("Path"))
						{
						    obj.gameObject.GetComponent<Renderer>().enabled = false;
							if (savedName.Contains("Start"))
							{
								pathStarts.Add(new WaypointLink(obj.gameObject, obj.CustomData));
							}
							else
							{
								leftovers.Add(new WaypointLink(obj.gameObject, obj.CustomData));
							}
						}

						if (savedName.Contains("CameraBound"))
						{
						    obj.gameObject.GetComponent<Renderer>().enabled = false;
							if (Camera.main)
							{
								MobileCameraControl mcc = Camera.main.GetComponent<MobileCameraControl>();
								if (mcc)
								{
									mcc.AddCameraBound(obj.gameObject);
								}
							}
						}

						if (savedName.Contains("Element"))
						{
							obj.gameObject.GetComponent<Renderer>().enabled = false;
						}
						
						// Only the colliders are destroyed; the object and its children stay in
						// the scene.
						if (obj.RemoveCollider)
						{
							
							Collider[] cols = obj.GetComponentsInChildren<Collider>();
							foreach (Collider c in cols)
							{
								Destroy(c);
							}
						}
						
						if (this.scriptManager != null)
						{
							if (obj.CustomData.Contains(@"\Run GalraTix Script"))
							{
								this.scriptManager.AddScript(obj.gameObject, obj.CustomData);
							}
						}

						
						// This removes only the LE_Object component; the game object itself stays
						// in the level.
						Destroy(obj);
					}
					
					gridManager.ToggleVisibility(false);

					List<PathManager> pathManagers = new List<PathManager>();


					// create pathmanagers
					for (int p = 0; p < pathStarts.Count; p++)
					{
						WaypointLink link = pathStarts[p];
						GameObject pathManager = Instantiate(pathManagerPrefab);
						pathManager.transform.parent = this.waypointManager.transform;
						PathManager pm = pathManager.GetComponent<PathManager>();
						pathManagers.Add(pm);
						
						List<GameObject> wp = new List<GameObject>();
						WaypointLink nextLink = link;
						// The chain is followed through each waypoint's custom data, which holds
						// the next waypoint's name. It stops at an empty name, at a name
						// GameObject.Find cannot resolve, at an object that is not a non-start
						// waypoint, or at a waypoint the chain already holds.
						while (nextLink != null)
						{
							wp.Add(nextLink.waypoint);
							string next = nextLink.nextWaypointName;
							nextLink = null;
							if (next.Length > 0)
							{
								// Lookup is by name, so it relies on the ObjName renaming done in
								// the first loop.
								GameObject g = GameObject.Find(next);
								if (g)
								{
									foreach (WaypointLink other in leftovers)
									{
										if (other.waypoint == g && !wp.Contains(g))
										{
											nextLink = other;
											break;
										}
									}
								}
							}
						}
						
						// Waypoints are moved under their PathManager in chain order, start first.
						pm.waypoints = new Transform[wp.Count];
						for (int i = 0; i < wp.Count; i++)
						{
							pm.waypoints[i] = wp[i].transform;
							pm.waypoints[i].parent = pm.transform;
						}

						pm.SetToGround();
					}

					// The waves list is a public field, so entries already in it stay and the
					// loaded ones are read into it.
					LE_SaveLoad.LevelMetaData metaData = LE_SaveLoad.LoadLevelMetaFromByteArray(p_levelData[1], false);
					metaData.ReadWavesData(wavesMetaData);

					if (wavesMetaData.Count > 0)
					{
						// number of individual waves
						int waveCount = 0;
						for (int i = 0; i < wavesMetaData.Count; i++)
						{
							if (waveCount < wavesMetaData[i].waveIndex)
							{
                                waveCount = wavesMetaData[i].waveIndex;
							}
						}
						// Wave indices count from zero, so the count is the highest index plus
						// one; indices 0 and 2 give three options, with wave 1 left empty.
						waveCount++;
						
						waveManager.options.Clear();
						for (int i = 0; i < waveCount; i++)
						{
							waveManager.options.Add(new WaveOptions());
						}
						
						List<LE_SaveLoad.GameWaveData> current = new List<LE_SaveLoad.GameWaveData>();
						for (int i = 0; i < waveCount; i++)
						{
							current.Clear();
							foreach (LE_SaveLoad.GameWaveData wave in wavesMetaData)
							{
								if (wave.waveIndex == i)
								{
									current.Add(wave);
								}
							}
							
							// Each option holds parallel lists, so entry j of path, enemyPrefab,
							// HP and the delay lists all describe one spawn group.
							WaveOptions wo = waveManager.options[i];
							
							int elen = current.Count;
							for (int j = 0; j < elen; j++)
							{
								LE_SaveLoad.GameWaveData data = current[j];
								GameObject enemyPrefab = waveManager.GetEnemyPrefabFromName(data.enemyName);
								if (!enemyPrefab)
								{
									Debug.Log("Warning! enemy prefab not found");
									continue;
								}
								string pathStartName = data.pathStartName;
								int pathCount = wo.path.Count;
								foreach (PathManager pm in pathManagers)
								{
									// A wave entry names its path by the name of the path's first
									// waypoint.
									if (pm.waypoints.Length > 0 && pm.waypoints[0].name.CompareTo(pathStartName) == 0)
									{
										wo.path.Add(pm);
										break;
									}
								}
								// An entry whose path is not found is skipped whole too, so the lists stay paired.
								if (wo.path.Count == pathCount)
								{
									continue;
								}
								wo.enemyPrefab.Add(enemyPrefab);
								wo.enemyHP.Add(data.health);
								wo.enemySH.Add(data.shield);
								wo.enemySpeed.Add(data.speed);
								wo.enemyCount.Add(data.count);
								wo.startDelayMin.Add(data.spawnDelayFrom);
								wo.startDelayMax.Add(data.spawnDelayTo);
								wo.delayBetweenMin.Add(data.delayBetweenFrom);
								wo.delayBetweenMax.Add(data.delayBetweenTo);
							}
						}
						
						if (metaData.MetaData.ContainsKey("waveModeMeta"))
						{
							string wm = metaData.MetaData["waveModeMeta"];
							WaveManager.WaveMode mode = WaveManager.WaveMode.normal;
							// Any value other than endless keeps the normal mode.
							if (wm == "endless")
							{
								mode = WaveManager.WaveMode.endless;
							}

							waveManager.waveMode = mode;
						}
						
						if (metaData.MetaData.ContainsKey("waveStartOptionMeta"))
						{
							string wso = metaData.MetaData["waveStartOptionMeta"];
							WaveManager.WaveStartOption startOption = WaveManager.WaveStartOption.waveCleared;
							// Any value other than interval keeps waveCleared.
							if (wso == "interval")
							{
								startOption = WaveManager.WaveStartOption.interval;
							}
							
							waveManager.waveStartOption = startOption;
						}
						
						if (metaData.MetaData.ContainsKey("secBetweenWavesMeta"))
						{
							// Int32.Parse throws if the stored value is not a whole number.
							int secBetweenWaves = Int32.Parse( metaData.MetaData["secBetweenWavesMeta"] );
							waveManager.secBetweenWaves = secBetweenWaves;
						}

					}
					else
					{
						Debug.Log("Warning! No waves");
					}
				}
				else
				{
					Debug.LogError("ExampleGame_Game: No saved level found!");
				}
				
				// This runs even when no level loaded, so the terrain is still tagged and the
				// waves still start.
				GameObject terrain = GameObject.Find("Terrain");
				if (terrain)
				{
					terrain.tag = "Ground";
				}
				waveManager.DeferredStart();
			}));
    }

	void Update()
	{
		
	}
	
	void OnDestroy()
	{
		// Restores normal game speed when this object is destroyed, so a paused or sped-up state
		// does not carry into the next scene.
		Time.timeScale = 1;
	}

	void OnGUI()
	{
	}

	/// <summary>
	/// Pairs a waypoint object with the name of the waypoint that follows it on its path; an empty
	/// name ends the chain.
	/// </summary>
	public class WaypointLink
	{
		public GameObject waypoint;
		public string nextWaypointName;

		public WaypointLink(GameObject _waypoint, string _next)
		{
			this.waypoint = _waypoint;
			this.nextWaypointName = _next;
		}
	}
}
