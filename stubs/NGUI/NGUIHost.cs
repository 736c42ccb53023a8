// Not an NGUI type: the host's bridge to the NGUI stand-in. It clicks, slides and drags by hierarchy path, and lists labels, buttons, sliders and items.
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

	// The active labels with their text, the active buttons, sliders and clickable or draggable items, in hierarchy order.
	// Siblings that share a name are told apart by an index, as in "ItemIcon(Clone)[1]".
	public static IEnumerable<string> Describe() {
		foreach (Transform root in Roots())
			foreach (string line in Describe(root, Step(root, Roots()))) yield return line;
	}

	static IEnumerable<string> Describe(Transform t, string path) {
		if (!t.gameObject.activeInHierarchy) yield break;
		UILabel label = t.GetComponent<UILabel>();
		if (label && label.enabled) yield return "label " + path + " '" + label.text.Replace("\n", "\\n") + "'";
		UIButton button = t.GetComponent<UIButton>();
		if (button) yield return "button " + path + (button.enabled ? string.Empty : " (disabled)");
		UISlider slider = t.GetComponent<UISlider>();
		if (slider) yield return "slider " + path + " " + slider.value.ToString("0.###", CultureInfo.InvariantCulture);
		if (!button && (t.GetComponent<UIEventListener>() || t.GetComponent<UIDragDropItem>()))
			yield return "item " + path + " at " + Format(t.position);
		List<Transform> children = t.Cast<Transform>().ToList();
		foreach (Transform child in children)
			foreach (string line in Describe(child, path + "/" + Step(child, children))) yield return line;
	}

	static List<Transform> Roots() {
		return Engine.SceneObjects().Where(g => g.transform.parent == null).Select(g => g.transform).ToList();
	}

	// The object's name, with its index among same-named siblings when it shares the name.
	static string Step(Transform t, List<Transform> siblings) {
		List<Transform> same = siblings.Where(s => s.name == t.name).ToList();
		return same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
	}

	// Finds the object at a path such as "UI Root (2D)/MainPanel/PlayButton", inactive ones too, preferring an active one.
	// A step "Name[i]" takes the i-th of the same-named siblings.
	static GameObject Locate(string path, out string problem) {
		string[] parts = path.Trim('/').Split('/');
		List<List<Transform>> groups = new List<List<Transform>> { Roots() };
		List<Transform> found = new List<Transform>();
		for (int i = 0; i < parts.Length; i++) {
			string name = parts[i];
			int index = -1;
			int open = name.LastIndexOf('[');
			if (name.EndsWith("]") && open > 0 && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out index))
				name = name.Substring(0, open);
			else index = -1;
			found = groups.SelectMany(g => {
				List<Transform> same = g.Where(t => t.name == name).ToList();
				return index < 0 ? same : same.Skip(index).Take(1).ToList();
			}).ToList();
			groups = found.Select(t => t.Cast<Transform>().ToList()).ToList();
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
