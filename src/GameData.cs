/*
 * Declares serializable settings holders for endless-mode increases, wave animations, wave sounds
 * and per-wave enemy options, plus three NGUI-related behaviours. One switches its Camera off
 * while the Zendevex GUI has an active state with a non-empty title and useGUILayout is set, and
 * back on otherwise. Another shows a label's first child only while the label has text. The last
 * wires passive power-up buttons to a PowerUpManager, showing the chosen power-up's sprite, name
 * and description and offering an activate button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

#region Data Structures

[Serializable]
public class EndlessOptions {
	public Setting increaseHP = new Setting();
	public Setting increaseSH = new Setting();
	public Setting increaseAmount = new Setting();
	
	[Serializable]
	public class Setting {
		public bool enabled = false;
		public TDValue type;
		public float value = 0f;
	}
}

[Serializable]
public class WaveAnimations {
	public GameObject objectToAnimate;
	public AnimationClip spawnStart;
	public AnimationClip spawnEnd;
}

[Serializable]
public class WaveSounds {
	public AudioClip waveStartSound;
	public AudioClip battleMusic;
	public AudioClip waveEndSound;
	public AudioClip[] backgroundMusic;
}

[Serializable]
public class WaveOptions {
	public List<GameObject> enemyPrefab = new List<GameObject>();
	public List<float> enemyHP = new List<float>();
	public List<float> enemySH = new List<float>();
	public List<float> enemySpeed = new List<float>();
	public List<int> enemyCount = new List<int>();
	public List<float> startDelayMin = new List<float>();
	public List<float> startDelayMax = new List<float>();
	public List<float> delayBetweenMin = new List<float>();
	public List<float> delayBetweenMax = new List<float>();
	
	public List<PathManager> path = new List<PathManager>();
}

#endregion

#region Input

public class NGUICameraZendeVexGUI : MonoBehaviour{
	Camera cam;
	/// <summary>
	/// Last enabled state written to the camera, so Update only touches Camera.enabled when the
	/// condition flips; starting true makes Start enable the camera.
	/// </summary>
	bool up = true;

	void Start(){
		cam = GetComponent<Camera>();
		if(up){
			GetComponent<Camera>().enabled = true;
		}else{
			GetComponent<Camera>().enabled = false;
		}
	}
	
	void Update () {
		// All four checks must hold for the camera to be hidden; a null machine, null state or
		// empty title leaves it visible.
		if(Zendevex.I.Gui.Cfsm != null && Zendevex.I.Gui.Cfsm.ActiveState != null && Zendevex.I.Gui.Cfsm.ActiveState.Title.Length > 0 && Zendevex.I.Gui.useGUILayout){
			if(up != false){
				up = false;
				GetComponent<Camera>().enabled = false;
			}
		}else{
			if(up != true){
				up = true;
				GetComponent<Camera>().enabled = true;
			}
		}
	}
}

public class NGUILabelCustomLogic : MonoBehaviour{
	UILabel label;
	
	void Start(){
		label = GetComponent<UILabel>();
	}
	
	void Update(){
		if(label.text.Length > 0){
			// The first child serves as an indicator tied to whether the label currently shows any
			// text.
			if(transform.GetChild(0) != null && !transform.GetChild(0).gameObject.activeInHierarchy){
				transform.GetChild(0).gameObject.SetActive(true);
			}
		}else{
			if(transform.GetChild(0) != null && transform.GetChild(0).gameObject.activeInHierarchy){
				transform.GetChild(0).gameObject.SetActive(false);
			}
		}
	}
}

#endregion

#region Other

[AddComponentMenu("Scripts/PassivePUTesting")]
public class PassivePUTesting : MonoBehaviour{
	public GameObject passivePowerUpButtons;
	public PowerUpManager powerUpScript;
	public GameObject activateButton;
	public UISprite selection;
	public UILabel passiveName;
	public UILabel passiveDescr;

	void Start(){
		if(passivePowerUpButtons){
			// Each direct child of the container is a button whose name is later read as a
			// power-up index.
			foreach(Transform button in passivePowerUpButtons.transform){
				UIEventListener.Get(button.gameObject).onClick += SelectPassivePowerUp;
			}
		}

		UIEventListener.Get(activateButton).onClick += ActivateSkill;
	}
	
	void SelectPassivePowerUp(GameObject button){
		int value = 0;
		// A button named "3" selects passive power-up 3; a non-numeric name selects nothing, but
		// any existing selection is still redisplayed below.
		if(Int32.TryParse(button.name, out value)){
			powerUpScript.SelectPassivePowerUp(value);
		}

		if(powerUpScript.HasPassiveSelection()){
			PassivePowerUp activePowerUp = powerUpScript.GetPassiveSelection();

			if(activePowerUp.sprite && !String.IsNullOrEmpty(activePowerUp.enabledSprite)){
				selection.spriteName = activePowerUp.enabledSprite;
			}

			passiveName.text = activePowerUp.name;
			passiveDescr.text = activePowerUp.description;

			// Offer activation only for a power-up that is neither already enabled nor locked.
			if(activePowerUp.enabled || activePowerUp.locked){
				NGUITools.SetActive(activateButton, false);
			}else{
				NGUITools.SetActive(activateButton, true);
			}
		}
	}

	void ActivateSkill(GameObject button){
		powerUpScript.ActivatePassive();
		// Hidden after activating until another selection shows it again.
		NGUITools.SetActive(activateButton, false);
	}
}
#endregion
