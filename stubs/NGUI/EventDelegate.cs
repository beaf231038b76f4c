// Stand-in for NGUI (Unity UI library): own code written from the game's callers. It draws nothing.
// EventDelegate: a callback, or a target and a method name (any visibility) with parameters.
// Serializable: Instantiate copies target, method name and parameters and remaps the target.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

		// The named field or property of obj, or obj itself when it has no such member.
		public object value
		{
			get
			{
				if ((object)obj == null) return null;
				const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				if (!string.IsNullOrEmpty(this.field))
				{
					for (Type t = obj.GetType(); t != null; t = t.BaseType)
					{
						PropertyInfo p = t.GetProperty(this.field, f | BindingFlags.DeclaredOnly);
						if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(obj, null);
						FieldInfo fi = t.GetField(this.field, f | BindingFlags.DeclaredOnly);
						if (fi != null) return fi.GetValue(obj);
					}
				}
				return obj;
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot;

	[NonSerialized] Callback mCallback;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		mCallback = call;
		// A method of a MonoBehaviour is kept by name too, so that copies call their own target.
		if (call != null && call.Target is MonoBehaviour) { mTarget = (MonoBehaviour)call.Target; mMethodName = call.Method.Name; }
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		Cache();
	}

	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethodName; } }

	// One entry per parameter of the method, filled by the caller.
	public Parameter[] parameters { get { Cache(); return mParameters; } }

	public bool isValid { get { return (object)mTarget == null ? mCallback != null : mTarget != null && !string.IsNullOrEmpty(mMethodName); } }

	bool Raw { get { return (object)mTarget == null; } }

	void Cache()
	{
		if (Raw || mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		// The most derived class declaring the name; among its overloads the one with fewest parameters.
		const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(f))
				if (m.Name == mMethodName && (mMethod == null || m.GetParameters().Length < mMethod.GetParameters().Length)) mMethod = m;
		if (mMethod == null) { Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName); return; }
		int n = mMethod.GetParameters().Length;
		if (mParameters == null || mParameters.Length != n)
		{
			mParameters = new Parameter[n];
			for (int i = 0; i < n; i++) mParameters[i] = new Parameter();
		}
	}

	public bool Execute()
	{
		if (!isValid) return false;
		if (mCallback != null && (Raw || ReferenceEquals(mCallback.Target, mTarget))) { mCallback(); return true; }
		Cache();
		if (mMethod == null) return false;
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = mParameters[i] == null ? null : mParameters[i].value;
		mMethod.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (Raw || d.Raw) return Raw && d.Raw && Equals(mCallback, d.mCallback);
		return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
	}

	public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }

	public override string ToString() { return Raw ? "[delegate]" : mTarget.GetType() + "/" + mMethodName; }

	// Runs every valid entry; one-shot entries are removed after they run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception ex) { Debug.LogError(ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			i++;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate d in list) if (d != null && d.isValid) return true;
		return false;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, new EventDelegate(callback), false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) { return Add(list, new EventDelegate(callback), oneShot); }
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev) { return Add(list, ev, ev.oneShot); }

	// An equal delegate already in the list is not added again.
	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return null;
		foreach (EventDelegate d in list) if (ev.Equals(d)) return d;
		ev.oneShot = oneShot;
		list.Add(ev);
		return ev;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback) { return Remove(list, new EventDelegate(callback)); }

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		return list != null && list.RemoveAll(d => ev.Equals(d)) > 0;
	}
}
