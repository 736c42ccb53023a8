/*
 * Runs one global event bus. Components register handlers through the static Instance, and an
 * event reaches every handler either at once through SendEvent or on the manager's next Update
 * through SendEventDeferred. Calls made while no instance exists are dropped, so the manager must
 * be awake before others register or send.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One payload type serves every event: nType picks the meaning and the other fields are free slots
/// that each sender fills.
/// </summary>
public class GameEventArgs : EventArgs {
	// event type
	public eEventType nType = eEventType.NONE;
	// event sender - GameObjects
	public GameObject obj1 = null;
	public GameObject obj2 = null;
	// params
	public int nParam1 = 0;
	public int nParam2 = 0;
	public int nParam3 = 0;
	public float fParam1 = 0.0f;
	public float fParam2 = 0.0f;
	public string strParam = string.Empty;
	
	public GameEventArgs() {} 
	public GameEventArgs (eEventType type){ nType = type; }
}

public class EventsManager : MonoBehaviour {
	
	public delegate void GameEventHandler(EventsManager sender, GameEventArgs _event);
	private event GameEventHandler GameEvent;	

	public static EventsManager Instance = null;
	
	private List<GameEventArgs> arrDeferredEvents = new List<GameEventArgs>();

	public void Awake() {
		// A second manager takes over as Instance after the warning, and handlers registered on
		// the first are not carried over.
		if (Instance != null)
			Debug.LogWarning("More then one Events Manager!");
		
		Instance = this;
	}	
	
	public void Update() {
		if (arrDeferredEvents.Count > 0) {
			// The queue is copied and cleared before dispatch, so events that handlers defer
			// during this pass wait for the next frame instead of changing the list being walked.
			List<GameEventArgs> arrDeferred = new List<GameEventArgs>();
			foreach (GameEventArgs _event in arrDeferredEvents) {
				arrDeferred.Add(_event);
			}
			arrDeferredEvents.Clear();
			
			foreach (GameEventArgs _event in arrDeferred) {
				if (GameEvent != null)
					GameEvent(Instance, _event);
			}
			arrDeferred.Clear();
		}
	}
	
	public void OnDestroy() {
		Instance = null;
	}

	public static void Register(GameEventHandler handler) {
		if (Instance) {
			Instance.GameEvent += handler;
		} else {
			Debug.Log("Invalid event register");
		}
	}

	public static void UnRegister(GameEventHandler handler) {
		if (Instance) {
			Instance.GameEvent -= handler;
		}
	}
	
	public static void SendEvent(GameEventArgs _event) {
		if (Instance && (Instance.GameEvent != null)) {
            Instance.GameEvent(Instance, _event);
		} else {
			Debug.Log ("No handlers");
		}
	}

	public static void SendEventDeferred(GameEventArgs _event) {
		if (Instance) {
			Instance.arrDeferredEvents.Add(_event);
		}
	}

}
