// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// Debug, Application, Screen, Input, Camera, Font, Animation, enums and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Engine.Log(Text(message)); }
		/// <summary>
		/// The context argument is ignored in this stub; Unity uses it to link the console message
		/// to that object.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.Log("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Log("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e)
		{
			Engine.Logged.Add("Exception: " + e.GetType().Name + ": " + e.Message);
			Console.Error.WriteLine(e);
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
		Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		static SystemLanguage? mLanguage;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// Always Android and never the editor in this stub, whatever the host, where Unity reports
		/// the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static void Quit() { Engine.Quit(); }
		/// <summary>
		/// Only logs the URL in this stub; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }

		// From the environment variable LANG unless set.
		public static SystemLanguage systemLanguage
		{
			get
			{
				if (mLanguage.HasValue) return mLanguage.Value;
				string l = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
				// Only these six LANG prefixes are recognised in this stub, and anything else
				// gives Unknown, where Unity reads the device's own language setting.
				string[] codes = { "ru", "en", "de", "uk", "pt", "es" };
				SystemLanguage[] langs = { SystemLanguage.Russian, SystemLanguage.English, SystemLanguage.German, SystemLanguage.Ukrainian, SystemLanguage.Portuguese, SystemLanguage.Spanish };
				for (int i = 0; i < codes.Length; i++) if (l.StartsWith(codes[i])) return langs[i];
				return SystemLanguage.Unknown;
			}
			set { mLanguage = value; }
		}

		internal static void ResetState()
		{
			mLanguage = null;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, writable sizes in this stub rather than the real display size that Unity reports.
		/// </summary>
		public static int width = 720, height = 1280;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319, Mouse0 = 323
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		// Stand-in: the key reads as pressed during the next frame.
		public static void SimulateKeyDown(KeyCode key) { pending.Add(key); }
		internal static void BeginFrame() { down.Clear(); down.UnionWith(pending); pending.Clear(); }
		internal static void EndFrame() { down.Clear(); }
		internal static void Clear() { pending.Clear(); down.Clear(); }
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool orthographic;
		public float orthographicSize = 5f, depth;
		public int cullingMask = -1;

		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		// The camera tagged "MainCamera", else the first enabled one.
		public static Camera main
		{
			get
			{
				// Unity returns null when no enabled camera is tagged MainCamera; the fallback to
				// the first enabled camera belongs to this stub only.
				Camera first = null;
				foreach (GameObject g in Engine.objects)
				{
					if (g.destroyed || !g.activeInHierarchy) continue;
					Camera c = g.GetComponent<Camera>();
					if ((object)c == null || !c.enabled) continue;
					if (g.tag == "MainCamera") return c;
					if ((object)first == null) first = c;
				}
				return first;
			}
		}

		// Orthographic mapping: world (pos +- orthoSize * aspect, pos +- orthoSize) onto the camera rect.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			// Always an orthographic mapping in this stub, whatever the orthographic flag says,
			// and the camera's rotation is ignored, unlike Unity's projection.
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (orthographicSize * aspect) * 0.5f + 0.5f, (p.y - c.y) / orthographicSize * 0.5f + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Rect r = pixelRect;
			return ViewportToWorldPoint(new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z));
		}
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public struct CharacterInfo
	{
		public int index, size;
		public float width;
		public FontStyle style;
	}

	public class Font : Object
	{
		readonly HashSet<(char, int, FontStyle)> requested = new HashSet<(char, int, FontStyle)>();
		public Font() { }
		public Font(string name) { this.name = name; }
		// Remembers the characters asked for; GetCharacterInfo answers for those.
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
		{
			foreach (char ch in characters) requested.Add((ch, size, style));
		}
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
		{
			// The width is always half the size in this stub, not a real glyph metric as in Unity.
			info = new CharacterInfo { index = ch, size = size, style = style, width = size * 0.5f };
			return requested.Contains((ch, size, style));
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	// Plays on the scaled clock: isPlaying until the clip's length has passed.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		double end = -1;
		public bool isPlaying { get { return live && Engine.time < end; } }
		public bool Play() { if ((object)clip == null) return false; end = Engine.time + clip.length; return true; }
		public bool Play(string animation) { return (object)clip != null && clip.name == animation && Play(); }
		public void Stop() { end = -1; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t0) { m_Type0 = t0; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
		public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
	}
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
}
