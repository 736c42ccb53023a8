using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Which level the game scene plays: the menu sets the file name and where it is read from, and
/// the editor marks that it started the game.
/// </summary>
public class ExampleGame_LoadSave : MonoBehaviour
{
	public static bool m_isInEditor = false;
	public static bool m_loadFromResources = false;
	public static string m_fileName = string.Empty;

	/// <summary>
	/// A level is two files: "NAME" holds the level data and "NAME_meta" the meta data, under
	/// Assets/Resources as .bytes when shipped, or as NAME.bytes and NAME_meta.bytes under
	/// persistentDataPath when saved locally.
	/// </summary>
	private const string META_SUFFIX = "_meta";
	private const string FILE_EXTENSION = ".bytes";

	/// <summary>
	/// Reads the level named m_fileName in the next frame, once every object of the scene has
	/// woken, and calls back once with {levelData, metaData}, or with null when either is missing.
	/// </summary>
	public static IEnumerator LoadRoutine(Action<byte[][]> p_onLoaded)
	{
		yield return null;

		byte[] levelData = null;
		byte[] metaData = null;
		if (m_loadFromResources)
		{
			TextAsset dataAsset = Resources.Load(m_fileName) as TextAsset;
			TextAsset metaAsset = Resources.Load(m_fileName + META_SUFFIX) as TextAsset;
			if (dataAsset != null && metaAsset != null)
			{
				levelData = dataAsset.bytes;
				metaData = metaAsset.bytes;
			}
		}
		else
		{
			string path = GetLocalPath(m_fileName);
			string metaPath = GetLocalPath(m_fileName + META_SUFFIX);
			if (m_fileName.Length > 0 && File.Exists(path) && File.Exists(metaPath))
			{
				levelData = File.ReadAllBytes(path);
				metaData = File.ReadAllBytes(metaPath);
			}
		}
		p_onLoaded(levelData != null ? new byte[][] { levelData, metaData } : null);
	}

	/// <summary>
	/// The local file of a level name under persistentDataPath.
	/// </summary>
	private static string GetLocalPath(string p_name)
	{
		return Path.Combine(Application.persistentDataPath, p_name + FILE_EXTENSION);
	}

	// ---- Editor side: the instance in the editor scene saves the edited level under m_fileName
	// to persistentDataPath and loads it back, and handles the left menu's buttons. ----

	void Start()
	{
		LE_EventInterface.OnSave += OnSave;
		LE_EventInterface.OnLoad += OnLoad;
		LE_EventInterface.OnAdditionalLeftMenuButtonClicked += OnLeftMenuButton;
	}

	void OnDestroy()
	{
		LE_EventInterface.OnSave -= OnSave;
		LE_EventInterface.OnLoad -= OnLoad;
		LE_EventInterface.OnAdditionalLeftMenuButtonClicked -= OnLeftMenuButton;
	}

	/// <summary>
	/// "Play Level" plays the level saved under m_fileName in the game scene; "Main Menu" goes
	/// back to the menu.
	/// </summary>
	private void OnLeftMenuButton(string p_buttonName, object p_sender)
	{
		if (p_buttonName == "Play Level")
		{
			m_isInEditor = true;
			LoadLevel.Load("LE_TDGame");
		}
		else if (p_buttonName == "Main Menu")
		{
			LoadLevel.Load("MainMenu");
		}
	}

	/// <summary>
	/// Writes both files of the level; without a file name nothing is written.
	/// </summary>
	private void OnSave(object p_sender, LE_SaveEvent p_args)
	{
		if (m_fileName.Length == 0)
		{
			Debug.LogError("ExampleGame_LoadSave: OnSave: no file name is set, so the level was not saved!");
			return;
		}
		Directory.CreateDirectory(Path.GetDirectoryName(GetLocalPath(m_fileName)));
		File.WriteAllBytes(GetLocalPath(m_fileName), p_args.SavedLevelData);
		File.WriteAllBytes(GetLocalPath(m_fileName + META_SUFFIX), p_args.SavedLevelMeta);
		Debug.Log("ExampleGame_LoadSave: OnSave: level saved as '" + m_fileName + "'");
	}

	/// <summary>
	/// Reads the level named m_fileName and hands its data, then its meta data, to the editor.
	/// </summary>
	private void OnLoad(object p_sender, LE_LoadEvent p_args)
	{
		StartCoroutine(LoadRoutine(delegate(byte[][] p_levelData)
		{
			if (p_levelData == null)
			{
				Debug.LogError("ExampleGame_LoadSave: OnLoad: there is no level '" + m_fileName + "'!");
				return;
			}
			p_args.LoadSavedLevelData(p_levelData[0]);
			p_args.LoadSavedLevelMeta(p_levelData[1]);
			Debug.Log("ExampleGame_LoadSave: OnLoad: level '" + m_fileName + "' loaded");
		}));
	}
}
