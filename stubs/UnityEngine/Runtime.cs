// Stand-in for Unity's Time, Screen, Input, Application, Debug, Handheld, Resources, JsonUtility and
// PlayerPrefs. Time follows UnityEngine.Host's frames; PlayerPrefs persist to a JSON file under
// Application.persistentDataPath; JsonUtility hands on to System.Text.Json (public fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeScale { get; set; } = 1f;
		internal static void Advance(float dt) { deltaTime = dt * timeScale; time += deltaTime; }
		internal static void Reset() { deltaTime = 0; time = 0; timeScale = 1f; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}

	/// <summary>Mouse state set by the host: a press or release counts for the next frame only.</summary>
	public static class Input
	{
		static bool down, up;
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static void PressMouse(Vector3 position) { mousePosition = position; down = true; }
		public static void ReleaseMouse(Vector3 position) { mousePosition = position; up = true; }
		internal static void EndFrame() { down = false; up = false; }
		internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		static string dataPath;
		public static readonly List<string> openedURLs = new List<string>();
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>The game assembly's version, as the build sets it.</summary>
		public static string version => Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetName().Name == "Game")?.GetName().Version?.ToString(3) ?? "";

		/// <summary>A per-user folder by default (the local application data folder), or what the host set.</summary>
		public static string persistentDataPath => dataPath ??
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DuelGame");

		internal static void SetDataPath(string path) { dataPath = path; PlayerPrefs.Reload(); }
		public static void OpenURL(string url) => openedURLs.Add(url);
		internal static void ResetState() { openedURLs.Clear(); targetFrameRate = -1; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class Handheld
	{
		public static int vibrations { get; private set; }
		public static void Vibrate() => vibrations++;
	}

	public static class Resources
	{
		/// <summary>Loads a text asset shipped in the output's Resources folder (any extension).</summary>
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) return null;
			foreach (var file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			return null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	/// <summary>No remote configuration server here: no key is ever set, so every key answers 0 as in Unity.</summary>
	public static class RemoteSettings
	{
		public static float GetFloat(string key) => 0f;
	}

	/// <summary>Key-value prefs kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return values;
			}
		}

		static void Write()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
		}

		internal static void Reload() => values = null;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetString(string key, string value) { Values[key] = value; Write(); }
		public static void DeleteAll() { Values.Clear(); Write(); }
	}
}
