/*
 * Starts each test from a reset engine, cleared preferences and a fixed random seed, then enters a
 * scene, capturing console output as a string. Lookups find named buttons, the player's tank and
 * AI tanks by side. Tests run one at a time because Console.Out and the engine are shared statics.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene of the host example afresh and plays commands on it.</summary>
static class Play
{
	public static int seed = 7;

	public static string Load(string scene, params string[] prefs)
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		// Takes key/value pairs: ("SoundEnabled", "0") stores 0; an odd count throws.
		for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetInt(prefs[i], int.Parse(prefs[i + 1]));
		UnityEngine.Random.InitState(seed);
		// A missing key reads as 1, so sound is on.
		Sounds.SoundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) > 0;
		Sounds.MusicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) > 0;
		Host.Setup();
		return Enter(scene);
	}

	/// <summary>Loads a scene as the game would, keeping what is saved.</summary>
	public static string Enter(string scene) { return Run(() => { Engine.Load(scene); Engine.Step(); }); }

	/// <summary>Runs the commands and returns what they printed.</summary>
	public static string Run(params string[] commands) { return Run(() => { foreach (var c in commands) Host.Execute(c); }); }

	public static string Run(Action action)
	{
		var old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { action(); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	public static T Find<T>(string name) where T : Component
	{
		// Null when nothing matches; the first match among duplicate names.
		return Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
	}

	public static bool Shown(string button) { return Find<UnityEngine.UI.Button>(button) != null; }

	/// <summary>
	/// Throws when no PlayerTank exists.
	/// </summary>
	public static Tank Player() { return Object.FindObjectsOfType<PlayerTank>()[0].tank; }

	public static Tank[] Side(bool friend)
	{
		return Object.FindObjectsOfType<CarAI>().Where(a => a.isFriend == friend).Select(a => a.tank).ToArray();
	}
}
