using UnityEngine;
using System.Collections;

// Classe responsavel por gerenciar efeitos
public class Effects : MonoBehaviour {

	[System.Serializable]
	// Armazena informacoes de um efeito
	public class Effect {
		
		public GameObject prefab;
		public string name;
		public AudioClip sound;
		public float timer;
		public float soundVolume = 0.5f;
		
		
	}
	
	public Effect[] effects;

	// Procura de efeitos pelo nome
	private Effect FindEffect(string name)  {
	
		// The first effect with a matching name wins. An unknown name returns null, and
		// SpawnEffect then does nothing.
		foreach(Effect effect in effects) {
			if(effect.name == name) {
				return effect;
			}
		}
		return null;
	}

	// Dispara um efeito pelo nome
	public void SpawnEffect(string name) {

		// Procura efeito
		Effect effect = FindEffect(name);
		if (effect != null) {

			// Dispara som caso o efeito tenha
			if(effect.sound != null) {	
				AudioManager.Play(effect.soundVolume, effect.sound, transform.position);
			}

			// Dispara efeito atraves do prefab
			GameObject effectObj = PoolManager.Pools["Particles"].Spawn(effect.prefab, transform.position, Quaternion.identity);
			// Parented so the effect follows the unit. The local pose is reset because Spawn
			// placed it in world space.
			effectObj.transform.parent = transform;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localRotation = Quaternion.identity;

			// Caso o efeito tenha tempo, para a emissao de particulas caso tenha
			if (effect.timer > 0.0f) {
				InstancedEffect iEffect = new InstancedEffect(effectObj, effect.timer);
				// Started by string name, so it takes a single argument and can be stopped by that
				// name.
				StartCoroutine("StopEmitting",iEffect);
			}

		}


	}

	// Classe para armazenar informacoes do efeito que foi instanciado no mundo
	public class InstancedEffect {	

		public GameObject effectObj;
		public float emitTimer;

		public InstancedEffect(GameObject _obj, float _timer) {
			effectObj = _obj;
			emitTimer = _timer;
		}
		
	}

	// Corrotina para cessar a emissao de particulas de um efeito
	private IEnumerator StopEmitting(InstancedEffect effect) {
		
		yield return new WaitForSeconds(effect.emitTimer);
		
		if (effect.effectObj) {	
			ParticleEmitter[] emitters = effect.effectObj.GetComponentsInChildren<ParticleEmitter>();
			foreach (ParticleEmitter emitter in emitters) {
				emitter.emit = false;
			}
			// Gives the particles already emitted two seconds to die out before the object returns
			// to the pool. The object is checked again because it may be gone by then.
			yield return new WaitForSeconds(2.0f);
			// Despawn do efeito apos a cessa;
			if (effect.effectObj) {
				PoolManager.Pools["Particles"].Despawn(effect.effectObj);
			}
		}
	}
	
	void OnDestroy() {
		StopAllCoroutines();
	}
	
}
