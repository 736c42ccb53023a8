// Not an NGUI type: the host's bridge to the NGUI stand-in. It clicks, slides and drags by hierarchy path, and lists labels and buttons.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class NGUIHost {
	// Sends a click to the object at the path, as NGUI's camera sends OnClick to the object under the pointer.
	public static string Click(string path) {
		GameObject go = Locate(path, out string problem);
		if (go == null) return problem;
		UIButton button = go.GetComponent<UIButton>();
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (!button && !listener) return path + " is not a button";
		if (button && !button.enabled) return path + " is disabled";
		UIButton.current = button;
		try {
			if (button) EventDelegate.Execute(button.onClick);
			if (listener && listener.onClick != null) Guard(() => listener.onClick(go));
		} finally { UIButton.current = null; }
		return "clicked " + path;
	}

	public static string Slide(string path, float value) {
		GameObject go = Locate(path, out string problem);
		if (go == null) return problem;
		UISlider slider = go.GetComponent<UISlider>();
		if (!slider) return path + " is not a slider";
		if (!slider.enabled) return path + " is disabled";
		slider.value = value;
		EventDelegate.Execute(slider.onChange);
		return "slid " + path + " to " + slider.value.ToString("0.###", CultureInfo.InvariantCulture);
	}

	public static string Drag(string path, Vector3 worldPosition) {
		GameObject go = Locate(path, out string problem);
		if (go == null) return problem;
		UIDragDropItem item = go.GetComponent<UIDragDropItem>();
		if (!item) return path + " is not a drag item";
		if (!item.enabled) return path + " is disabled";
		Guard(() => item.DragTo(worldPosition));
		return "dragged " + path + " to " + Format(worldPosition);
	}

	// The active labels with their text and the active buttons, in hierarchy order.
	public static IEnumerable<string> Describe() {
		foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null))
			foreach (string line in Describe(root.transform, root.name)) yield return line;
	}

	static IEnumerable<string> Describe(Transform t, string path) {
		if (!t.gameObject.activeInHierarchy) yield break;
		UILabel label = t.GetComponent<UILabel>();
		if (label && label.enabled) yield return "label " + path + " '" + label.text.Replace("\n", "\\n") + "'";
		UIButton button = t.GetComponent<UIButton>();
		if (button) yield return "button " + path + (button.enabled ? string.Empty : " (disabled)");
		foreach (Transform child in t)
			foreach (string line in Describe(child, path + "/" + child.name)) yield return line;
	}

	// Finds the object at a path such as "UI Root (2D)/MainPanel/PlayButton", inactive ones too, preferring an active one.
	static GameObject Locate(string path, out string problem) {
		string[] parts = path.Trim('/').Split('/');
		List<Transform> found = Engine.SceneObjects().Where(g => g.transform.parent == null).Select(g => g.transform).ToList();
		for (int i = 0; i < parts.Length; i++) {
			found = found.Where(t => t.name == parts[i]).ToList();
			if (i + 1 < parts.Length) found = found.SelectMany(t => t.Cast<Transform>()).ToList();
		}
		GameObject go = found.Select(t => t.gameObject).FirstOrDefault(g => g.activeInHierarchy);
		problem = go != null ? null : found.Count > 0 ? path + " is inactive" : "no object " + path;
		return go;
	}

	static void Guard(Action action) {
		try { action(); } catch (Exception e) { Messages.LogException(e); }
	}

	static string Format(Vector3 v) {
		return string.Join(" ", new[] { v.x, v.y, v.z }.Select(f => f.ToString("0.###", CultureInfo.InvariantCulture)));
	}
}
