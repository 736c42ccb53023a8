// Test helper: a fresh player (engine state, scenes, prefabs and a temporary save folder) for each test.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Player : IDisposable {
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "td-test-" + Guid.NewGuid().ToString("N"));

	protected Player() {
		Engine.Reset();
		Engine.PersistentDataPath = DataDir;
		Scenes.RegisterAll();
	}

	// Starts the game the way the host does: the main menu scene, then a second of frames.
	protected void StartMenu() {
		Engine.LoadSceneNow("MainMenu");
		Engine.Run(1);
	}

	protected static bool Shown(string path) {
		GameObject go = GameObject.Find(path);
		return go != null && go.activeInHierarchy;
	}

	// Runs host commands and returns what they printed.
	protected string Run(params string[] lines) {
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Commands commands = new Commands(output);
			foreach (string line in lines) commands.Run(line);
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public void Dispose() {
		Engine.Reset();
		if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
	}
}
