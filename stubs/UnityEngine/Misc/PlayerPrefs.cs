// Stand-in for Unity's UnityEngine.PlayerPrefs: typed key/value pairs kept in playerprefs.json under Application.persistentDataPath (read on first use, written on every change).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> prefs;
		private static string loadedFrom;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

		/// <summary>Ints are kept as long, floats as double, as they come back from the file.</summary>
		private static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					prefs = File.Exists(loadedFrom) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new Dictionary<string, object>();
				}
				return prefs;
			}
		}

		private static void Set(string key, object value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) => Set(key, (long)value);
		public static void SetFloat(string key, float value) => Set(key, (double)value);
		public static void SetString(string key, string value) => Set(key, value);

		public static int GetInt(string key) => Prefs.TryGetValue(key, out object v) && v is long l ? (int)l : 0;
		public static float GetFloat(string key) => Prefs.TryGetValue(key, out object v) && v is double d ? (float)d : 0f;
		public static string GetString(string key) => Prefs.TryGetValue(key, out object v) && v is string s ? s : "";

		public static bool HasKey(string key) => Prefs.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			if (Prefs.Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		/// <summary>
		/// Unity keeps changes in memory until Save or application quit, but here every setter and
		/// deletion already writes the file, so an explicit Save only rewrites what is on disk.
		/// </summary>
		public static void Save()
		{
			string json = JsonConvert.SerializeObject(Prefs, Formatting.Indented);
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, json);
		}
	}
}
