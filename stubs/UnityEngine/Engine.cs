// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// Engine (stand-in only): runs frames on a simulated clock of 1/30 s, sends the messages, keeps the log.
// Time: the simulated clock.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// Both deltas are fixed steps of the simulated clock: deltaTime is timeScale/30 from the
		/// last Engine.Frame (1/30 before the first), and unscaledDeltaTime is always 1/30. Unity
		/// derives both from the measured length of the previous frame.
		/// </summary>
		public static float deltaTime { get { return (float)Engine.delta; } }
		public static float unscaledDeltaTime { get { return 1f / 30f; } }
		public static float time { get { return (float)Engine.time; } }
		/// <summary>
		/// Advances by 1/30 only inside Engine.Frame and returns to 0 on Engine.Reset, so it stands
		/// still within a frame; Unity's realtimeSinceStartup is a real clock that keeps moving
		/// within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
		public static float unscaledTime { get { return (float)Engine.realtime; } }
		public static int frameCount { get { return Engine.frame; } }
	}

	public static class Engine
	{
		public static readonly List<string> Logged = new List<string>();
		public static bool HasQuit;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Inv> invokes = new List<Inv>();
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static double time, realtime, delta = 1.0 / 30;
		internal static int frame;
		const double Eps = 1e-6;

		internal class Inv { public MonoBehaviour owner; public string method; public double due; }

		public static void Frame()
		{
			frame++;
			delta = Time.timeScale / 30.0;
			time += delta;
			realtime += 1.0 / 30;
			Input.BeginFrame();
			MonoBehaviour[] all = behaviours.ToArray();
			foreach (MonoBehaviour b in all)
				if (b.live && !b.started && !b.destroyed) { b.started = true; Send(b, "Start", null); }
			foreach (MonoBehaviour b in all) if (b.live && b.started && !b.destroyed) Send(b, "Update", null);

			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && frame >= c.frame && time + Eps >= c.until && (c.waitFor == null || c.waitFor.done)) Step(c);
			coroutines.RemoveAll(c => c.done);
			List<Inv> due = invokes.FindAll(i => i.due <= time + Eps);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (Inv i in due)
			{
				if (!invokes.Remove(i) || !i.owner || (object)i.owner.mGo == null || !i.owner.mGo.activeInHierarchy) continue;
				if (!Send(i.owner, i.method, null)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}

			foreach (MonoBehaviour b in all) if (b.live && b.started && !b.destroyed) Send(b, "LateUpdate", null);

			List<KeyValuePair<Object, double>> gone = destroys.FindAll(d => d.Value <= time + Eps);
			destroys.RemoveAll(d => d.Value <= time + Eps);
			foreach (KeyValuePair<Object, double> d in gone) DestroyNow(d.Key);
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds * 30);
			for (int i = 0; i < n && !HasQuit; i++) Frame();
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnApplicationPause", paused);
			if (paused) PlayerPrefs.Save();
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			HasQuit = true;
		}

		public static void Reset()
		{
			for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
			{
				foreach (GameObject g in objects.ToArray()) if ((object)g.transform.mParent == null) DestroyNow(g);
				objects.RemoveAll(g => g.destroyed);
			}
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			time = realtime = 0; delta = 1.0 / 30; frame = 0;
			Time.timeScale = 1;
			PlayerPrefs.Drop();
			Input.Clear();
			Screen.width = 720; Screen.height = 1280;
			Application.ResetState();
			Social.Clear();
			Logged.Clear();
			HasQuit = false;
		}

		internal static void Log(string line)
		{
			Logged.Add(line);
			Console.Error.WriteLine(line);
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		// The overloads of the most derived class that declares the name (any visibility).
		static MethodInfo[] Find(Type type, string name)
		{
			lock (methods)
			{
				MethodInfo[] r;
				if (methods.TryGetValue((type, name), out r)) return r;
				for (Type t = type; r == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					List<MethodInfo> l = new List<MethodInfo>();
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
					if (l.Count > 0) r = l.ToArray();
				}
				return methods[(type, name)] = r;
			}
		}

		// Calls the message on a script; the argument goes to a method with one parameter.
		internal static bool Send(Component c, string name, object arg)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo[] ms = Find(c.GetType(), name);
			if (ms == null) return false;
			MethodInfo m = ms[0];
			foreach (MethodInfo x in ms) if (x.GetParameters().Length == (arg == null ? 0 : 1)) { m = x; break; }
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				args = new[] { arg };
			}
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": " + e.Message); }
			return true;
		}

		// ---- activation ----
		// Brings the components of a tree in line with activeInHierarchy (Awake, OnEnable, OnDisable);
		// off forces everything off (used before destroying).
		internal static void Refresh(GameObject g, bool off)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (g.destroyed) return;
				if (!c.destroyed) UpdateComp(c, !off && g.activeInHierarchy);
			}
			foreach (Transform t in g.transform.children.ToArray())
			{
				if (g.destroyed) return;
				if (ReferenceEquals(t.mParent, g.transform) && !t.destroyed) Refresh(t.gameObject, off);
			}
		}

		internal static void UpdateComp(Component c, bool active)
		{
			if (active && !c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake", null);
				active = !c.destroyed && c.mGo.activeInHierarchy;
			}
			bool want = active && c.On && !c.destroyed;
			if (want != c.live)
			{
				c.live = want;
				Send(c, want ? "OnEnable" : "OnDisable", null);
				c.Live(want);
			}
			if (!active && c is MonoBehaviour)
				foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, c)) co.done = true;
		}

		// ---- coroutines ----
		internal static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || co.done) { co.done = true; return; }
			object y = co.routine.Current;
			co.frame = frame + 1;
			co.until = y is WaitForSeconds ? time + ((WaitForSeconds)y).seconds : 0;
			co.waitFor = y as Coroutine;
		}

		// ---- destroying ----
		internal static void DestroyNow(Object o)
		{
			if (Object.Dead(o)) return;
			GameObject g = o as GameObject;
			if ((object)g != null)
			{
				Refresh(g, true);
				if (g.destroyed) return;
				SendDestroy(g);
				Transform p = g.transform.mParent;
				if ((object)p != null) { p.children.RemoveAll(t => ReferenceEquals(t, g.transform)); g.transform.mParent = null; }
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component)
			{
				Component c = (Component)o;
				if ((object)c.mGo != null) UpdateComp(c, false);
				if (c.awoken) Send(c, "OnDestroy", null);
				Kill(c);
				if ((object)c.mGo != null) c.mGo.comps.RemoveAll(x => ReferenceEquals(x, c));
			}
			else o.destroyed = true;
		}

		static void SendDestroy(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) if (c.awoken && !c.destroyed) Send(c, "OnDestroy", null);
			foreach (Component c in g.comps) Kill(c);
			g.destroyed = true;
			foreach (Transform t in g.transform.children.ToArray()) if (!t.gameObject.destroyed) SendDestroy(t.gameObject);
		}

		static void Kill(Component c)
		{
			c.destroyed = true;
			c.live = false;
			if (!(c is MonoBehaviour)) return;
			foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, c)) co.done = true;
			invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
		}
	}
}
