// Stand-ins for Unity's Time, Debug, Application, Screen, Input and KeyCode, LayerMask and
// SystemLanguage: values and logging only (the clock is the Engine's simulated one).
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.clock; } }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// This gives the simulated Engine clock, the same value as time. Unity reports real
		/// elapsed time here instead.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.clock; } }
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Debug
	{
		static void Write(string line)
		{
			Engine.Log.Add(line);
			if (Engine.Echo) Console.Out.WriteLine(line);
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("WARNING: " + message); }
		public static void LogError(object message) { Write("ERROR: " + message); }
	}

	public enum SystemLanguage { English = 10, Norwegian = 27, Unknown = 42 }

	public static class Application
	{
		static string dataPath;
		public static bool quitRequested;
		public static string version = "1.0";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public static string persistentDataPath
		{
			get { return dataPath ?? (dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in")); }
			// Only this stub lets you set the path; in Unity it is read-only. Setting it clears
			// the cached PlayerPrefs, so they load lazily from the new folder.
			set { dataPath = value; PlayerPrefs.Reload(); }
		}
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); quitRequested = true; }
		public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot " + filename); }
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		static readonly System.Collections.Generic.HashSet<KeyCode> down = new System.Collections.Generic.HashSet<KeyCode>();
		// Host: the key counts as pressed (GetKeyDown) during the next frame.
		public static void PressKey(KeyCode key) { down.Add(key); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Reset() { down.Clear(); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public static class LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "NGUI" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(builtIn, layerName); }
	}
}
