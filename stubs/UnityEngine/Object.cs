// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// Object: Unity null, Destroy, Instantiate (deep copy of a GameObject tree with serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal bool destroyed;
		int id = --nextId;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }
		public int GetInstanceID() { return id; }

		internal static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool x = Dead(a), y = Dead(b);
			return x || y ? x && y : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!Dead(obj)) Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		/// <summary>
		/// Empty in this stub, while Unity keeps the target alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) r.Add(g);
				foreach (Component c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object o, bool place, Vector3 pos, Quaternion rot)
		{
			if (Dead(o)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = o as GameObject;
			if ((object)src == null && o is Component) src = ((Component)o).gameObject;
			if ((object)src == null)
			{
				Object copy = (Object)o.MemberwiseClone();
				copy.id = --nextId;
				copy.name = o.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			foreach (KeyValuePair<object, object> kv in map)
				if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
			root.name = src.name + "(Clone)";
			if (place) { root.transform.position = pos; root.transform.rotation = rot; }
			Engine.Refresh(root, false);
			return (Object)map[o];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(s.name);
			g.mActive = s.mActive; g.layer = s.layer; g.tag = s.tag;
			Transform st = s.transform, t = g.transform;
			map[s] = g; map[st] = t;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			if ((object)parent != null) { t.mParent = parent; parent.children.Add(t); }
			foreach (Component c in s.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children.ToArray()) if (!ch.destroyed) CloneTree(ch.gameObject, t, map);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Serialized fields: public without [NonSerialized], or non-public with [SerializeField], in all base classes.
		static FieldInfo[] SerializedFields(Type type)
		{
			lock (fieldCache)
			{
				FieldInfo[] r;
				if (fieldCache.TryGetValue(type, out r)) return r;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && (f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), true)) && Copyable(f.FieldType))
							list.Add(f);
				return fieldCache[type] = list.ToArray();
			}
		}

		static bool Copyable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
		}

		static object CopyValue(object v, Type t, Dictionary<object, object> map, int depth)
		{
			if (v == null || t.IsValueType || v is string) return v;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth), i);
				return n;
			}
			if (v is IList)
			{
				Type et = t.GetGenericArguments()[0];
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, et, map, depth));
				return n;
			}
			if (depth > 7) return null;
			Type vt = v.GetType();
			object c = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}
}
