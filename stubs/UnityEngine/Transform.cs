// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// Transform: local values, hierarchy, world position through parent scale and rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return (object)mParent == null ? lp : mParent.TransformPoint(lp); }
			set { lp = (object)mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)mParent == null ? lr : mParent.rotation * lr; }
			set { lr = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return (object)mParent == null ? ls : Vector3.Scale(mParent.lossyScale, ls); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			p = lr * Vector3.Scale(ls, p) + lp;
			return (object)mParent == null ? p : mParent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)mParent != null) p = mParent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (p - lp), ls);
		}
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public void Rotate(float x, float y, float z) { lr = lr * Quaternion.Euler(x, y, z); }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, mParent)) return;
			for (Transform t = p; (object)t != null; t = t.mParent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make " + name + " a child of itself"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if ((object)mParent != null) mParent.children.Remove(this);
			mParent = p;
			if ((object)p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				ls = (object)p == null ? ws : Div(ws, p.lossyScale);
			}
			Engine.Refresh(gameObject, false);
		}

		public Transform root { get { Transform t = this; while ((object)t.mParent != null) t = t.mParent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public int GetSiblingIndex() { return (object)mParent == null ? 0 : mParent.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if ((object)mParent == null) return;
			List<Transform> l = mParent.children;
			l.Remove(this);
			l.Insert(Mathf.Clamp(index, 0, l.Count), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; (object)t != null; t = t.mParent) if (ReferenceEquals(t, p)) return true;
			return false;
		}

		// Finds a child by name, or by a path of names joined by '/'; inactive children too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (!c.destroyed && c.name == part) { next = c; break; }
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		/// <summary>
		/// Walks a copy of the children taken at the call, so reparenting inside a foreach neither
		/// skips nor repeats a child; Unity's enumerator reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
