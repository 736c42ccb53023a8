// The host: starts the player on a scene, then reads one command a line from standard input until EOF.
using System;
using System.IO;
using UnityEngine;

public static class Program {
	/// <summary>
	/// "--data path" sets the save folder and "--url url" the absolute URL. Anything else is the
	/// scene name, and the last one wins; a flag with no value after it is taken as a scene name.
	/// </summary>
	public static int Main(string[] args) {
		string scene = "MainMenu";
		Engine.PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "td-host");
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) Engine.PersistentDataPath = args[++i];
			else if (args[i] == "--url" && i + 1 < args.Length) Engine.AbsoluteURL = args[++i];
			else scene = args[i];
		}
		Scenes.RegisterAll();
		Console.WriteLine("> start " + scene);
		if (!Engine.LoadSceneNow(scene)) Console.WriteLine("scene " + scene + " is not registered");
		Commands commands = new Commands(Console.Out);
		for (string line; (line = Console.In.ReadLine()) != null; ) {
			// Blank lines and lines starting with # are skipped.
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			commands.Run(line);
			if (Engine.QuitRequested) break;
		}
		// Prefs are saved both at EOF and on quit.
		PlayerPrefs.Save();
		return 0;
	}
}
