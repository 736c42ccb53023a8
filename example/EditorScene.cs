// The level editor scene LE_TDEditor and its prefabs.
using UnityEngine;

public static partial class Scenes {
	static void RegisterEditor() {
	}
}
