// Stand-in for the native Android dialog/review plug-in (NativePluginManager): not the plug-in, a small replacement.
// ShowAlert keeps the alert (the newest is on top) and logs it; the start answers it with AnswerAlert, which raises the
// matching event with the alert's tag. OpenReviewPage and HideActivityView log what they would do.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativePluginManager
{
	public static event Action<string> OnPositiveButtonClickEvent;
	public static event Action<string> OnNeutralButtonClickEvent;
	public static event Action<string> OnNegativeButtonClickEvent;
	public static event Action<string> OnDialogCancelEvent;

	class Alert
	{
		public string tag, positive, neutral, negative;
		public bool cancelable;
	}

	static readonly List<Alert> open = new List<Alert>();

	// stand-in only: the tag of the open alert on top, null when none
	public static string OpenAlertTag { get { return open.Count == 0 ? null : open[open.Count - 1].tag; } }

	// stand-in only, for tests: closes every alert without an answer
	public static void Reset()
	{
		open.Clear();
	}

	public static void ShowAlert(string tag, string title, string message, string positiveButton, string neutralButton,
		string negativeButton, bool cancelable, string extra)
	{
		open.Add(new Alert { tag = tag, positive = positiveButton, neutral = neutralButton, negative = negativeButton, cancelable = cancelable });
		Debug.Log("[Alert] " + tag + ": \"" + title + "\" - \"" + message + "\" buttons: positive \"" + positiveButton + "\"" +
			(neutralButton != null ? ", neutral \"" + neutralButton + "\"" : "") +
			(negativeButton != null ? ", negative \"" + negativeButton + "\"" : "") + (cancelable ? ", cancelable" : ""));
	}

	// stand-in only: the user answers the open alert on top with "positive", "neutral", "negative" or "cancel";
	// false (and a log line) when there is no alert or it has no such button
	public static bool AnswerAlert(string button)
	{
		if (open.Count == 0)
		{
			Debug.Log("[Alert] no alert is open");
			return false;
		}
		Alert a = open[open.Count - 1];
		bool has = button == "positive" ? a.positive != null : button == "neutral" ? a.neutral != null
			: button == "negative" ? a.negative != null : button == "cancel" && a.cancelable;
		if (!has)
		{
			Debug.Log("[Alert] " + a.tag + " has no " + button + " button");
			return false;
		}
		Action<string> e = button == "positive" ? OnPositiveButtonClickEvent : button == "neutral" ? OnNeutralButtonClickEvent
			: button == "negative" ? OnNegativeButtonClickEvent : OnDialogCancelEvent;
		open.Remove(a);
		Debug.Log("[Alert] " + a.tag + ": " + button);
		if (e != null)
			e(a.tag);
		return true;
	}

	public static void OpenReviewPage(string appId)
	{
		Debug.Log("[Native] open the store review page of " + appId);
	}

	public static void HideActivityView()
	{
		Debug.Log("[Native] hide activity view");
	}
}
