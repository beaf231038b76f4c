// Stand-in for the Prime31 Google Play billing plug-in (GoogleIAB) and the store behind it: not the plug-in, a small
// replacement. Billing is supported; the catalogue comes from prices.txt (embedded beside it, one "storeSku price
// currency" a line); the user pays for nothing unless a test calls PayNextPurchase. Answers come through
// GoogleIABManager on a later frame (the catalogue and purchases half a second later); every call is logged as "[Store] ...".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class GoogleIAB
{
	// stand-in only: what the store holds for the user (paid, not consumed)
	public static readonly List<GooglePurchase> Owned = new List<GooglePurchase>();

	static Dictionary<string, GoogleSkuInfo> prices;
	static bool payNext;
	static int orders;

	// stand-in only, for tests: the user pays for the next purchaseProduct
	public static void PayNextPurchase()
	{
		payNext = true;
	}

	// stand-in only, for tests: forgets owned purchases, the pay flag and the answers not yet delivered
	public static void Reset()
	{
		payNext = false;
		Owned.Clear();
		GoogleIABManager.pending.Clear();
	}

	static Dictionary<string, GoogleSkuInfo> Prices()
	{
		if (prices != null)
			return prices;
		prices = new Dictionary<string, GoogleSkuInfo>();
		Stream s = typeof(GoogleIAB).Assembly.GetManifestResourceStream("Prime31.prices.txt");
		if (s == null)
		{
			Debug.LogWarning("[Store] price list Prime31.prices.txt is not embedded: the catalogue is empty");
			return prices;
		}
		using (StreamReader r = new StreamReader(s))
		{
			string line;
			while ((line = r.ReadLine()) != null)
			{
				string[] f = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (f.Length == 3)
					prices[f[0]] = new GoogleSkuInfo { productId = f[0], priceCurrencyCode = f[2],
						priceAmountMicros = (long)Math.Round(decimal.Parse(f[1], CultureInfo.InvariantCulture) * 1000000) };
			}
		}
		return prices;
	}

	public static void init(string publicKey)
	{
		Debug.Log("[Store] init: billing supported");
		GoogleIABManager.BillingSupported();
	}

	public static void unbindService()
	{
		Debug.Log("[Store] unbindService");
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> catalogue = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			if (Prices().ContainsKey(sku) && !catalogue.Contains(prices[sku]))
				catalogue.Add(prices[sku]);
		Debug.Log("[Store] queryInventory " + string.Join(", ", skus) + ": " + catalogue.Count + " priced, owned: " +
			(Owned.Count == 0 ? "none" : string.Join(", ", Owned.ConvertAll(p => p.productId))));
		GoogleIABManager.Inventory(new List<GooglePurchase>(Owned), catalogue);
	}

	// The payment sheet stays open half a second, then the purchase fails (owned, unknown, not paid) or is paid.
	public static void purchaseProduct(string sku)
	{
		bool paid = payNext;
		payNext = false;
		Debug.Log("[Store] purchase " + sku + ": the store asks for payment");
		GoogleIABManager.Later(() =>
		{
			if (Owned.Exists(p => p.productId == sku))
			{
				Debug.Log("[Store] purchase " + sku + ": failed, item already owned (7)");
				GoogleIABManager.PurchaseFailed("Item Already Owned", 7);
			}
			else if (!Prices().ContainsKey(sku))
			{
				Debug.Log("[Store] purchase " + sku + ": failed, item unavailable (4)");
				GoogleIABManager.PurchaseFailed("Item Unavailable", 4);
			}
			else if (!paid)
			{
				Debug.Log("[Store] purchase " + sku + ": failed, the user has not paid (1)");
				GoogleIABManager.PurchaseFailed("User canceled", 1);
			}
			else
			{
				orders++;
				GooglePurchase p = new GooglePurchase { productId = sku, orderId = "GPA.0000-" + orders, signature = "stand-in-signature-" + orders };
				p.originalJson = "{\"orderId\":\"" + p.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"token-" + orders + "\"}";
				Owned.Add(p);
				Debug.Log("[Store] purchase " + sku + ": paid, order " + p.orderId);
				GoogleIABManager.Purchased(p);
			}
		}, 15);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = Owned.Find(o => o.productId == sku);
		if (p == null)
		{
			Debug.Log("[Store] consume " + sku + ": failed, not owned");
			GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
			return;
		}
		Owned.Remove(p);
		Debug.Log("[Store] consume " + sku + ": done, order " + p.orderId);
		GoogleIABManager.Consumed(p);
	}
}
