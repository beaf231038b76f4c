// Stand-in for the MobileAppTracking (MAT) SDK binding: not the SDK or the tracking service, a small replacement that
// counts the measured sessions (Sessions, readable by tests) and logs each call as "[MAT] ...".
using UnityEngine;

namespace MATSDK
{
	public static class MATBinding
	{
		// stand-in only
		public static int Sessions;

		public static void Init(string advertiserId, string conversionKey)
		{
			Debug.Log("[MAT] init advertiser " + advertiserId);
		}

		public static void MeasureSession()
		{
			Sessions++;
			Debug.Log("[MAT] measure session " + Sessions);
		}
	}
}
