// Stand-in for iTween: ScaleTo tweens localScale frame by frame after its delay, and Stop ends an object's tweens.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	string m_type;
	Vector3 m_from, m_to;
	float m_time, m_delay, m_elapsed;
	bool m_running, m_stopped;

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.m_type = "scale";
		tween.m_to = (Vector3)args["scale"];
		tween.m_time = Seconds(args, "time", 1f);
		tween.m_delay = Seconds(args, "delay", 0f);
	}

	public static void Stop(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
	}

	static float Seconds(Hashtable args, string key, float fallback) {
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void Dispose() {
		m_stopped = true;
		m_running = false;
		Destroy(this);
	}

	// Linear easing. When a tween begins it ends the other running tweens of its kind on the object, as iTween does.
	void Update() {
		if (m_stopped) return;
		if (!m_running) {
			m_delay -= Time.deltaTime;
			if (m_delay > 0f) return;
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.m_running && other.m_type == m_type) other.Dispose();
			m_from = transform.localScale;
			m_running = true;
		}
		m_elapsed += Time.deltaTime;
		float done = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		transform.localScale = Vector3.Lerp(m_from, m_to, done);
		if (done >= 1f) Dispose();
	}
}
