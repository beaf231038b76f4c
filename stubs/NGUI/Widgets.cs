// Stand-in for NGUI (Unity UI library): own code written from the game's callers. It draws nothing.
// Widgets and panels only hold what is set on them, in serialized fields so Instantiate copies them.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// Nearest UIRect above this one.
	public UIRect parent { get { Transform p = transform.parent; return p == null ? null : NGUITools.FindInParents<UIRect>(p); } }

	// Own alpha times the alpha of every UIRect above.
	public float finalAlpha { get { UIRect p = parent; return p == null ? alpha : alpha * p.finalAlpha; } }
}

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
	public int renderQueue;
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Nearest panel (this object or above).
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	// Order in which touches find widgets: the panel's depth first, then the widget's.
	public int raycastDepth { get { UIPanel p = panel; return p == null ? mDepth : p.depth * 1000 + mDepth; } }

	// Draw calls are not made; the queue follows the depth order so callers can stack effects above.
	public UIDrawCall drawCall { get { return new UIDrawCall { renderQueue = 3000 + raycastDepth }; } }
}

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected int mFontSize = 16;

	public string text { get { return mText; } set { mText = value; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
}

public class UISprite : UIWidget
{
	[SerializeField] protected string mSpriteName;
	[SerializeField] protected float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget { }

public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] protected Vector2 mClipOffset;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Clip rectangle in the panel's space: x, y = centre, z, w = size.
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

	// Whether a world point lies inside the clip area: always, where the panel does not clip.
	public bool IsVisible(Vector3 world)
	{
		if (clipping == UIDrawCall.Clipping.None) return true;
		Vector3 p = transform.InverseTransformPoint(world);
		Vector4 c = mClipRange;
		return Mathf.Abs(p.x - c.x - mClipOffset.x) <= c.z * 0.5f && Mathf.Abs(p.y - c.y - mClipOffset.y) <= c.w * 0.5f;
	}

	public void Refresh() { }
}

// Marks the top of the UI hierarchy (the scene scales it).
public class UIRoot : MonoBehaviour { }
