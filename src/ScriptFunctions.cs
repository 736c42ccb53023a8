/*
 * Holds serializable effect settings (explosion, slow, burn, weakening) and static functions a
 * script engine calls to drive the level and its NGUI interface. Each FNExecutor/FNObject overload
 * unpacks its argument, often an array read by position, calls a plain static overload of the same
 * name, and returns null. The plain overloads look up objects under the "UI Root (2D)" scene
 * object by name and toggle them, or forward values to GameHandler, GUILogic, WaveManager or the
 * main camera's MobileCameraControl. A dialog is built as a ScriptDialogList, then turned into
 * chained DialogScreen components on one instantiated prefab.
 */
using UnityEngine;
using GalraTix;
using BribeVio;

[System.Serializable]
public class Explosion
{
    public bool enabled = false;
    public GameObject fx = null;

    public float radius = 0f;
    public float factor = 0f;
}


[System.Serializable]
public class Slow
{
    public bool enabled = false;
    public GameObject fx = null;

    public bool area = false; // do slowdown on area or only target

    public float radius = 0f;
    public float time = 0f;
    public float factor = 0f;
}


[System.Serializable]
public class Burn
{
    public bool enabled = false;
    public GameObject fx = null;

    public bool area = false; // do burn on area or only target

    public float radius = 0f;
    public float time = 0f;
    public int frequency = 0;
    public float factor = 0f;

    public bool stack = false; // allow adding multiple attacks
}


[System.Serializable]
public class Weakening
{
    public bool enabled = false;
    public GameObject fx = null;

    public enum Type
    {
        healthOnly,
        shieldOnly,
        all
    }
    public Type type = Type.all;

    public bool area = false; // do weakening on area or only target

    public float radius = 0f;
    public float factor = 0f;
}


// custom dialog
public class ScriptDialogEntry 
{
    /// <summary>
    /// One dialog page. PlayDialog(FNExecutor, FNObject) fills text, title, time and icon from
    /// array positions 0 to 3, so a page that supplies only text and title keeps these defaults.
    /// </summary>
    public string icon = string.Empty;
    public string title = string.Empty;
    public string text = string.Empty;
     
    /// <summary>
    /// Display seconds used when a page array has fewer than three values.
    /// </summary>
    public float time = 5f;
    
}


public class ScriptDialogList
{
    /// <summary>
    /// Entries in play order; PlayDialog turns index i into dialog screen id i + 1.
    /// </summary>
    public System.Collections.Generic.List<ScriptDialogEntry> list = new System.Collections.Generic.List<ScriptDialogEntry>();    

    public void AddEntry(ScriptDialogEntry entry)
    {
        list.Add(entry);
    }
}


// miscellaneous script functions
public class ScriptFunctions : MonoBehaviour 
{

    public static void DebugTxt(string txt)
    {
        Debug.Log(txt);
    }

    #region lil gui

    /// <summary>
    /// Script-facing wrapper; the argument is ignored.
    /// </summary>
    public static FNObject HideButtonsPanel(FNExecutor executor, FNObject obj)
    {
        HideButtonsPanel();
        return null;
    }

    /// <summary>
    /// Deactivates each direct child of Anchor_Buttons rather than the anchor itself, so
    /// ShowButtonsPanel can undo it by reactivating the same children.
    /// </summary>
    public static void HideButtonsPanel()
    {
        // GameObject.Find returns only active objects, so the UI root must be active when this
        // runs.
        GameObject root = GameObject.Find("UI Root (2D)");
        GameObject obj = Utils.FindGameObjectChildrenRecursively(root, "Anchor_Buttons");
        int childcount = obj.transform.childCount;
        for(int i = 0; i < childcount; i++) {
            NGUITools.SetActive(obj.transform.GetChild(i).gameObject, false);
        }
    }

    public static FNObject ShowButtonsPanel(FNExecutor executor, FNObject obj)
    {
        ShowButtonsPanel();
        return null;
    }

    public static void ShowButtonsPanel()
    {
        GameObject root = GameObject.Find("UI Root (2D)");
        GameObject obj = Utils.FindGameObjectChildrenRecursively(root, "Anchor_Buttons");
        int childcount = obj.transform.childCount;
        for(int i = 0; i < childcount; i++) {
            NGUITools.SetActive(obj.transform.GetChild(i).gameObject, true);
        }
    }

