// Stand-in for Unity's UnityEngine.PlayerPrefs: the values live in one file, playerprefs.json under
// Application.persistentDataPath, read on first use and written on every Set and on Save (so a crash keeps them).
// Hook: PlayerPrefs.Reload() drops the values held in memory, so the next read comes from the file again.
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
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true };
		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Values
		{
			get
			{
				if (store == null)
				{
					string path = FilePath;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : null;
					store = store ?? new Store();
					store.ints = store.ints ?? new Dictionary<string, int>();
					store.strings = store.strings ?? new Dictionary<string, string>();
				}
				return store;
			}
		}

		public static void Reload()
		{
			store = null;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values.strings.Remove(key);
			Values.ints[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Values.ints.Remove(key);
			Values.strings[key] = value ?? "";
			Save();
		}

		public static void Save()
		{
			string path = FilePath;
			string temp = path + ".tmp";
			File.WriteAllText(temp, JsonSerializer.Serialize(Values, options));
			File.Move(temp, path, true);
		}
	}
}
