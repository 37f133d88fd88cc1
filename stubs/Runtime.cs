// Stand-in for the Unity engine's runtime services (UnityEngine): time, input, screen, log,
// scene loading, saved preferences, resources and random numbers.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return Engine.FrameTime; } }
		public static float timeScale = 1f;
	}

	public enum KeyCode
	{
		Escape,
		LeftControl
	}

	/// <summary>Keys and axes are set from outside; a key goes down for one frame and up the frame it is released.</summary>
	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static void SetKey(string name, bool pressed)
		{
			if (pressed ? held.Add(name) : held.Remove(name)) (pressed ? down : up).Add(name);
		}

		public static void SetAxis(string name, float value) { axes[name] = value; }

		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key.ToString()); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }

		public static float GetAxis(string name)
		{
			float v;
			return axes.TryGetValue(name, out v) ? v : 0f;
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		internal static void Clear()
		{
			held.Clear();
			EndFrame();
			axes.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 800 by 480 in this stub, while Unity reports the real window
		/// size.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public class AsyncOperation
	{
		internal string scene;

		public float progress;
		public bool allowSceneActivation = true;
		public bool isDone;
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.pendingLoad = name; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { scene = name };
			Engine.loads.Add(op);
			return op;
		}

		public static void Quit()
		{
			if (!Engine.quit) Console.WriteLine("[quit]");
			Engine.quit = true;
		}
	}

	/// <summary>Kept in PlayerPrefs.txt beside the program, so values last between runs.</summary>
	public static class PlayerPrefs
	{
		static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(path))
						foreach (var line in File.ReadAllLines(path))
						{
							var kv = line.Split('=');
							values[kv[0]] = int.Parse(kv[1]);
						}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			// Every SetInt and DeleteAll rewrites the file at once; Unity holds changes until Save
			// or quit.
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in values) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(path, lines);
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Not Unity API: the host registers what would lie in a Resources folder.</summary>
		public static void Add(string path, Object asset)
		{
			var go = asset as GameObject;
			if (go != null) Engine.Prefab(go);
			assets[path] = asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			Object o;
			return assets.TryGetValue(path, out o) ? o as T : null;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

		public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
	}
}
