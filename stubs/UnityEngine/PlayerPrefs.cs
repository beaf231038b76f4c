// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// PlayerPrefs kept in a JSON file: path from env GAME_PREFS, else prefs.txt beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true, WriteIndented = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
		};
		static Store store;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_PREFS");
				return string.IsNullOrEmpty(p) ? Path.Combine(AppContext.BaseDirectory, "prefs.txt") : p;
			}
		}

		static Store S
		{
			get
			{
				if (store != null) return store;
				store = new Store();
				try
				{
					// The file is read only on first use; a missing file, a JSON null or a read
					// error leaves an empty store, the last with a warning.
					if (File.Exists(FilePath)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) ?? new Store();
				}
				catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
				return store;
			}
		}

		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

		public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value ?? ""; }
		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); }
		/// <summary>
		/// Only the loaded copy is emptied; the file keeps its keys until Save writes over it.
		/// </summary>
		public static void DeleteAll() { store = new Store(); }

		public static void Save()
		{
			string p = FilePath, dir = Path.GetDirectoryName(Path.GetFullPath(p));
			Directory.CreateDirectory(dir);
			File.WriteAllText(p, JsonSerializer.Serialize(S, options));
		}

		// Forgets what is loaded: the next access reads the file again.
		internal static void Drop() { store = null; }
	}
}
