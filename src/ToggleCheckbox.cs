/*
 * A checkbox that shows one of two sprites. When the state changes after Start, it fades them over
 * 0.2 seconds, plays an optional animation and sends functionName with the new state to
 * eventReceiver. Before Start, Set only swaps alphas instantly and updates startsChecked, which
 * Start then applies.
 */
using UnityEngine;
using AnimationOrTween;

/// <summary>
/// Very simple toggle script.
/// </summary>

public class ToggleCheckbox : MonoBehaviour {	
	/// <summary>
	/// Set to the sending checkbox just before each message, so a receiver can tell which one
	/// fired.
	/// </summary>
	static public ToggleCheckbox current;

	public UISprite checkSprite;
	public UISprite uncheckSprite;
	public Animation checkAnimation;
	public GameObject eventReceiver;
	public string functionName = "SM_OnActivate"; 
	public bool startsChecked = true;

	bool mStarted = false;
	bool mChecked = true;
    
	/// <summary>
	/// Is the checkbox checked?
	/// </summary>

	public bool isChecked {
		get { return mChecked; }
		set { Set(value); }
	}

	void Awake() {
		if (checkSprite != null) checkSprite.alpha = startsChecked ? 1f : 0f;
		if (uncheckSprite != null) uncheckSprite.alpha = !startsChecked ? 1f : 0f;
	}

	void Start () {
		// Without a receiver, messages go to this checkbox's own GameObject.
		if (eventReceiver == null) eventReceiver = gameObject;
		// Inverting mChecked first guarantees Set sees a change, so the initial state also fades,
		// sends its message and plays its animation.
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
    }
   
	void OnClick () { if (enabled) isChecked = !isChecked; }
    
	/// <summary>
	/// Check or uncheck the sprite.
	/// </summary>

	void Set (bool state) {
		if (!mStarted) {
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			if (uncheckSprite != null) uncheckSprite.alpha = !state ? 1f : 0f;
		} else if (mChecked != state) {
			mChecked = state;

			if (checkSprite != null)
			{
				Color color = checkSprite.color;
				color.a = mChecked ? 1f : 0f;
				TweenColor.Begin (checkSprite.gameObject, 0.2f, color);
			}
			if (uncheckSprite != null)
			{
				Color color = uncheckSprite.color;
				color.a = !mChecked ? 1f : 0f;
				TweenColor.Begin (uncheckSprite.gameObject, 0.2f, color);
			}

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				current = this;
				eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
			}

			// Forward plays on checking, Reverse on unchecking.
			if (checkAnimation != null) ActiveAnimation.Play(checkAnimation, state ? Direction.Forward : Direction.Reverse);
		}
	}
}
