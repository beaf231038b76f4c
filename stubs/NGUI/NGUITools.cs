// Stand-in for NGUI (Unity UI library): own code written from the game's callers. It draws nothing.
// Helpers: NGUITools, NGUIMath, BetterList, ActiveAnimation, SetRenderQueue.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

public static class NGUITools
{
	public static float soundVolume = 1f;

	// A new empty object under parent.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	// A copy of prefab under parent, with a reset local transform and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null) Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// The topmost object above go.
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	// The component on go or on the nearest object above it.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		return trans == null ? null : FindInParents<T>(trans.gameObject);
	}

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
}

public static class NGUIMath
{
	// (0, 1) for TopLeft ... (1, 0) for BottomRight.
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		int i = (int)pv;
		return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

	// Bounds of the enabled widgets under content (their width, height, pivot and transforms), in relativeTo's space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Vector2 o = GetPivotOffset(w.pivot);
			float x0 = -o.x * w.width, y0 = -o.y * w.height;
			for (int c = 0; c < 4; c++)
			{
				Vector3 p = new Vector3(c < 2 ? x0 : x0 + w.width, c % 2 == 0 ? y0 : y0 + w.height, 0f);
				p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(p));
				if (any) b.Encapsulate(p);
				else { b = new Bounds(p, Vector3.zero); any = true; }
			}
		}
		return b;
	}
}

// NGUI's list: public buffer and size, no checks, enumerates the first `size` entries.
public class BetterList<T> : IEnumerable<T>
{
	public delegate int CompareFunc(T left, T right);

	public T[] buffer;
	public int size;

	public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

	public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
		buffer[size++] = item;
	}

	public void Clear() { size = 0; }
	public void Release() { size = 0; buffer = null; }

	int IndexOf(T item)
	{
		for (int i = 0; i < size; i++) if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Contains(T item) { return IndexOf(item) >= 0; }

	public bool Remove(T item)
	{
		int i = IndexOf(item);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		size--;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public T[] ToArray()
	{
		T[] r = new T[size];
		if (size > 0) Array.Copy(buffer, r, size);
		return r;
	}

	// Stable: equal entries keep their order.
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < size; i++)
		{
			T v = buffer[i];
			int j = i - 1;
			for (; j >= 0 && comparer(buffer[j], v) > 0; j--) buffer[j + 1] = buffer[j];
			buffer[j + 1] = v;
		}
	}
}

// Plays an Animation component (its clip runs on the engine's clock either way).
public static class ActiveAnimation
{
	public static void Play(Animation anim, Direction playDirection)
	{
		if (anim != null) anim.Play();
	}
}

// Render queue for effects drawn over widgets; only kept.
public class SetRenderQueue : MonoBehaviour
{
	public int renderQueue = 3000;
}
