/*
 * Holds a list of script texts, each tied to a game object, and runs each one through FNParser and
 * FNExecutor on a timer of about 0.3 seconds. AddScript queues a script, and the next Update loads
 * it, registers the game functions it may call, runs its top level and then its Run function.
 * Later ticks resume a paused executor and read the script's Destroy global, removing the script
 * once that global is true. Dialog-end and wave-complete events from EventsManager are passed to
 * the OnEvent function of each started script.
 */
using UnityEngine;
using System.Collections.Generic;
using BribeVio;

public class ScriptManager : MonoBehaviour
{
    /// <summary>
    /// Time.time at or after which Update next does work; 0 lets the first Update run at once.
    /// </summary>
    private float		updateTime = 0;
    private List<Script> arrScripts = new List<Script>();

    /// <summary>
    /// running flips to true once RunFNScript has set the script up; canDestroy latches once the
    /// script's Destroy global reads true and is never reset.
    /// </summary>
    class Script
    {
        public bool	running = false;
        public bool	canDestroy = false;
        public GameObject	obj;
        public string		script;
        public FNParser		fnParser;
        public FNExecutor	fnExecutor;

        public Script (GameObject _obj, string _script)
        {
            obj = _obj;
            script = _script;
        }
    };

    private void Start()
    {
        EventsManager.Register(OnEvent);
    }

    private void OnDestroy()
    {
        // Removing at i and stepping i back keeps i at 0, so the loop drops every entry until the
        // list is empty.
        for (int i = 0; i < arrScripts.Count; ++i)
        {
            arrScripts[i].fnExecutor = null;
            arrScripts[i].fnParser = null;
            arrScripts.RemoveAt (i);
            --i;
        }
        EventsManager.UnRegister(OnEvent);
    }

    private void Update()
    {
        // Throttle: a tick at Time.time 5.0 sets updateTime to 5.3, so frames before 5.3 return
        // here; AddScript resets it to bring the next tick forward.
        if (updateTime > Time.time) {
            return;
        }
        updateTime = Time.time + 0.3f;

        for (int i = 0; i < arrScripts.Count; ++i)
        {
            if (arrScripts[i].running == false)
            {
                RunFNScript (arrScripts[i], i);
            }
            else if (arrScripts[i].fnExecutor != null && arrScripts[i].fnExecutor.IsRunning() && arrScripts[i].fnExecutor.HasFinished() == false)
            {
                // Only executors that report running and not yet finished are resumed; a script
                // started in this tick waits until the next tick for its first resume.
                arrScripts[i].fnExecutor.Resume();
            }
            if (arrScripts[i].canDestroy == false)
            {
                // A script signals it is done by setting a global named Destroy; it is read as a
                // bool on each tick until it becomes true.
                FNObject fnObject = arrScripts[i].fnParser.GetGlobalVariable("Destroy");
                if (fnObject != null)
                {
                    arrScripts[i].canDestroy = fnObject.GetBool();
                }
            }
            if (arrScripts[i].canDestroy == true)
            {
                arrScripts[i].fnExecutor = null;
                arrScripts[i].fnParser = null;
                // Stepping i back after RemoveAt makes the next pass visit the entry that shifted
                // into slot i.
                arrScripts.RemoveAt (i);
                --i;
            }
        }
    }

