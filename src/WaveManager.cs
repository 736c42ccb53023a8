using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the level's waves once the level is loaded (DeferredStart). Each enemy group of a wave
/// spawns its count from the pool "Enemies" after its start delay, with its gap between spawns,
/// on its path. The next wave starts when the field is cleared, or secBetweenWaves after the
/// previous wave has spawned. A wave whose enemies are all gone sends WAVE_COMPLETE. In endless
/// mode the waves repeat, stronger each round; otherwise the level is won after the last wave.
/// </summary>
public class WaveManager : MonoBehaviour {

	public enum WaveMode {
		normal,
		endless
	}

	public enum WaveStartOption {
		waveCleared,
		interval
	}

	public List<WaveOptions> options = new List<WaveOptions>();
	public List<GameObject> enemyPrefabs = new List<GameObject>();
	public WaveMode waveMode = WaveMode.normal;
	public WaveStartOption waveStartOption = WaveStartOption.waveCleared;
	public float secBetweenWaves = 5.0f;
	public EndlessOptions endlessOptions = new EndlessOptions();
	public WaveSounds waveSounds = new WaveSounds();
	/// <summary>
	/// An index into waveSounds.backgroundMusic; a change starts that music.
	/// </summary>
	public int backgroundMusic = 0;

	private int playingMusic = -1;
	private bool started = false;
	private List<SpawnedWave> waves = new List<SpawnedWave>();

	/// <summary>
	/// One wave as it runs: the enemies it spawned, each with the spawn it belongs to.
	/// </summary>
	class SpawnedWave {
		public int index;
		public bool spawning = true;
		public bool complete = false;
		public List<Properties> enemies = new List<Properties>();
		public List<int> spawns = new List<int>();

		public bool IsCleared () {
			if (spawning) {
				return false;
			}
			for (int i = 0; i < enemies.Count; i++) {
				Properties p = enemies[i];
				if (p && p.gameObject.activeSelf && p.SpawnCount == spawns[i] && p.IsAlive()) {
					return false;
				}
			}
			return true;
		}
	}

	public GameObject GetEnemyPrefabFromName (string name) {
		foreach (GameObject prefab in enemyPrefabs) {
			if (prefab && prefab.name == name) {
				return prefab;
			}
		}
		return null;
	}

	public void DeferredStart () {
		started = true;
		StartCoroutine(RunWaves());
	}

	void Update () {
		if (!started) {
			return;
		}
		if (backgroundMusic != playingMusic) {
			playingMusic = backgroundMusic;
			if (waveSounds.backgroundMusic != null && backgroundMusic >= 0 && backgroundMusic < waveSounds.backgroundMusic.Length) {
				AudioManager.Play(waveSounds.backgroundMusic[backgroundMusic]);
			}
		}
		foreach (SpawnedWave wave in waves) {
			if (!wave.complete && wave.IsCleared()) {
				wave.complete = true;
				Debug.Log("Wave " + (wave.index + 1) + " complete");
				GameEventArgs e = new GameEventArgs(eEventType.WAVE_COMPLETE);
				e.nParam1 = wave.index;
				EventsManager.SendEvent(e);
			}
		}
	}

	IEnumerator RunWaves () {
		if (options.Count == 0) {
			yield break;
		}
		int round = 0;
		do {
			for (int i = 0; i < options.Count; i++) {
				if (GameHandler.instance.LevelEnded) {
					yield break;
				}
				SpawnedWave wave = new SpawnedWave();
				wave.index = i;
				waves.Add(wave);
				Debug.Log("Wave " + (i + 1) + " of " + options.Count + (round > 0 ? " (round " + (round + 1) + ")" : string.Empty) + " starts");
				yield return StartCoroutine(SpawnWave(wave, options[i], round));
				if (waveStartOption == WaveStartOption.interval) {
					yield return new WaitForSeconds(secBetweenWaves);
				} else {
					while (!wave.complete || GameHandler.instance.enemiesAlive > 0) {
						yield return null;
					}
				}
			}
			round++;
		} while (waveMode == WaveMode.endless);

		while (!AllComplete() || GameHandler.instance.enemiesAlive > 0) {
			yield return null;
		}
		GameHandler.instance.Victory();
	}

	bool AllComplete () {
		foreach (SpawnedWave wave in waves) {
			if (!wave.complete) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Runs the wave's groups side by side and ends when all have spawned.
	/// </summary>
	IEnumerator SpawnWave (SpawnedWave wave, WaveOptions wo, int round) {
		int groups = Math.Min(wo.enemyPrefab.Count, wo.path.Count);
		List<Coroutine> running = new List<Coroutine>();
		for (int j = 0; j < groups; j++) {
			running.Add(StartCoroutine(SpawnGroup(wave, wo, j, round)));
		}
		foreach (Coroutine c in running) {
			yield return c;
		}
		wave.spawning = false;
	}

	IEnumerator SpawnGroup (SpawnedWave wave, WaveOptions wo, int j, int round) {
		yield return new WaitForSeconds(UnityEngine.Random.Range(wo.startDelayMin[j], wo.startDelayMax[j]));
		int count = wo.enemyCount[j] + (int)Increase(endlessOptions.increaseAmount, wo.enemyCount[j], round);
		for (int n = 0; n < count; n++) {
			if (GameHandler.instance.LevelEnded) {
				yield break;
			}
			if (n > 0) {
				yield return new WaitForSeconds(UnityEngine.Random.Range(wo.delayBetweenMin[j], wo.delayBetweenMax[j]));
			}
			PathManager path = wo.path[j];
			GameObject enemy = PoolManager.Pools["Enemies"].Spawn(wo.enemyPrefab[j], path.waypoints[0].position, Quaternion.identity);
			Properties props = enemy.GetComponent<Properties>();
			float factor = GameHandler.instance.levelDifficultyFactor;
			props.maxhealth = (wo.enemyHP[j] + Increase(endlessOptions.increaseHP, wo.enemyHP[j], round)) * factor;
			props.health = props.maxhealth;
			props.shield = (wo.enemySH[j] + Increase(endlessOptions.increaseSH, wo.enemySH[j], round)) * factor;
			TweenMove move = enemy.GetComponent<TweenMove>();
			move.speed = wo.enemySpeed[j];
			move.pathContainer = path;
			GameHandler.instance.enemiesAlive++;
			wave.enemies.Add(props);
			wave.spawns.Add(props.SpawnCount);
			Debug.Log("Spawned " + enemy.name + " on " + path.waypoints[0].name);
		}
	}

	/// <summary>
	/// The endless increase of a value after round rounds: a fixed amount, or a percentage of the
	/// base value, per round.
	/// </summary>
	float Increase (EndlessOptions.Setting setting, float baseValue, int round) {
		if (!setting.enabled || round == 0) {
			return 0.0f;
		}
		float perRound = setting.type == TDValue.percentual ? baseValue * setting.value / 100.0f : setting.value;
		return perRound * round;
	}
}
