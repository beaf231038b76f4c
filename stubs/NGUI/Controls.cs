// Stand-in for NGUI (Unity UI library): own code written from the game's callers. It draws nothing.
// Controls reacting to UICamera's messages: buttons, event triggers, toggles, drag and drop.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Enabled and touchable: the collider is switched with it.
	public bool isEnabled
	{
		get { Collider2D c = GetComponent<Collider2D>(); return enabled && (c == null || c.enabled); }
		set { Collider2D c = GetComponent<Collider2D>(); if (c != null) c.enabled = value; else enabled = value; }
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

// Scales tweenTarget up while pressed, back when released.
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted;

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnDisable()
	{
		if (!mStarted || tweenTarget == null) return;
		TweenScale tc = tweenTarget.GetComponent<TweenScale>();
		if (tc != null) { tc.value = mScale; tc.enabled = false; }
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		Start();
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed) { if (!pressed) Fire(onRelease); }
	void OnClick() { Fire(onClick); }

	void Fire(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}
}

// A checkbox: a click flips value; in a group (group != 0) turning one on turns the others off.
// As in NGUI, Start applies startsActive (or a value set before Start) and runs onChange once.
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { if (!mStarted) startsActive = value; else Set(value); }
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick() { if (enabled && (group == 0 || !value)) value = !value; }

	void Set(bool state)
	{
		if (mIsActive == state) return;
		if (group != 0 && state)
			foreach (UIToggle t in list.ToArray()) if (t != this && t.group == group) t.value = false;
		mIsActive = state;
		// Changes made from inside an onChange do not notify again.
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}
}

public class UIDragDropContainer : MonoBehaviour
{
	// Where dropped items are put (this object when not set).
	public Transform reparentTarget;
}

// An item the finger can drag: it follows the finger and on release goes into the container under it.
public class UIDragDropItem : MonoBehaviour
{
	protected Transform mTrans { get { return transform; } }
	protected Transform mParent;
	protected int mTouchID = int.MinValue;
	protected bool mPressed;
	protected bool mDragging;

	protected virtual void Update() { }

	protected void OnPress(bool isPressed) { if (enabled || !isPressed) mPressed = isPressed; }

	protected void OnDragStart()
	{
		if (enabled && mTouchID == int.MinValue) OnDragDropStart();
	}

	protected void OnDrag(Vector2 delta)
	{
		if (mDragging && enabled && mTouchID == UICamera.currentTouchID) OnDragDropMove(delta);
	}

	protected void OnDragEnd()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID || !mDragging) return;
		mDragging = false;
		OnDragDropRelease(UICamera.hoveredObject);
	}

	// The collider is off while dragging so that touches see what lies under the item.
	protected virtual void OnDragDropStart()
	{
		Collider2D c = GetComponent<Collider2D>();
		if (c != null) c.enabled = false;
		mTouchID = UICamera.currentTouchID;
		mParent = mTrans.parent;
		mDragging = true;
		TweenPosition tp = GetComponent<TweenPosition>();
		if (tp != null) tp.enabled = false;
	}

	// delta: screen pixels; the item moves by the same distance in the world.
	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.position += UICamera.ScreenDeltaToWorld(delta);
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mTouchID = int.MinValue;
		Collider2D c = GetComponent<Collider2D>();
		if (c != null) c.enabled = true;
		UIDragDropContainer container = surface == null ? null : NGUITools.FindInParents<UIDragDropContainer>(surface);
		if (container != null)
		{
			mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
			Vector3 p = mTrans.localPosition;
			p.z = 0f;
			mTrans.localPosition = p;
		}
		else mTrans.parent = mParent;
		mParent = mTrans.parent;
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { }
}
