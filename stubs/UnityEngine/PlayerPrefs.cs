// Stand-in for Unity's PlayerPrefs: keys kept in memory, loaded lazily from and saved to
// PlayerPrefs.json in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Reload() { data = null; }

		static Dictionary<string, object> Data
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return data;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						JsonElement v = p.Value.GetProperty("v");
						string t = p.Value.GetProperty("t").GetString();
						data[p.Name] = t == "i" ? (object)v.GetInt32() : t == "f" ? (object)v.GetSingle() : v.GetString();
					}
				return data;
			}
		}

		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }

		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Data.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		/// <summary>
		/// Nothing reaches the file unless Save is called; Unity also writes prefs when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			Dictionary<string, object> o = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> kv in Data)
				o[kv.Key] = new Dictionary<string, object> { { "t", kv.Value is int ? "i" : kv.Value is float ? "f" : "s" }, { "v", kv.Value } };
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(o, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
