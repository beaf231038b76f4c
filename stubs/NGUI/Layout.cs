// Stand-in for NGUI (Unity UI library): own code written from the game's callers. It draws nothing.
// Layout: tables, scroll views and centring on a child, computed from widget sizes.
using UnityEngine;
using System.Collections.Generic;

// Lays out the active children, sorted by name, top-down in `columns` columns (0 = one column).
public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;
	public OnReposition onReposition;

	bool mStarted;

	protected virtual void Start()
	{
		mStarted = true;
		Reposition();
	}

	protected virtual void LateUpdate()
	{
		if (repositionNow) Reposition();
	}

	// Before Start the layout waits for Start.
	public void Reposition()
	{
		if (!mStarted) { repositionNow = true; return; }
		repositionNow = false;
		List<Transform> items = new List<Transform>();
		foreach (Transform t in transform) if (t.gameObject.activeSelf) items.Add(t);
		items.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int cols = columns > 0 ? columns : 1;
		int n = items.Count;
		Bounds[] bounds = new Bounds[n];
		float[] colW = new float[cols];
		float[] rowH = new float[(n + cols - 1) / cols];
		for (int i = 0; i < n; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(items[i]);
			Vector3 s = items[i].localScale;
			b.SetMinMax(Vector3.Scale(b.min, s), Vector3.Scale(b.max, s));
			bounds[i] = b;
			colW[i % cols] = Mathf.Max(colW[i % cols], b.size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], b.size.y);
		}
		float y = 0f;
		for (int r = 0; r < rowH.Length; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < n; c++)
			{
				Transform t = items[r * cols + c];
				Bounds b = bounds[r * cols + c];
				t.localPosition = new Vector3(x + padding.x - b.min.x, -y - padding.y - b.max.y, t.localPosition.z);
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

// Content moved under a clipping panel (on the same object) by the finger or by code.
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	bool mDragStarted;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	// Moves the content; the clip offset moves back so the clipped area stays in place.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	// Puts the content's contentPivot point on the same point of the clip area.
	public void ResetPosition()
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = p.baseClipRegion;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		float ox = Mathf.Lerp(b.min.x + clip.z * 0.5f, b.max.x - clip.z * 0.5f, pv.x);
		float oy = Mathf.Lerp(b.min.y + clip.w * 0.5f, b.max.y - clip.w * 0.5f, pv.y);
		Vector3 r = Vector3.zero;
		if (canMoveHorizontally) r.x = clip.x + p.clipOffset.x - ox;
		if (canMoveVertically) r.y = clip.y + p.clipOffset.y - oy;
		MoveRelative(r);
	}

	// Screen pixels to a move along the allowed axes in the parent's space.
	Vector3 ScreenToLocalMove(Vector2 delta)
	{
		Vector3 w = UICamera.ScreenDeltaToWorld(delta);
		Transform par = transform.parent;
		Vector3 d = par == null ? w : par.InverseTransformPoint(transform.position + w) - par.InverseTransformPoint(transform.position);
		return new Vector3(canMoveHorizontally ? d.x : 0f, canMoveVertically ? d.y : 0f, 0f);
	}

	void OnPress(bool pressed)
	{
		if (pressed || !mDragStarted) return;
		mDragStarted = false;
		if (onDragFinished != null) onDragFinished();
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled) return;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		MoveRelative(ScreenToLocalMove(delta));
	}
}

// On a list item: the finger's drag on it moves the scroll view above it.
public class UIDragScrollView : MonoBehaviour
{
	void OnPress(bool pressed) { Forward("OnPress", pressed); }
	void OnDrag(Vector2 delta) { Forward("OnDrag", delta); }

	void Forward(string message, object arg)
	{
		UIScrollView s = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (s != null) s.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}

// Springs the scroll view above so that a child sits in the middle of the clip area.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public float springStrength = 8f;
	public OnFinished onFinished;

	UIScrollView mScroll;
	Vector3 mTarget;
	bool mMoving;

	public void CenterOn(Transform target)
	{
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScroll == null || target == null || mScroll.panel == null) return;
		UIPanel p = mScroll.panel;
		Vector4 c = p.baseClipRegion;
		Vector3 centre = p.transform.TransformPoint(new Vector3(c.x + p.clipOffset.x, c.y + p.clipOffset.y, 0f));
		Transform par = mScroll.transform.parent;
		Vector3 d = par == null ? centre - target.position : par.InverseTransformPoint(centre) - par.InverseTransformPoint(target.position);
		if (!mScroll.canMoveHorizontally) d.x = 0f;
		if (!mScroll.canMoveVertically) d.y = 0f;
		d.z = 0f;
		mTarget = mScroll.transform.localPosition + d;
		mMoving = true;
	}

	void Update()
	{
		if (!mMoving || mScroll == null) return;
		Vector3 pos = mScroll.transform.localPosition;
		Vector3 next = Vector3.Lerp(pos, mTarget, Mathf.Clamp01(springStrength * Time.unscaledDeltaTime));
		if ((next - mTarget).sqrMagnitude < 0.01f) { next = mTarget; mMoving = false; }
		mScroll.MoveRelative(next - pos);
		if (!mMoving && onFinished != null) onFinished();
	}
}
