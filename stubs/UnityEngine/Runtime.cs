/*
 * Stand-in for the game engine's runtime services (UnityEngine): time, input (keys, axes, tilt,
 * touches, gamepads, all fed by the host), screen, device facts, application and scene loading,
 * downloads, logging, PlayerPrefs kept in a file so that launches count, and Resources (text assets
 * read from the game's Resources folder, prefabs from builders the host registers). Not the engine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1;
		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
		internal static void Reset() { time = deltaTime = 0; timeScale = 1; }
	}

	public enum KeyCode { None, Escape, Return, Space, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touch_list = new List<Touch>();
		/// <summary>Tilt of the device, set by the host.</summary>
		public static Vector3 acceleration;
		/// <summary>Names of the connected gamepads, set by the host.</summary>
		public static string[] joysticks = new string[0];

		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
		public static string[] GetJoystickNames() { return joysticks.ToArray(); }
		public static Touch[] touches { get { return touch_list.ToArray(); } }

		// Host side: what the player does this frame.
		public static void PressKey(KeyCode k) { down.Add(k); }
		public static void SetAxis(string name, float v) { axes[name] = v; }
		/// <summary>Puts a finger down, moves it, or (phase Ended) lifts it.</summary>
		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			touch_list.Clear();
			touch_list.Add(new Touch { fingerId = 0, position = position, phase = phase });
		}

		internal static void EndFrame()
		{
			down.Clear();
			for (int i = touch_list.Count - 1; i >= 0; i--)
			{
				Touch t = touch_list[i];
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) touch_list.RemoveAt(i);
				else { t.phase = TouchPhase.Stationary; touch_list[i] = t; }
			}
		}
		internal static void Reset()
		{
			down.Clear();
			axes.Clear();
			touch_list.Clear();
			acceleration = Vector3.zero;
			joysticks = new string[0];
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		/// <summary>Memory in MB: this machine's unless the host sets it.</summary>
		public static int systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}

	public enum SystemLanguage { English, French, German, Italian, Spanish, Portuguese, Russian, Unknown }

	public static class Application
	{
		public static int targetFrameRate;
		/// <summary>This machine's language unless the host sets it.</summary>
		public static SystemLanguage systemLanguage = FromCulture(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
		public static readonly List<string> opened_urls = new List<string>();
		public static bool quit_requested;

		static SystemLanguage FromCulture(string code)
		{
			switch (code)
			{
				case "en": return SystemLanguage.English;
				case "fr": return SystemLanguage.French;
				case "de": return SystemLanguage.German;
				case "it": return SystemLanguage.Italian;
				case "es": return SystemLanguage.Spanish;
				case "pt": return SystemLanguage.Portuguese;
				case "ru": return SystemLanguage.Russian;
				default: return SystemLanguage.Unknown;
			}
		}

		public static void OpenURL(string url) { opened_urls.Add(url); Debug.Log("open URL " + url); }
		public static void Quit() { quit_requested = true; }
		/// <summary>Loads the scene at the end of this frame.</summary>
		public static void LoadLevel(string name) { Engine.QueueLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoadAsync(name); }
		internal static void Reset() { opened_urls.Clear(); quit_requested = false; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}

	/// <summary>A download. There is no network here: every request ends at once with a blank
	/// picture and no text.</summary>
	public class WWW
	{
		public WWW(string url) { }
		public bool isDone { get { return true; } }
		public Texture2D texture { get { return new Texture2D(64, 64); } }
	}

	public static class Debug
	{
		/// <summary>Where log lines go; the host prints them.</summary>
		public static Action<string> output = line => Console.WriteLine(line);
		public static void Log(object message) { output?.Invoke("log: " + message); }
		public static void LogError(object message) { output?.Invoke("error: " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	/// <summary>Player settings, kept in a text file (one "type key value" line each) so that they
	/// outlive the process.</summary>
	public static class PlayerPrefs
	{
		static string file_path = Environment.GetEnvironmentVariable("TRUCKGAME_PREFS")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "truckgame", "playerprefs.txt");
		static Dictionary<string, object> values;
		static bool dirty;

		public static string path
		{
			get { return file_path; }
			set { file_path = value; values = null; dirty = false; }
		}

		static Dictionary<string, object> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, object>();
			if (!File.Exists(file_path)) return values;
			foreach (string line in File.ReadAllLines(file_path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Uri.UnescapeDataString(p[1]);
				if (p[0] == "i") values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
				else if (p[0] == "f") values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
				else values[key] = Uri.UnescapeDataString(p[2]);
			}
			return values;
		}

		static T Get<T>(string key, T fallback) { return Values().TryGetValue(key, out object v) && v is T t ? t : fallback; }
		static void Set(string key, object v) { Values()[key] = v; dirty = true; }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void Save() { dirty = true; Flush(); }
		/// <summary>Host side: every stored setting.</summary>
		public static IEnumerable<KeyValuePair<string, object>> entries { get { return Values().ToList(); } }

		internal static void Flush()
		{
			if (!dirty) return;
			dirty = false;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file_path)));
			File.WriteAllLines(file_path, Values().Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				(kv.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>Folder of the text assets: the game's Resources folder, copied beside the
		/// program.</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

		/// <summary>Host side: the builder of the prefab that Load(path) returns.</summary>
		public static void Register(string path, Func<GameObject> build)
		{
			builders[path] = build;
			assets.Remove(path);
		}

		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out GameObject asset)) return asset;
			if (builders.TryGetValue(path, out Func<GameObject> build))
			{
				asset = Engine.Prefab(build);
				asset.name = path.Split('/').Last();
				assets[path] = asset;
				return asset;
			}
			string file = Path.Combine(root, path + ".txt");
			return File.Exists(file) ? new TextAsset { name = path.Split('/').Last(), text = File.ReadAllText(file) } : null;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
	}
}
