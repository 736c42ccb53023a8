/*
 * Fires each configured enemy power once per spawn, when health falls to its threshold or its
 * timer runs out, subject to an optional random roll. A coroutine then plays the cast, spawns the
 * effect, applies stat changes or summons extra enemies onto the same path, and finally resumes
 * movement. While a power runs, usingAiPower stops Update from checking the others. OnSpawn clears
 * every flag and timer for pooled reuse, and OnDespawn stops any running power.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyAI : MonoBehaviour {

	/// <summary>
	/// SUMMON, SUMMON2 and NONE have no case in ApplyPowerUpStats; the summon types are handled in
	/// OnActivatePower.
	/// </summary>
	public enum PowerType {
		RAGE,
		HOLY_DEFENSE,
		SHIELD,
		SUMMON,
		SUMMON2,
		HEAL,
		NONE
	}
    
	[System.Serializable]
	public class AiPower {

		public PowerType type = PowerType.NONE;
		public GameObject powerParamObj;
		public GameObject powerParamObj2;
		/// <summary>
		/// Meaning depends on type: speed increase, damage reduction, heal amount, or total summon
		/// time in seconds.
		/// </summary>
		public float powerParam = 1.0f;
		public float applyEffectDelay = 0.5f;
		public float applyPowerUpDelay = 0.0f;
		public float waitTimer = 0.0f;
		public string effectName = String.Empty;
		public int castAnimId = -1;
		public int castSoundId = -1;
		public float triggerHpFactor = 0.5f;
		/// <summary>
		/// Runtime flag meaning the power has been used this spawn; OnSpawn resets it.
		/// </summary>
		[NonSerialized] public bool active = false;
		public float triggerTime = 0.0f;
		[NonSerialized] public float triggerTimerCount = 0.0f;
		public float triggerRandomPerc = 0.0f;
		public float spawnPowerSetHealth = 0.0f;
		
	}

	public AiPower[] powers;

	private Properties unit;
	private Effects effects;
	/// <summary>
	/// True while OnActivatePower runs, which stops Update from starting another power.
	/// </summary>
	private bool usingAiPower = false;

	void Awake () {

		unit = GetComponent<Properties> ();
		effects = GetComponent<Effects> ();

	}

	void Start () {
		
	}
	
	IEnumerator OnSpawn () {

		yield return new WaitForEndOfFrame ();

		foreach (AiPower power in powers) {
			power.active = false;
			power.triggerTimerCount = 0.0f;
		}
		usingAiPower = false;
		
	}

	void OnDespawn () {
		
		StopAllCoroutines();
		
	}

	bool TestTriggerPowerWithPercent(AiPower power) {

		bool res = true;
		if(power.triggerRandomPerc > 0.0f) {	
			// Range(1, 101) yields 1 to 100; for example, 0.25 passes on 25 of the 100 values.
			// Zero or less always passes.
			res = UnityEngine.Random.Range(1,101) <= (int)Mathf.Floor(power.triggerRandomPerc * 100); 
		}
		return res;
		
	}

	// This will test all the powers and see if the it can trigger, if yes, it calls the specific function to cause effects depending on the powerType
	void Update () {

		// For example, 30 of 100 health gives 0.3, enough to fire a power whose triggerHpFactor is
		// 0.5.
		float hpFactor = unit.health / unit.maxhealth;

		// The trigger timers below only advance while this holds, so they pause during casts and
		// running powers.
		if (!unit.IsCasting () && unit.IsAlive () && !usingAiPower) {

			foreach(AiPower power in powers) {

				// Verifica se nao acionou
				if(power.active == false) {

					bool canTriggerPower = false;

					// Verifica se pode ativar pelo HP
					if(hpFactor <= power.triggerHpFactor) {
						canTriggerPower = true;
					}

					// verifica se pode ativar pelo tempo
					if(power.triggerTime > 0.0f) {
						power.triggerTimerCount += Time.deltaTime;
						if(power.triggerTimerCount >= power.triggerTime) {
							canTriggerPower = true;
						}
					}

					// Teste a condicao para a expressao booleana condicao e (hp ou tempo)
					if(canTriggerPower == true){	

						// Set before the roll, so a failed roll also uses up the power for this
						// spawn.
						power.active = true;

						if(TestTriggerPowerWithPercent(power)) {

							// The loop does not recheck usingAiPower, so later powers that qualify
							// in the same frame also start.
							StartCoroutine(OnActivatePower(power));	

						}
					}
				}

			}
		
		}

	}

    // Aplicam o efeito de uma habilidade do inimigo, tais como outros tipos de recuperaçao de vida e custo de mana
    // basta escreves os métodos de cada "case" dentro do switch
	void ApplyPowerUpStats(AiPower power) {

		switch(power.type){
		case PowerType.RAGE:
            
			unit.IncreaseSpeed (power.powerParam);

			break;
		case PowerType.HOLY_DEFENSE:
                
			// HOLY_DEFENSE covers four tower types; SHIELD also adds frost, flame and spell.
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.ARROW_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.MULTI_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.CANNON_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.BALLISTA_TOWER, power.powerParam);

			break;
		case PowerType.SHIELD:

			unit.AddDamageReductionFromPower (TowerManager.eTowerType.ARROW_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.MULTI_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.CANNON_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.BALLISTA_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.FROST_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.FLAME_TOWER, power.powerParam);
			unit.AddDamageReductionFromPower (TowerManager.eTowerType.SPELL, power.powerParam);
             
			break;
		case PowerType.HEAL:

			unit.Heal(power.powerParam);

			break;

		}
      
	}
    
	IEnumerator OnActivatePower(AiPower power) {

		usingAiPower = true;
        
		power.active = true;

		// A negative castAnimId takes the instant path: no stop, no cast and no delays.
		if (power.castAnimId >= 0) {

			unit.StopMove ();

            unit.Cast(power.castAnimId, power.castSoundId);
			
			yield return new WaitForSeconds(power.applyEffectDelay);
			
			if(power.effectName.Length > 0) {
				effects.SpawnEffect(power.effectName);
			}
			
			yield return new WaitForSeconds(power.applyPowerUpDelay);
			ApplyPowerUpStats(power);

			if (power.type == PowerType.SUMMON) {

				// SUMMON splits powerParam 70/30 around one spawn; for example, 2 seconds gives
				// 1.4 then 0.6.
				yield return new WaitForSeconds(power.powerParam * 0.7f);
				// Spawns only if the caster survived the wait, placing the new enemy 7 units ahead
				// of it.
				if(unit.IsAlive() && power.powerParamObj)
				{
					GameObject enemy = PoolManager.Pools["Enemies"].Spawn(power.powerParamObj, transform.position + transform.forward * 7.0f, Quaternion.identity);
					// The summoned enemy shares the caster's path and starts from where it spawns,
					// not from the first waypoint.
					enemy.GetComponentInChildren<TweenMove>().pathContainer = GetComponent<TweenMove>().pathContainer;
					enemy.GetComponentInChildren<TweenMove>().teleportToFirstWp = false;
					GameHandler.instance.enemiesAlive++;
                    
					// A positive value overrides both health and maximum health of the summoned
					// enemy.
					if (power.spawnPowerSetHealth > 0.0f) {
						Properties prop = enemy.GetComponentInChildren<Properties>();
						prop.health = power.spawnPowerSetHealth;
						prop.maxhealth = power.spawnPowerSetHealth;
					}

				}
				yield return new WaitForSeconds(power.powerParam * 0.3f);

			} else if (power.type == PowerType.SUMMON2) {

				// SUMMON2 splits powerParam 30/50/20 around two spawns; for example, 2 seconds
				// gives 0.6, 1.0 and 0.4.
				yield return new WaitForSeconds(power.powerParam * 0.3f);
				if(unit.IsAlive() && power.powerParamObj)
				{
					GameObject enemy = PoolManager.Pools["Enemies"].Spawn(power.powerParamObj, transform.position + transform.forward * 7.0f, Quaternion.identity);
					enemy.GetComponentInChildren<TweenMove>().pathContainer = GetComponent<TweenMove>().pathContainer;
					enemy.GetComponentInChildren<TweenMove>().teleportToFirstWp = false;
					GameHandler.instance.enemiesAlive++;

					if (power.spawnPowerSetHealth > 0.0f) {
						Properties prop = enemy.GetComponentInChildren<Properties>();
						prop.health = power.spawnPowerSetHealth;
						prop.maxhealth = power.spawnPowerSetHealth;
					}
					
				}

				yield return new WaitForSeconds(power.powerParam * 0.5f);

				if(unit.IsAlive() && power.powerParamObj2)
				{
					GameObject enemy = PoolManager.Pools["Enemies"].Spawn(power.powerParamObj2, transform.position + transform.forward * 7.0f, Quaternion.identity);
					enemy.GetComponentInChildren<TweenMove>().pathContainer = GetComponent<TweenMove>().pathContainer;
					enemy.GetComponentInChildren<TweenMove>().teleportToFirstWp = false;
					GameHandler.instance.enemiesAlive++;
					
					if (power.spawnPowerSetHealth > 0.0f) {
						Properties prop = enemy.GetComponentInChildren<Properties>();
						prop.health = power.spawnPowerSetHealth;
						prop.maxhealth = power.spawnPowerSetHealth;
					}
					
				}

				yield return new WaitForSeconds(power.powerParam * 0.2f);

			} else {
			
				// Other power types poll every 0.1 seconds until the cast ends or the unit dies.
				while(unit.IsCasting () && unit.IsAlive ()) {
					yield return new WaitForSeconds(0.1f);
				}
				
			}
			
			if(!unit.IsAlive ()) {
				// On death, movement is not resumed and usingAiPower stays true until OnSpawn
				// clears it.
				yield break;
			}
			
		} else {

			if(power.effectName.Length > 0) {
				effects.SpawnEffect(power.effectName);
			}
			
			ApplyPowerUpStats(power);

		}
		
		// Acts as a cooldown; usingAiPower stays true during it.
		if (power.waitTimer > 0.0f) {
			yield return new WaitForSeconds(power.waitTimer);
		}
		
		// Resumes only in the branch that called StopMove.
		if(power.castAnimId >= 0) {
			unit.ContinueMove();
		}
		
		usingAiPower = false;

	}
}
