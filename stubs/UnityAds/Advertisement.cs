// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): not the SDK or the ad service, a small replacement.
// Ads are ready after Initialize; Show "plays" the ad (logs "[Ads] ...") and calls resultCallback at once with
// Finished, or with the result a test asked for through SetNextResult.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;
		static ShowResult? nextResult;

		public static bool isSupported { get { return true; } }

		public static bool allowPrecache { get; set; }

		// stand-in only, for tests: the result the next Show reports (then Finished again)
		public static void SetNextResult(ShowResult result)
		{
			nextResult = result;
		}

		public static void Initialize(string appId, bool testMode)
		{
			initialized = true;
			Debug.Log("[Ads] initialize " + appId + (testMode ? " (test mode)" : ""));
		}

		public static bool isReady(string zoneId = null)
		{
			return initialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			ShowResult result = initialized ? nextResult ?? ShowResult.Finished : ShowResult.Failed;
			nextResult = null;
			Debug.Log("[Ads] show ad, zone " + (zoneId ?? "default") + ": " + result);
			if (options != null && options.resultCallback != null)
				options.resultCallback(result);
		}
	}
}