    void RunFNScript (Script script, int scriptIndex)
    {
        // The guard makes setup happen once per Script even if this is called again.
        if (script.running == false)
        {
            script.running = true;
            script.fnParser = new FNParser();
            script.fnParser.Load (script.script);
            // These registrations come after Load and before the executor is built, so the script
            // can call these game functions by name from its top level and from Run.
            script.fnParser.m_globalFunctions.Add (new FNFunction ("HideButtonsPanel", ScriptFunctions.HideButtonsPanel));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("ShowButtonsPanel", ScriptFunctions.ShowButtonsPanel));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("HideStartButton", ScriptFunctions.HideStartButton));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("ShowStartButton", ScriptFunctions.ShowStartButton));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("HideHudInfo", ScriptFunctions.HideHudInfo));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("ShowHudInfo", ScriptFunctions.ShowHudInfo));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("PlayDialog", ScriptFunctions.PlayDialog));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("EnableTowerButton", ScriptFunctions.EnableTowerButton));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("LimitTowerUpgrade", ScriptFunctions.LimitTowerUpgrade));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("SetStartLevelResources", ScriptFunctions.SetStartLevelResources));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("AddLevelResources", ScriptFunctions.AddLevelResources));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("SetLevelDifficultyFactor", ScriptFunctions.SetLevelDifficultyFactor));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("CameraGoToObject", ScriptFunctions.CameraGoToObject));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("PlayBackgroundMusicIndex", ScriptFunctions.PlayBackgroundMusicIndex));
            script.fnParser.m_globalFunctions.Add (new FNFunction ("PlayTutorial", ScriptFunctions.PlayTutorial));
            script.fnExecutor = new FNExecutor(script.fnParser);
            // The top-level code runs first; the Run function, if the script defines one, is then
            // called with one argument named scriptId.
            script.fnExecutor.Run();
            FNFunction fn = script.fnParser.GetGlobalFunction ("Run");
            if (fn != null)
            {
                List<FNObject> parameters = new List<FNObject>();
                // scriptId is the script's position in arrScripts when it starts, e.g. 0 for the
                // first script in the list.
                FNObject scriptId = new FNObject(scriptIndex);
                scriptId.m_name = "scriptId";
                parameters.Add (scriptId);
                script.fnExecutor.RunFunction (fn, parameters);
            }
        }
    }

    public void AddScript (GameObject _obj, string _script)
    {
        arrScripts.Add (new Script(_obj, _script));
        // Setting updateTime to now clears the throttle, so the next Update starts this script
        // instead of waiting up to 0.3 seconds.
        updateTime = Time.time;
    }

    void OnEvent(EventsManager sender, GameEventArgs _event)
    {
        // Only DIALOG_END and WAVE_COMPLETE map to names the scripts see; any other event type
        // leaves bValidEvent false and is ignored.
        bool bValidEvent = false;
        string strEvent = string.Empty;
        if (_event.nType == eEventType.DIALOG_END) {
            strEvent = "DialogEnd";
            bValidEvent = true;
        }
        else if (_event.nType == eEventType.WAVE_COMPLETE) {
            strEvent = "WaveComplete";
            bValidEvent = true;
        }
        if (bValidEvent)
        {
            for (int i = 0; i < arrScripts.Count; ++i)
            {
                // Scripts not yet started have no executor and are skipped, so they miss events
                // raised before their first tick.
                if (arrScripts[i].fnExecutor != null && arrScripts[i].fnExecutor.IsRunning())
                {
                    FNFunction fnFunction = arrScripts[i].fnParser.GetGlobalFunction("OnEvent");
                    if (fnFunction != null)
                    {
                        // Arguments go in a fixed order: scriptId, eventName, strParam, nParam1 to
                        // nParam3, fParam1 and fParam2.
                        List<FNObject> parameters = new List<FNObject>();
                        FNObject scriptId = new FNObject(i);
                        scriptId.m_name = "scriptId";
                        parameters.Add (scriptId);
                        FNObject eventName = new FNObject(strEvent);
                        eventName.m_name = "eventName";
                        parameters.Add (eventName);
                        FNObject strParam = new FNObject(_event.strParam);
                        strParam.m_name = "strParam";
                        parameters.Add (strParam);
                        FNObject nParam1 = new FNObject(_event.nParam1);
                        nParam1.m_name = "nParam1";
                        parameters.Add (nParam1);
                        FNObject nParam2 = new FNObject(_event.nParam2);
                        nParam2.m_name = "nParam2";
                        parameters.Add (nParam2);
                        FNObject nParam3 = new FNObject(_event.nParam3);
                        nParam3.m_name = "nParam3";
                        parameters.Add (nParam3);
                        FNObject fParam1 = new FNObject(_event.fParam1);
                        fParam1.m_name = "fParam1";
                        parameters.Add (fParam1);
                        FNObject fParam2 = new FNObject(_event.fParam2);
                        fParam2.m_name = "fParam2";
                        parameters.Add (fParam2);
                        // The handler runs on a new executor over the same parser rather than on
                        // the script's main executor.
                        FNExecutor fnExecutor = new FNExecutor(arrScripts[i].fnParser);
                        fnExecutor.RunFunction (fnFunction, parameters);
                    }
                }
            }
        }
    }
}
