// Stand-in for the Prime31 Google Play billing plug-in's event manager (GoogleIABManager): not the plug-in, a small
// replacement. The store's answers are queued by GoogleIAB and raised from Update on a later frame, as from a device.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIABManager : MonoBehaviour
{
#pragma warning disable 67 // billing is always supported and queries always succeed here: these two are never raised
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore 67
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	// answers with the frame they are due in: the next one, or half a second later for the catalogue and the payment sheet
	internal static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

	internal static void Later(Action raise, int frames = 1)
	{
		pending.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, raise));
	}

	internal static void BillingSupported() { Later(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }

	internal static void Inventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> catalogue)
	{
		Later(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, catalogue); }, 15);
	}

	internal static void Purchased(GooglePurchase p)
	{
		Later(() =>
		{
			if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(p.originalJson, p.signature);
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(p);
		});
	}

	internal static void PurchaseFailed(string error, int code) { Later(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error, code); }); }

	internal static void Consumed(GooglePurchase p) { Later(() => { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }); }

	internal static void ConsumeFailed(string error) { Later(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }); }

	void Update()
	{
		List<KeyValuePair<int, Action>> due = pending.FindAll(a => a.Key <= Time.frameCount);
		pending.RemoveAll(a => a.Key <= Time.frameCount);
		foreach (KeyValuePair<int, Action> a in due)
			a.Value();
	}
}
