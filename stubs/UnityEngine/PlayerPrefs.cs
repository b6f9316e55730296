// Stand-in for the game engine's API: PlayerPrefs, kept in memory and saved to a file under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		/// <summary>Values as saved: read from the file at first use.</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var p in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
					{
						string v = p.Value.Substring(2);
						values[p.Key] = p.Value[0] == 'i' ? int.Parse(v, CultureInfo.InvariantCulture)
							: p.Value[0] == 'f' ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}
		internal static void Clear()
		{
			values = null;
			if (File.Exists(FilePath)) File.Delete(FilePath);
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			var data = new Dictionary<string, string>();
			foreach (var p in Values)
				data[p.Key] = (p.Value is int ? "i:" : p.Value is float ? "f:" : "s:") + (p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
		}
	}
}
