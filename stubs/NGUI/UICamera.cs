// Stand-in for NGUI (Unity UI library): own code written from the game's callers. It draws nothing.
// UICamera: turns one finger (touch id 0), driven by the start through SimulatePress / SimulateMove /
// SimulateRelease, into NGUI's messages: OnPress, OnDragStart, OnDrag, OnDragEnd, OnClick, OnDrop.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos, delta, totalDelta;
		public GameObject pressed, current, dragged;
		public bool dragStarted;
		public Camera pressedCam;
	}

	// Screen pixels the finger must travel before a press becomes a drag (and no longer a click).
	public static float dragThreshold = 20f;

	public static int currentTouchID = -100;
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;

	static readonly List<UICamera> list = new List<UICamera>();
	static readonly Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();
	static Camera mCurrentCamera;

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// The camera that handled the last touch, else the UI camera, else the main camera.
	public static Camera currentCamera
	{
		get
		{
			if (mCurrentCamera != null) return mCurrentCamera;
			foreach (Camera c in Cameras()) return c;
			return Camera.main;
		}
		set { mCurrentCamera = value; }
	}

	// Enabled cameras carrying a UICamera, highest depth first.
	static List<Camera> Cameras()
	{
		List<Camera> r = new List<Camera>();
		foreach (UICamera u in list)
		{
			Camera c = u == null ? null : u.GetComponent<Camera>();
			if (c != null && c.enabled) r.Add(c);
		}
		r.Sort((a, b) => b.depth.CompareTo(a.depth));
		return r;
	}

	public static MouseOrTouch GetTouch(int id)
	{
		MouseOrTouch t;
		if (!touches.TryGetValue(id, out t)) touches[id] = t = new MouseOrTouch();
		return t;
	}

	public static Vector3 ScreenToWorld(Vector2 screen)
	{
		Camera c = currentCamera;
		return c == null ? (Vector3)screen : c.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
	}

	public static Vector2 WorldToScreen(Vector3 world)
	{
		Camera c = currentCamera;
		return c == null ? (Vector2)world : (Vector2)c.WorldToScreenPoint(world);
	}

	// World offset that a finger move of `delta` screen pixels covers.
	public static Vector3 ScreenDeltaToWorld(Vector2 delta)
	{
		Vector3 d = ScreenToWorld(delta) - ScreenToWorld(Vector2.zero);
		d.z = 0f;
		return d;
	}

	// The topmost object (highest widget raycastDepth) with an enabled collider under the screen point.
	public static GameObject Raycast(Vector2 screen)
	{
		List<Camera> cams = Cameras();
		if (cams.Count == 0 && Camera.main != null) cams.Add(Camera.main);
		foreach (Camera cam in cams)
		{
			Rect r = cam.pixelRect;
			if (screen.x < r.xMin || screen.x > r.xMax || screen.y < r.yMin || screen.y > r.yMax) continue;
			Vector3 w = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
			GameObject best = null;
			int bestDepth = int.MinValue;
			foreach (RaycastHit2D hit in Physics2D.RaycastAll(w, Vector2.zero, 0f, cam.cullingMask, -1e6f, 1e6f))
			{
				// On equal depth a child wins over the object it lies in.
				GameObject go = hit.collider.gameObject;
				UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
				if (panel != null && !panel.IsVisible(w)) continue;
				int d = RaycastDepth(go);
				if (d > bestDepth || d == bestDepth && best != null && go.transform.IsChildOf(best.transform)) { bestDepth = d; best = go; }
			}
			if (best != null) { mCurrentCamera = cam; return best; }
		}
		return null;
	}

	static int RaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.raycastDepth;
		int depth = int.MaxValue;
		foreach (UIWidget c in go.GetComponentsInChildren<UIWidget>()) if (c.enabled) depth = Mathf.Min(depth, c.raycastDepth);
		if (depth != int.MaxValue) return depth;
		UIPanel p = NGUITools.FindInParents<UIPanel>(go);
		return p == null ? 0 : p.depth * 1000;
	}

	// Stand-in input: the finger touches the screen.
	public static void SimulatePress(Vector2 screen)
	{
		MouseOrTouch t = Begin();
		try
		{
			t.pos = screen;
			t.delta = t.totalDelta = Vector2.zero;
			t.dragStarted = false;
			t.current = hoveredObject = Raycast(screen);
			t.pressed = t.dragged = t.current;
			t.pressedCam = currentCamera;
			Notify(t.pressed, "OnPress", true);
		}
		finally { End(); }
	}

	// Stand-in input: the finger moves to a new screen point.
	public static void SimulateMove(Vector2 screen)
	{
		MouseOrTouch t = Begin();
		try
		{
			t.delta = screen - t.pos;
			t.pos = screen;
			t.totalDelta += t.delta;
			t.current = hoveredObject = Raycast(screen);
			if (t.pressed == null) return;
			currentCamera = t.pressedCam;
			if (!t.dragStarted && t.totalDelta.magnitude > dragThreshold)
			{
				t.dragStarted = true;
				t.delta = t.totalDelta;
				Notify(t.dragged, "OnDragStart", null);
			}
			if (t.dragStarted) Notify(t.dragged, "OnDrag", t.delta);
		}
		finally { End(); }
	}

	// Stand-in input: the finger leaves the screen.
	public static void SimulateRelease()
	{
		MouseOrTouch t = Begin();
		try
		{
			t.current = hoveredObject = Raycast(t.pos);
			if (t.pressed == null) return;
			currentCamera = t.pressedCam;
			if (t.dragStarted) Notify(t.dragged, "OnDragEnd", null);
			Notify(t.pressed, "OnPress", false);
			if (!t.dragStarted && t.pressed == t.current) Notify(t.pressed, "OnClick", null);
			else if (t.dragStarted && t.current != null && t.current != t.dragged) Notify(t.current, "OnDrop", t.dragged);
		}
		finally { End(); touches.Remove(0); }
	}

	static MouseOrTouch Begin()
	{
		currentTouchID = 0;
		return currentTouch = GetTouch(0);
	}

	static void End()
	{
		currentTouchID = -100;
		currentTouch = null;
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
