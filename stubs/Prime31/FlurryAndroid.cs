// Stand-in for the Prime31 Flurry analytics plug-in for Android (FlurryAndroid): not the plug-in or the service, a
// small replacement that keeps what it is sent (Sent, readable by tests) and logs each call as "[Flurry] ...".
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	// stand-in only: one line per call, e.g. "logEvent EXIT_GAME {UserScore=10, UserBestScore=20}"
	public static readonly List<string> Sent = new List<string>();

	static void Keep(string call)
	{
		Sent.Add(call);
		Debug.Log("[Flurry] " + call);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		List<string> kv = new List<string>();
		foreach (KeyValuePair<string, string> p in parameters)
			kv.Add(p.Key + "=" + p.Value);
		Keep("logEvent " + eventName + " {" + string.Join(", ", kv) + "}");
	}

	public static void endTimedEvent(string eventName)
	{
		Keep("endTimedEvent " + eventName);
	}

	public static void onEndSession()
	{
		Keep("onEndSession");
	}
}