    public static FNObject HideStartButton(FNExecutor executor, FNObject obj)
    {
        HideStartButton();
        return null;
    }

    /// <summary>
    /// Only direct children of Panel_Info named "Start" are deactivated, and the loop does not stop
    /// at the first match. The other Panel_Info children stay as they are.
    /// </summary>
    public static void HideStartButton()
    {
        GameObject root = GameObject.Find("UI Root (2D)");
        GameObject obj = Utils.FindGameObjectChildrenRecursively(root, "Panel_Info");
        int childcount = obj.transform.childCount;
        for (int i = 0; i < childcount; i++)
        {
            if (obj.transform .GetChild(i).gameObject.name == "Start") {
                NGUITools.SetActive(obj.transform.GetChild(i).gameObject, false);
            }
        }
    }

    public static FNObject ShowStartButton(FNExecutor executor, FNObject obj)
    {
        ShowStartButton();
        return null;
    }

    public static void ShowStartButton()
    {
        GameObject root = GameObject.Find("UI Root (2D)");
        GameObject obj = Utils.FindGameObjectChildrenRecursively(root, "Panel_Info");
        int childcount = obj.transform.childCount;
        for (int i = 0; i < childcount; i++)
        {
            if (obj.transform.GetChild(i).gameObject.name == "Start")
            {
                NGUITools.SetActive(obj.transform.GetChild(i).gameObject, true);
            }
        }
    }

    public static FNObject HideHudInfo(FNExecutor executor, FNObject obj)
    {
        HideHudInfo();
        return null;
    }

    /// <summary>
    /// Hides every direct child of Panel_Info, the Start button included.
    /// </summary>
    public static void HideHudInfo()
    {
        GameObject root = GameObject.Find("UI Root (2D)");
        GameObject obj = Utils.FindGameObjectChildrenRecursively(root, "Panel_Info");
        int childcount = obj.transform.childCount;
        for (int i = 0; i < childcount; i++) {
            NGUITools.SetActive(obj.transform.GetChild(i).gameObject, false);
        }
    }

    public static FNObject ShowHudInfo(FNExecutor executor, FNObject obj)
    {
        ShowHudInfo();
        return null;
    }

    /// <summary>
    /// Reactivates every Panel_Info child, so calling it after HideStartButton brings the Start
    /// button back as well.
    /// </summary>
    public static void ShowHudInfo()
    {
        GameObject root = GameObject.Find("UI Root (2D)");
        GameObject obj = Utils.FindGameObjectChildrenRecursively(root, "Panel_Info");
        int childcount = obj.transform.childCount;
        for (int i = 0; i < childcount; i++) {
            NGUITools.SetActive(obj.transform.GetChild(i).gameObject, true);
        }
    }

    #endregion

    #region dialog
    /// <summary>
    /// Expects an array of pages, each an array of [text, title, time, icon]. Pages that are not
    /// arrays are skipped and values past index 3 are ignored. A non-array argument leaves the list
    /// empty, and the overload it calls then does nothing.
    /// </summary>
    public static FNObject PlayDialog(FNExecutor executor, FNObject obj)
    {
        ScriptDialogList dialog = new ScriptDialogList();
        // array as input parameter
        if (obj.IsArray())
        {
            int pageCount = obj.GetArraySize();
            for (int i = 0; i < pageCount; i++)
            {                
                FNObject dialogPage = obj.GetArrayValue(i);
                if (dialogPage.IsArray())
                {
                    ScriptDialogEntry entry = new ScriptDialogEntry();                
                    for (int j = 0; j < dialogPage.GetArraySize(); j++) {
                        FNObject pageValue = dialogPage.GetArrayValue(j);
                        // A missing trailing value leaves that entry's default in place: ["Go",
                        // "Guide"] shows for 5 seconds with no portrait.
                        switch (j)
                        {
                            case 0: entry.text = pageValue.GetString(); break;
                            case 1: entry.title = pageValue.GetString(); break;
                            case 2: entry.time = pageValue.GetFloat(); break;
                            case 3: entry.icon = pageValue.GetString(); break;
                        }
                    }
                    dialog.AddEntry(entry);
                }
            }
        }
        PlayDialog(dialog);
        return null;
    }

