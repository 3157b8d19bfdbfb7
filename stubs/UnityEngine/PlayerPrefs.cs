// Stand-in for UnityEngine.PlayerPrefs: int/float/string values kept in playerprefs.json under
// Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string storePath;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Values
		{
			get
			{
				if (store == null || storePath != FilePath)
				{
					storePath = FilePath;
					store = File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath)) : new Store();
				}
				return store;
			}
		}

		/// <summary>Forgets the values read (EngineLoop.Reset); the file stays.</summary>
		internal static void Unload() { store = null; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		/// <summary>
		/// Each change is written to disk at once here. Unity keeps changes in memory until Save or
		/// a clean quit.
		/// </summary>
		static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteKey(key); d[key] = value; Save(); }
		static T Get<T>(Dictionary<string, T> d, string key, T defaultValue) { T v; return d.TryGetValue(key, out v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Set(Values.ints, key, value); }
		public static void SetFloat(string key, float value) { Set(Values.floats, key, value); }
		public static void SetString(string key, string value) { Set(Values.strings, key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(Values.ints, key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(Values.floats, key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(Values.strings, key, defaultValue); }
		public static bool HasKey(string key) { return Values.ints.ContainsKey(key) || Values.floats.ContainsKey(key) || Values.strings.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.ints.Remove(key) | Values.floats.Remove(key) | Values.strings.Remove(key)) Save();
		}

		public static void DeleteAll() { store = new Store(); Save(); }
	}
}
