using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The open popups, topmost last. Lives on the UI root with the prefabs of the common popups.
/// </summary>
public class PopupStack : MonoBehaviour
{
	public GameObject confirmPopup;
	public GameObject messagePopup;
	public GameObject blockerPopup;

	static PopupStack instance;
	readonly List<GameObject> stack = new List<GameObject>();
	GameObject blocker;

	public static PopupStack Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("PopupStack").AddComponent<PopupStack>();
			return instance;
		}
	}

	/// <summary>
	/// The topmost open popup, or null.
	/// </summary>
	public static GameObject CurrentPopup
	{
		get { return instance == null ? null : instance.Top(); }
	}

	void Awake()
	{
		instance = this;
	}

	GameObject Top()
	{
		// Popups destroyed by others leave the stack here.
		stack.RemoveAll(p => p == null);
		return stack.Count > 0 ? stack[stack.Count - 1] : null;
	}

	/// <summary>
	/// Puts the popup on top, above the previous one, and plays its scale-in tween on real time (popups
	/// also open while the game is paused).
	/// </summary>
	public void OpenPopup(GameObject popup)
	{
		if (popup == null)
			return;
		GameObject previous = Top();
		UIPanel panel = popup.GetComponent<UIPanel>();
		UIPanel previousPanel = previous != null ? previous.GetComponent<UIPanel>() : null;
		if (panel != null && previousPanel != null && panel.depth <= previousPanel.depth)
			panel.depth = previousPanel.depth + 1;
		stack.Add(popup);

		TweenScale tween = popup.GetComponent<TweenScale>();
		if (tween != null)
		{
			tween.ignoreTimeScale = true;
			tween.ResetToBeginning();
			tween.enabled = true;
		}
	}

	public void ClosePopup()
	{
		GameObject top = Top();
		if (top == null)
			return;
		stack.RemoveAt(stack.Count - 1);
		if (top == blocker)
			blocker = null;
		Destroy(top);
	}

	public void ShowConfirm(string title, string text, string cancel, string yes, Callback onCancel, Callback onYes, bool localize)
	{
		GameObject go = NGUITools.AddChild(gameObject, confirmPopup);
		ConfirmPopup popup = go.GetComponent<ConfirmPopup>();
		popup.LocalizeTexts = localize;
		popup.title = title;
		popup.text = text;
		popup.txtCancel = cancel;
		popup.txtYes = yes;
		popup.onCancel = onCancel;
		popup.onChoice1 = onYes;
		OpenPopup(go);
	}

	public void ShowMessage(string text)
	{
		ShowMessegeIcon(text, null, 0);
	}

	public void ShowMessegeIcon(string text, string spriteName, int coins)
	{
		GameObject go = NGUITools.AddChild(gameObject, messagePopup);
		go.GetComponent<InfoPopup>().ShowDescription(text, spriteName, coins);
		OpenPopup(go);
	}

	/// <summary>
	/// Covers the screen while a store purchase runs; one blocker at most.
	/// </summary>
	public void ShowBlocker()
	{
		if (blocker != null || blockerPopup == null)
			return;
		blocker = NGUITools.AddChild(gameObject, blockerPopup);
		OpenPopup(blocker);
	}

	public void HideBlocker()
	{
		if (blocker == null)
			return;
		stack.Remove(blocker);
		Destroy(blocker);
		blocker = null;
	}
}
