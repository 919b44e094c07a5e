// The start: plays the host's part for the boot scene. Usage: dotnet run --project example -- [SceneMode] [seconds]
using System;
using UnityEngine;

/// <summary>
/// Runs the boot scene without a real engine loop: parses the scene mode and run time, drives
/// frames itself, then prints what the scene set up.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// Enum.Parse ignores case here, so "menu" gives Menu; an unknown name throws.
		SceneMode mode = args.Length > 0 ? (SceneMode)Enum.Parse(typeof(SceneMode), args[0], true) : SceneMode.Menu;
		// The invariant culture makes "2.5" read as 2.5 seconds whatever the machine's locale.
		float fSeconds = args.Length > 1 ? float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) : 5f;

		EngineHost.Reset();
		GameObject go = new GameObject("EntryPoint");
		// Start runs on the first frame, so the mode is set before it.
		go.AddComponent<EntryPoint>().sceneMode = mode;

		Console.WriteLine("Boot in " + mode + " mode for " + fSeconds + " s");
		float fTime = 0f;
		// Time is simulated at a fixed 30 frames per second, so 5 seconds runs about 150 frames,
		// or fewer if the scene asks to quit.
		while (fTime < fSeconds && !EngineHost.QuitRequested)
		{
			EngineHost.Frame();
			fTime += 1f / 30f;
		}

		// This is read only after the frames have run, so the report shows what the boot left
		// behind.
		GameSingleton singleton = GameSingleton.Instance;
		GameContext context = singleton.context;
		Console.WriteLine("Loaded level: \"" + Application.loadedLevelName + "\"");
		Console.WriteLine("Save loaded: " + context.IsSaveDataLoaded() + " (" + Application.persistentDataPath + ")"
			+ ", player: " + (context.IsSaveDataLoaded() ? context.GetPlayerName() : "-"));
		Console.WriteLine("Loading screen: " + (singleton.loading != null) + ", race state: " + (singleton.gameState != null)
			+ ", music: " + DescribeMusic(context));
		Console.WriteLine("Quit requested: " + EngineHost.QuitRequested);
		return 0;
	}

	/// <summary>
	/// Gives the clip name of the first AudioSource on the context's object and whether it is
	/// playing, or "none" when there is no source or clip.
	/// </summary>
	private static string DescribeMusic(GameContext context)
	{
		AudioSource music = context.GetComponent<AudioSource>();
		return music != null && music.clip != null ? music.clip.name + (music.isPlaying ? " playing" : " stopped") : "none";
	}
}