    public static void PlayDialog(ScriptDialogList dialog)
    {
        // Returning here means no dialog prefab is instantiated for an empty or null list.
        if (dialog == null || dialog.list.Count == 0) {
            return;
        }
        // Both the dialog prefab and the portrait textures come from this scene object, so one
        // must exist before a dialog is played.
        ScriptResources resources = FindObjectOfType<ScriptResources>();

        GameObject dialogObject = Instantiate(resources.DialogPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        for (int i = 0; i < dialog.list.Count; i ++)
        {
            ScriptDialogEntry entry = dialog.list[i];
            
            
            // Ids start at 1. With three entries the ids are 1, 2 and 3: screen 1 loads 2, screen
            // 2 loads 3, and screen 3 ends the dialog and is marked for destruction.
            int id = i + 1;

            // one dialog screen per entry
            DialogScreen screen = dialogObject.AddComponent<DialogScreen>();
            screen.dialogID = id;
            // An empty icon name gives a null portrait without a texture lookup.
            screen.screen.portrait = entry.icon.Length > 0 ? resources.GetTextureByName(entry.icon) : null;
            screen.screen.actorName = entry.title;
            screen.screen.dialogText = entry.text;
            screen.navigation.secondsToDisplay = entry.time;

            // check for ending
            if (i == dialog.list.Count - 1)
            {
                screen.navigation.endDialogAfterThis = true;
                screen.navigation.destroyAtEnd = true;
            }
            else
            {
                screen.navigation.screenToLoadOnNext = id + 1;
            }

        }

    }

    #endregion


    #region game_functions
    
    
    // level script functions
    public static FNObject EnableTowerButton(FNExecutor executor, FNObject obj)
    {
        // Defaults for a malformed argument: an empty name that matches none of the names below,
        // with enable true.
        string towerType = string.Empty;
        bool enable = true;

        if (obj.IsArray() && obj.GetArraySize() >= 2)
        {
            towerType = obj.GetArrayValue(0).GetString();
            enable = obj.GetArrayValue(1).GetBool();
        }

        EnableTowerButton(towerType, enable);
        return null;
    }

    public static void EnableTowerButton(string towerType, bool enable)
    {
        // Has an effect only when SelectedDifficulty is below 1. At higher difficulties the
        // buttons are left unchanged.
        if (PlayerProfile.Instance.SelectedDifficulty >= 1) {
            return;
        }

        GameObject root = GameObject.Find("UI Root (2D)");
        GameObject obj = Utils.FindGameObjectChildrenRecursively(root, "TowerButtons");
        string buttonName = string.Empty;

        // Both spellings map to the same child; the buttons are named by slot index. An
        // unrecognised name leaves buttonName empty, so no listed button matches.
        if (towerType == "Arrow Tower" || towerType == "ArrowTower")
        {
            buttonName = "0";
        }
        else if (towerType == "Multi Tower" || towerType == "MultiTower")
        {
            buttonName = "1";
        }
        else if (towerType == "Cannon Tower" || towerType == "CannonTower")
        {
            buttonName = "2";
        }
        else if (towerType == "Ballista Tower" || towerType == "BallistaTower")
        {
            buttonName = "3";
        }
        else if (towerType == "Frost Tower" || towerType == "FrostTower")
        {
            buttonName = "4";
        }
        else if (towerType == "Flame Tower" || towerType == "FlameTower")
        {
            buttonName = "5";
        }

        int childcount = obj.transform.childCount;
        for (int i = 0; i < childcount; i++)
        {
            if (obj.transform.GetChild(i).gameObject.name == buttonName)
            {
                // Disabling closes the gap by moving each later sibling into the slot of the one
                // before it. With children at x 0, 100, 200 and 300, disabling "1" moves child 2
                // to x 100 and child 3 to x 200. Enabling moves nothing.
                NGUITools.SetActive(obj.transform.GetChild(i).gameObject, enable);
                if (!enable)
                {
                    Vector3 pos = obj.transform.GetChild(i).localPosition;

                    // Shifting follows child order in the hierarchy, not button names.
                    for (int j = i + 1; j < childcount; j++)
                    {
                        Vector3 oldpos = obj.transform.GetChild(j).localPosition;
                        obj.transform.GetChild(j).localPosition = pos;
                        pos = oldpos;
                    }
                }

                // Stops at the first child with the matching name.
                break;
            }
        }
    }

    public static FNObject LimitTowerUpgrade(FNExecutor executor, FNObject obj)
    {
        string towerName = string.Empty;
        // With a malformed argument, the empty name and level 0 are still forwarded, which reaches
        // AddTowerLimit as -1.
        int limitLvl = 0;

        if (obj.IsArray() && obj.GetArraySize() >= 2)
        {
            towerName = obj.GetArrayValue(0).GetString();
            limitLvl = obj.GetArrayValue(1).GetInt();
        }

        LimitTowerUpgrade(towerName, limitLvl);
        return null;
    }

    public static void LimitTowerUpgrade(string towerName, int limitLvl)
    {
        // Has an effect only when SelectedDifficulty is below 1, the same as EnableTowerButton.
        if (PlayerProfile.Instance.SelectedDifficulty >= 1) {
            return;
        }

        GUILogic guiLogic = FindObjectOfType<GUILogic>();
        if (guiLogic != null)
        {
            // The script's level is lowered by one before it is stored. A script limit of 3 is
            // passed on as 2.
            guiLogic.AddTowerLimit(towerName, limitLvl - 1);
        }     
    }


    public static FNObject SetStartLevelResources(FNExecutor executor, FNObject obj)
    {        
        // Reads the argument as a single integer, not an array.
        SetStartLevelResources(obj.GetInt());
        return null;
    }

    public static void SetStartLevelResources(int resources)
    {
        GameHandler.SetStartLevelResources(resources);
    }


    public static FNObject AddLevelResources(FNExecutor executor, FNObject obj)
    {        
        AddLevelResources(obj.GetInt());
        return null;
    }

    public static void AddLevelResources(int resources)
    {
        GameHandler.SetResources(0, resources);
    }


    public static FNObject SetLevelDifficultyFactor(FNExecutor executor, FNObject obj)
    {        
        SetLevelDifficultyFactor(obj.GetInt());
        return null;
    }

    public static void SetLevelDifficultyFactor(int difficulty)
    {
        GameHandler.SetLevelDifficultyFactor(difficulty);
    }

    public static FNObject CameraGoToObject(FNExecutor executor, FNObject obj)
    {
        string target = string.Empty;
        float time = 0f;
        // Unlike the other wrappers, the call sits inside the check, so a malformed argument does
        // nothing.
        if (obj.IsArray() && obj.GetArraySize() >= 2)
        {
            target = obj.GetArrayValue(0).GetString();
            time = obj.GetArrayValue(1).GetFloat();

            CameraGoToObject(target, time);
        }

       return null;
    }

    public static void CameraGoToObject(string objName, float time)
    {
        // Takes the first active object with this name. If none is found, or the main camera has
        // no MobileCameraControl, the camera does not move.
        GameObject obj = GameObject.Find(objName);
        if (obj == null)
        {
            return;
        }

        if (Camera.main != null && Camera.main.gameObject.GetComponent<MobileCameraControl>() != null)
        {
            Camera.main.gameObject.GetComponent<MobileCameraControl>().GoToObject(obj, time);
        }
    }

    public static FNObject PlayBackgroundMusicIndex(FNExecutor executor, FNObject obj)
    {
        PlayBackgroundMusicIndex(obj.GetInt());
        return null;
    }

    public static void PlayBackgroundMusicIndex(int idx)
    {
        WaveManager waveManager = FindObjectOfType<WaveManager>();
        if (waveManager != null)
        {
            // Only stores the index on WaveManager. No playback is started here.
            waveManager.backgroundMusic = idx;
        }
    }


    public static FNObject PlayTutorial(FNExecutor executor, FNObject obj)
    {
        // A null or script-null argument selects tutorial 0.
        int idx = obj == null || obj.IsNull() ? 0 : obj.GetInt();
        GameHandler.instance.DoTutorial(idx);
        return null;
    }
    #endregion
}
