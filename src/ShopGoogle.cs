/*
 * Connects the Google in-app billing plugin to the ShopBase callbacks. OnEnable subscribes to the
 * plugin events and starts billing. VerifyProducts collects store SKUs and queries the inventory
 * once billing is supported; if support arrives later, billingSupportedEvent runs the query
 * instead. Inventory results fill in product prices and, on every query after the first, send
 * owned purchases back for server validation. Successful purchases go to the server verify
 * endpoint, and its handlers either consume the product or mark a non-consumable as owned before
 * raising purchaseCompleteEvent.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using UnityEngine;

public class ShopGoogle : ShopBase
{
	public const string METHOD_GOOGLEVERIFY = "shop/google/validate";

	/// <summary>
	/// Static, so it is shared by every instance; only billingSupportedEvent and
	/// billingNotSupportedEvent change it.
	/// </summary>
	private static bool GPbillingSupported = false;

	/// <summary>
	/// False during the first inventory query, so that query only fills in prices. Every later
	/// query also replays owned purchases through server validation.
	/// </summary>
	private bool startVarification = false;

	string[] skus;
	/// <summary>
	/// Set when VerifyProducts can query right away. If it is still false when billing becomes
	/// supported, billingSupportedEvent runs the deferred query.
	/// </summary>
	bool isVarified = false;

	public ShopGoogle()
	{
		
	}

	void OnEnable()
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

		var go = new GameObject("GoogleIABManager");
		go.AddComponent<GoogleIABManager>();

		var key1 = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init(key1);
	}

	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

		// Paired with GoogleIAB.init in OnEnable, so each enable and disable cycle starts and
		// stops the billing service.
		GoogleIAB.unbindService();
	}

	#region events

	void billingSupportedEvent()
	{
		Debug.Log("Android In-App Billing supported");
		GPbillingSupported = true;

		// Covers the case where VerifyProducts ran before billing support was known and therefore
		// only stored the SKUs.
		if(!isVarified && skus.Length > 0)
		{
			Debug.Log("force product verification");
			GoogleIAB.queryInventory(skus);
		}

	}


	void billingNotSupportedEvent( string error )
	{
		GPbillingSupported = false;
		Debug.LogWarning("Billing NOT supported! We should shut down all shop functionality.");
	}


	void purchaseCompleteAwaitingVerificationEvent( string signedData, string signature )
	{
		Debug.Log( "purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature );
	}


	void purchaseSignatureVerificationFailedEvent( Hashtable payload )
	{
		Debug.LogWarning( "purchaseSignatureVerificationFailedEvent" );
	}


	/// <summary>
	/// Overload subscribed to the plugin. It passes callEvent true, so a failed server validation
	/// of a fresh purchase reaches purchaseFailEvent.
	/// </summary>
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		purchaseSucceededEvent(purchase, true);
	}

	/// <summary>
	/// Posts the signed data and signature to the verify endpoint with the user token. A product
	/// that is found and is not the no-ads SKU goes to OnPurchase and is consumed. The no-ads
	/// product, or a product ID with no matching product, goes to OnPurchaseNonConsume.
	/// </summary>
	void purchaseSucceededEvent( GooglePurchase purchase, bool callEvent )
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);

		Request req = NetworkController.Instance.CreateRequest();
		req.UseToken();
		req.AddField("signedData", purchase.originalJson);
		req.AddField("signature", purchase.signature);

		// The lookup uses the store SKU, externalPrice.sku, not the internal sku.
		Product p = ShopManager.Instance.FindByExternalSKU(purchase.productId);

		if(p != null && p.sku != GameSettings.Instance.noAdsSku)
		{
			NetworkController.Instance.GenericSend<ShopPurchaseResponse>(req, NetworkController.BASE_URL+METHOD_GOOGLEVERIFY, OnPurchase, delegate {OnServerValidationFailed(callEvent);});
		}else{
			NetworkController.Instance.GenericSend<ShopPurchaseResponse>(req, NetworkController.BASE_URL+METHOD_GOOGLEVERIFY, OnPurchaseNonConsume, delegate {OnServerValidationFailed(callEvent);});
		}
	}

	// the purchase stays unconsumed in the store inventory and is validated again on the next inventory query
	void OnServerValidationFailed(bool callEvent)
	{
		if(callEvent && purchaseFailEvent != null)
			purchaseFailEvent.Invoke(string.Empty);
	}

	/// <summary>
	/// The code is sent as a string; ShopManager.OnPurchaseFail compares it with "7" to start a
	/// restore.
	/// </summary>
	void purchaseFailedEvent( string error, int error_code )
	{
		Debug.Log("purchaseFailedEvent: " + error + "code: "+error_code);

		purchaseFailEvent.Invoke(error_code.ToString());
	}

	void purchaseCahcelEvent(string sku)
	{
		purchaseCancelEvent.Invoke(sku);
	}

	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log("consumptionSucceededEvent: " + purchase);

	}


	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log("consumptionFailedEvent: " + error);

	}


	/// <summary>
	/// The purchase replay uses callEvent false, so a failed revalidation of an already-owned
	/// purchase raises no fail callback.
	/// </summary>
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> catalogue )
	{
		if(startVarification)
		{
			purchases.ForEach((GooglePurchase obj) => {

				Debug.Log("queryInventory - Purchase: " + obj);
				Product prod = ShopManager.Instance.FindByExternalSKU(obj.productId);

				purchaseSucceededEvent(obj, false);
			});
		}

		startVarification = true;
		catalogue.ForEach((GoogleSkuInfo obj) => { 
			Debug.Log("queryInventory - Catalogue: " + obj); 

			Product p = ShopManager.Instance.FindByExternalSKU(obj.productId);

			if(p != null)
				p.price_currency = obj.priceCurrencyCode;

			if(p != null)
				p.externalPrice.quantity = (float)(obj.priceAmountMicros / 1000000.0);
		} );

		// Broadcast on every successful query, even when the catalogue is empty.
		Messenger.Broadcast("OnProductsVerified");
	}

	void queryInventoryFailedEvent( string error )
	{
		Debug.LogError("queryInventoryFailedEvent: " + error);
	}

	void transactionsRestoredEvent()
	{
		Debug.Log("transactionsRestoredEvent");		
	}

	void transactionRestoreFailedEvent( string error )
	{
		Debug.Log("transactionRestoreFailedEvent: " + error);
	}

	#endregion

	/// <summary>
	/// Only starts the store flow; the result comes back through purchaseSucceededEvent or
	/// purchaseFailedEvent.
	/// </summary>
	override public void Purchase(Product item)
	{
		Debug.Log("Purchase "+item.externalPrice.sku);

		base.Purchase(item);
		GoogleIAB.purchaseProduct(item.externalPrice.sku);
	}

	/// <summary>
	/// Replaces skus with the GetItemsSKU values of every product. The query runs now only if
	/// billing is already known to be supported; otherwise billingSupportedEvent runs it later.
	/// </summary>
	override public void VerifyProducts(Product[] items)
	{
		base.VerifyProducts(items);

		List<string> skus = new List<string>();

		foreach(Product p in items)
		{
			skus.AddRange(p.GetItemsSKU());
		}

		this.skus = skus.ToArray();

		if(GPbillingSupported)
		{
			isVarified = true;
			GoogleIAB.queryInventory(this.skus);
		}
	}

	/// <summary>
	/// Consumes by externalSku so the store allows buying the product again, then reports the
	/// internal sku. A non-200 response does nothing.
	/// </summary>
	public void OnPurchase(ShopPurchaseResponse response)
	{
		if(response.code == 200)
		{
			GoogleIAB.consumeProduct(response.externalSku);
			purchaseCompleteEvent.Invoke(response.sku);
		}
	}

	/// <summary>
	/// qty is raised only from below 1. This way, repeated validations from later inventory queries
	/// save and broadcast the no-ads state just once, while purchaseCompleteEvent still fires each
	/// time.
	/// </summary>
	public void OnPurchaseNonConsume(ShopPurchaseResponse response)
	{
		if(response.code == 200)
		{
			Product p = ShopManager.Instance.Find(response.sku, false);

			if(p != null && p.qty < 1)
			{
				p.qty = 1;

				if(response.sku == GameSettings.Instance.noAdsSku)
				{
					PlayerPrefsExt.SetInt("NoAdsBouth", 1);
					PlayerPrefsExt.Save();
					Messenger.Broadcast("PurchaseNoAdsComplete");
				}	
			}

			purchaseCompleteEvent.Invoke(response.sku);
		}
	}

	// no validation
	public void OnPurchaseWithoutServer(GooglePurchase purchase, Product p)
	{
		GoogleIAB.consumeProduct(purchase.productId);

		purchaseCompleteEvent.Invoke(p.sku);
	}

	/// <summary>
	/// Same ownership rule as OnPurchaseNonConsume, but without a server response; a null product
	/// triggers nothing.
	/// </summary>
	public void OnPurchaseNonConsumeWithoutServer(Product p)
	{
		if(p != null && p.qty < 1)
		{
			p.qty = 1;

			if(p.sku == GameSettings.Instance.noAdsSku)
			{
				PlayerPrefsExt.SetInt("NoAdsBouth", 1);
				PlayerPrefsExt.Save();
				Messenger.Broadcast("PurchaseNoAdsComplete");
			}	
		}

		if(p != null)
			purchaseCompleteEvent.Invoke(p.sku);
	}


	/// <summary>
	/// Because startVarification is true after the first query, this re-query sends every owned
	/// purchase through server validation again.
	/// </summary>
	override public void RestoreCompleatedPurchase()
	{
		if(GPbillingSupported)
		{
			GoogleIAB.queryInventory(this.skus);
		}
	}
}
