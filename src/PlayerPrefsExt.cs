/*
 * Static pass-through to Unity's PlayerPrefs, so all saved values go through one class. The
 * one-argument getters return 0 or an empty string for missing keys.
 */
using UnityEngine;

/// <summary>
/// The game's access to saved values; a thin layer over PlayerPrefs.
/// </summary>
public static class PlayerPrefsExt
{
	public static int GetInt(string key) { return PlayerPrefs.GetInt(key, 0); }
	public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
	public static string GetString(string key) { return PlayerPrefs.GetString(key, string.Empty); }
	public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
	/// <summary>
	/// Set calls change values in memory, and Save writes them to disk; otherwise PlayerPrefs
	/// writes them on quit.
	/// </summary>
	public static void Save() { PlayerPrefs.Save(); }
}
