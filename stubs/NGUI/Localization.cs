// Stand-in for NGUI (Unity UI library): own code written from the game's callers. It draws nothing.
// Localization: `key = value` lines from Resources/<language>.txt; UILocalize shows a key's text on its label.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string> mDict = new Dictionary<string, string>();
	static string mLanguage;

	// Setting it loads the language's file and sends OnLocalize to every active object.
	public static string language
	{
		get { return mLanguage; }
		set
		{
			TextAsset asset = string.IsNullOrEmpty(value) ? null : Resources.Load(value, typeof(TextAsset)) as TextAsset;
			if (asset == null) { Debug.LogWarning("Localization: no Resources/" + value + ".txt"); return; }
			mLanguage = value;
			mDict = Parse(asset.text);
			foreach (Transform t in Object.FindObjectsOfType<Transform>())
				if (t.parent == null) t.gameObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//")) continue;
			d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return d;
	}

	// The text for key in the current language, or the key itself.
	public static string Get(string key)
	{
		string v;
		return key != null && mDict.TryGetValue(key, out v) ? v : key;
	}
}

// Sets its UILabel's text to the localized `key` (the label's own text when key is empty).
public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() { OnLocalize(); }

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = Localization.Get(key);
	}
}
