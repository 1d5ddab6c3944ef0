// Stand-in for UnityEngine.PlayerPrefs: int and string values kept in playerprefs.json in
// Application.persistentDataPath, read on first use and written after each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		static Dictionary<string, object> dt_Prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (dt_Prefs == null)
				{
					dt_Prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (KeyValuePair<string, JsonElement> kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
						{
							if (kv.Value.ValueKind == JsonValueKind.Number) dt_Prefs[kv.Key] = kv.Value.GetInt32();
							else if (kv.Value.ValueKind == JsonValueKind.String) dt_Prefs[kv.Key] = kv.Value.GetString();
						}
					}
				}
				return dt_Prefs;
			}
		}

		// Runtime.Reset: read the file again from the current data folder on next use.
		internal static void Reload() { dt_Prefs = null; }

		static void Write() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Prefs.Remove(key)) Write();
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Prefs.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Prefs.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			Write();
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value ?? string.Empty;
			Write();
		}
	}
}
