// Stand-in for the Unity engine's PlayerPrefs: a real store kept in a file under
// Application.persistentDataPath, so settings outlive a run.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> store;
		static bool dirty;

		static string File { get { return Path.Combine(Host.PersistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string[]> Store
		{
			get
			{
				if (store == null)
					store = System.IO.File.Exists(File)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(File))
						: new Dictionary<string, string[]>();
				return store;
			}
		}
		internal static void Reload() { store = null; dirty = false; }
		internal static void Flush()
		{
			if (!dirty) return;
			dirty = false;
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Store));
		}

		static void Put(string key, string type, string value) { Store[key] = new[] { type, value }; dirty = true; }
		static string Get(string key, string type) { return Store.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null; }

		public static void SetInt(string key, int value) { Put(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Put(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Put(key, "s", value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Store.Remove(key)) dirty = true; }
		public static void DeleteAll() { Store.Clear(); dirty = true; }
		public static void Save() { dirty = true; Flush(); }
	}
}
