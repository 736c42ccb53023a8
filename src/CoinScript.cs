/*
 * A pooled pickup that spins, fades out and despawns itself six seconds after each spawn, unless
 * the player selects it first. Selecting it grants the resource amount set through
 * SetGiveResources and plays a sound. OnSpawn restores scale, opacity, spin and collider each time
 * the object is reused.
 */
using UnityEngine;
using System.Collections;

public class CoinScript : MonoBehaviour {

	private Vector3 currentScale;

	public AudioClip giveResourcesSound;
	public float giveResourcesSoundVolume = 0.9f;

	private float rotateSpeed = 50.0f;
	private float timer;
	private int giveResources;

	void Awake() {
		
		// Stored once so every reuse can undo any scale change.
		currentScale = transform.localScale;
		
	}
	
	void Start() {

	}

	IEnumerator OnSpawn() {

		yield return new WaitForEndOfFrame ();

		timer = 0.0f;

		transform.localScale = currentScale;
		GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		rotateSpeed = Random.Range (50.0f, 100.0f);
		// Random.Range(0, 2) returns 0 or 1, so the spin direction is a coin flip.
		rotateSpeed *= Random.Range(0, 2) > 0 ? 1.0f : -1.0f;

		GetComponent<Collider>().enabled = true;

	}

	void OnDespawn () {

		foreach (Transform child in transform) {
			// Matches pooled particle objects that Effects.SpawnEffect parents under this object.
			if(child.name.Contains("(Clone)")) {
				PoolManager.Pools["Particles"].Despawn(child.gameObject);
			}
		}

	}

	void Update () {

		Vector3 angles = transform.localRotation.eulerAngles;
		angles.y += rotateSpeed * Time.deltaTime;
		if (angles.y > 180.0f)
			angles.y -= 360.0f;

		Quaternion rotation = new Quaternion();
		rotation.eulerAngles = angles;
		transform.localRotation = rotation;

		float showTime = 5.5f;
		if (timer >= showTime) {
			// Fades over the last half second, e.g. timer 5.75 gives alpha 0.5.
			float outAlpha =  Mathf.Clamp(1.0f - (timer - showTime) / (0.5f), 0.0f, 1.0f);
			GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, outAlpha);
		}

		float despTimer = 6.0f;
		// True only on the frame that crosses six seconds, so Despawn runs once.
		if (timer < despTimer && timer + Time.deltaTime >= despTimer) {
			PoolManager.Pools["Coins"].Despawn(this.gameObject);
		}

		timer += Time.deltaTime;

	}

	public void OnPlayerSelect () {

		PoolManager.Pools["Coins"].Despawn(this.gameObject);

		GetComponent<Collider>().enabled = false;
		
		GameHandler.SetResources(0, giveResources);

		AudioManager.Play(giveResourcesSoundVolume, giveResourcesSound, transform.position);
		
	}

	public void SetGiveResources(int res){ giveResources = res; }

}
