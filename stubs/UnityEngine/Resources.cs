// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// Resources: text files under Resources/ of the output folder, loaded as TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string mText;
		public TextAsset() : this("") { }
		public TextAsset(string text) { mText = text ?? ""; }
		public string text { get { return mText; } }
		public override string ToString() { return mText; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		// Resources/<path>.* (any extension); null when absent or when another type is asked.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, file + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == file)
					return new TextAsset(File.ReadAllText(f)) { name = file };
			return null;
		}
	}
}
