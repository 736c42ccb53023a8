using UnityEngine;
using System.Collections;

/// <summary>
/// A menu panel: Show activates it and fades it in, Hide fades it out and then deactivates it,
/// both over fadeDuration seconds, or at once when instant.
/// </summary>
public class UIWindow : MonoBehaviour {
	public float fadeDuration = 0.25f;
	private float alpha = 1f;

	public void Show(bool instant) {
		StopAllCoroutines();
		gameObject.SetActive(true);
		alpha = instant ? 1f : 0f;
		if (!instant) {
			StartCoroutine(Fade(1f, false));
		}
	}

	public void Hide(bool instant) {
		StopAllCoroutines();
		if (instant || !gameObject.activeInHierarchy) {
			alpha = 0f;
			gameObject.SetActive(false);
			return;
		}
		StartCoroutine(Fade(0f, true));
	}

	IEnumerator Fade(float target, bool deactivate) {
		float start = alpha;
		for (float t = 0f; t < fadeDuration; t += Time.deltaTime) {
			alpha = Mathf.Lerp(start, target, t / fadeDuration);
			yield return null;
		}
		alpha = target;
		if (deactivate) {
			gameObject.SetActive(false);
		}
	}
}
