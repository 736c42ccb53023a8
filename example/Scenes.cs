// The scenes and prefabs, built the way Unity's editor would have saved them: scene content only.
using UnityEngine;

public static class Scenes {
	public static void RegisterAll() {
	}
}
