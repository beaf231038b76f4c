// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// GameObject, Component, Behaviour, MonoBehaviour (coroutines, Invoke), yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool mActive = true;
		readonly Transform mTrans;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mTrans = new Transform();
			Attach(mTrans);
			Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return mTrans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = mTrans; (object)t != null; t = t.mParent) if (!t.gameObject.mActive) return false;
				return !destroyed;
			}
		}
		public void SetActive(bool value)
		{
			if (mActive == value) return;
			mActive = value;
			Engine.Refresh(this, false);
		}
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		internal void Attach(Component c)
		{
			c.mGo = this;
			comps.Add(c);
			if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && (object)GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.UpdateComp(c, activeInHierarchy);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in comps) if (!c.destroyed && c is T) r.Add((T)(object)c);
			return r.ToArray();
		}
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(type, includeInactive, r, true);
			return r.Count > 0 ? r[0] : null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			Collect(typeof(T), includeInactive, r, false);
			return r.ConvertAll(c => (T)(object)c).ToArray();
		}
		bool Collect(Type type, bool inactive, List<Component> r, bool first)
		{
			if (!inactive && !activeInHierarchy) return false;
			foreach (Component c in comps)
				if (!c.destroyed && type.IsInstanceOfType(c)) { r.Add(c); if (first) return true; }
			foreach (Transform t in mTrans.children)
				if (t.gameObject.Collect(type, inactive, r, first) && first) return true;
			return false;
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = mTrans; (object)t != null; t = t.mParent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(typeof(T));
				if ((object)c != null) return (T)(object)c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (Component c in GetComponentsInChildren<Component>()) if (c.mGo.activeInHierarchy) any |= Engine.Send(c, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (Component c in comps.ToArray())
				if (!c.destroyed && activeInHierarchy) any |= Engine.Send(c, methodName, value);
			return any;
		}
	}

	public class Component : Object
	{
		internal GameObject mGo;
		internal bool awoken, live;

		public GameObject gameObject { get { return mGo; } }
		public Transform transform { get { return (object)mGo == null ? null : mGo.transform; } }
		public override string name
		{
			get { return (object)mGo == null ? base.name : mGo.name; }
			set { if ((object)mGo == null) base.name = value; else mGo.name = value; }
		}
		public string tag { get { return mGo.tag; } set { mGo.tag = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		internal virtual bool On { get { return true; } }
		internal virtual void Live(bool on) { }

		public Component GetComponent(Type type) { return mGo.GetComponent(type); }
		public T GetComponent<T>() { return mGo.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGo.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return mGo.GetComponentInChildren(type, includeInactive); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGo.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGo.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGo.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGo.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGo.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { mGo.BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { mGo.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if ((object)mGo != null && !destroyed) Engine.UpdateComp(this, mGo.activeInHierarchy);
			}
		}
		internal override bool On { get { return mEnabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if ((object)mGo == null || !mGo.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.routine == routine) c.done = true;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
		}

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Inv { owner = this, method = methodName, due = Engine.time + time }); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
		internal double until;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
