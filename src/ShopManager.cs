/*
 * Singleton that owns the store-priced and coin-priced catalogues and routes purchases. Awake
 * attaches the Google and internal shops, loads the cached or bundled catalogues, then fetches
 * from the server. Every load saves the external catalogue and asks the store shop to verify
 * prices. Purchase sends store-priced items to the store shop. Coin-priced items go to
 * ShopInternal, or are settled locally against the balance when server verification is off. A
 * completed store purchase credits the coin items, counts the purchase and broadcasts balance and
 * completion messages.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour
{
	public const string METHOD_SHOP = "shop";

	/// <summary>
	/// Assigned in Awake; Instance returns null before then.
	/// </summary>
	protected static ShopManager _instance = null;

	public static ShopManager Instance
	{ 
		get
		{ 
			return _instance;
		}
	}

	public TextAsset configInternal;
	public TextAsset configExternal;

	ShopBase shop;
	ShopInternal shopInternal;

	ProductsCache currentInventoryExternal;
	ProductsCache currentInventoryInternal;

	/// <summary>
	/// Becomes true once any external product has a price_currency, meaning the store has filled in
	/// prices.
	/// </summary>
	bool verifyCompleted = false;

	public List<EventDelegate> productsLoadedEvents = new List<EventDelegate>();
	/// <summary>
	/// When false, coin-priced purchases are deducted locally instead of going through
	/// ShopInternal.
	/// </summary>
	public bool verifyPurchaseByServer = true;
	public List<string> notToStoreProducts = new List<string>();

	public List<EventDelegate> onSuccesPurchase = new List<EventDelegate>();
	public List<EventDelegate> onFailPurchase = new List<EventDelegate>();

	void Awake()
	{
		_instance = this;
		gameObject.name = this.GetType().ToString();
		DontDestroyOnLoad(this);

		// The shops must exist before LoadCache, because OnProductsLoaded calls
		// shop.VerifyProducts.
		this.shop = gameObject.AddComponent<ShopGoogle>();
		shopInternal = gameObject.AddComponent<ShopInternal>();

		// The cache loads first so FetchProducts can send the cached lastUpdate.
		LoadCache();
		FetchProducts();
	}

	void OnEnable()
	{
		Messenger.AddListener<bool>("OnCompletion", OnCompletion);
		Messenger.AddListener<int, bool>("OnBalance", OnBalance);

		this.shop.purchaseCompleteEvent += OnPurchaseCompleted;
		this.shop.purchaseFailEvent += OnPurchaseFail;
		this.shop.purchaseCancelEvent += OnPurchaseCancel;

		// For the internal shop, only the completion callback is subscribed.
		shopInternal.purchaseCompleteEvent += OnPurchaseCompleted;

		PopupStack.Instance.HideBlocker();
	}

	public void OnDisable()
	{
		Messenger.RemoveListener<bool>("OnCompletion", OnCompletion);
		Messenger.RemoveListener<int, bool>("OnBalance", OnBalance);

		this.shop.purchaseCompleteEvent -= OnPurchaseCompleted;
		this.shop.purchaseFailEvent -= OnPurchaseFail;
		this.shop.purchaseCancelEvent -= OnPurchaseCancel;

		shopInternal.purchaseCompleteEvent -= OnPurchaseCompleted;
	}

	void OnCompletion(bool isComplete)
	{
		if(isComplete)
			FetchProducts();
	}

	/// <summary>
	/// Stores the server time so the next fetch sends it as field "z".
	/// </summary>
	void Load(ShopResponse response)
	{
		currentInventoryExternal.lastUpdate = response.time;
		currentInventoryExternal.SetProducts(response.products);

		OnProductsLoaded(true);
	}

	/// <summary>
	/// Saves both catalogues so that locally set qty values survive, then applies the new balance;
	/// the bool is not read here.
	/// </summary>
	void OnBalance(int coins, bool ignored)
	{
		PlayerPrefsExt.SetString("internal_inventory_cached", MiniJSON.jsonEncode(currentInventoryInternal));
		PlayerPrefsExt.SetString("external_inventory_cached", MiniJSON.jsonEncode(currentInventoryExternal));
		PlayerInfo.Instance.Balance = coins;
	}

	/// <summary>
	/// A saved cache takes precedence over the bundled config asset for each catalogue.
	/// </summary>
	void LoadCache()
	{
		string internalCache = PlayerPrefsExt.GetString("internal_inventory_cached");
		string externalCache = PlayerPrefsExt.GetString("external_inventory_cached");

		if(!string.IsNullOrEmpty(internalCache))
		{
			currentInventoryInternal = internalCache.toObject<ProductsCache>();
		}else if(configInternal != null)
		{
			currentInventoryInternal = configInternal.text.toObject<ProductsCache>();
		}

		if(!string.IsNullOrEmpty(externalCache))
		{
			currentInventoryExternal = externalCache.toObject<ProductsCache>();
		}else if(configExternal != null)
		{
			currentInventoryExternal = configExternal.text.toObject<ProductsCache>();
		}

		// Runs on cached data, so store verification and productsLoadedEvents start before the
		// server replies.
		OnProductsLoaded(false);
	}

	void OnProductsLoaded(bool effect)
	{
		PlayerPrefsExt.SetString("external_inventory_cached", MiniJSON.jsonEncode(currentInventoryExternal));
		PlayerPrefsExt.Save();

		if(this.shop != null)
			this.shop.VerifyProducts(currentInventoryExternal.products);

		if(EventDelegate.IsValid(productsLoadedEvents))
			EventDelegate.Execute(productsLoadedEvents);
	}

	public void FetchProducts()
	{
		Request req = NetworkController.Instance.CreateRequest();
		req.AddField("z", currentInventoryExternal.lastUpdate);

		NetworkController.Instance.GenericSend<ShopResponse>(req, NetworkController.BASE_URL + METHOD_SHOP, OnGetProducts);
	}

	/// <summary>
	/// 200 reloads the catalogue, 304 keeps the current one, and any other code is only logged.
	/// </summary>
	void OnGetProducts(ShopResponse response)
	{
		string msg = string.Empty;

		switch(response.code)
		{
			case 200:
				LoadShop(response, ref msg);
				break;
			case 304: //no modifications, do nothing
				break;
			default:
				Debug.LogError(response.message);
				break;
		}

		if(!string.IsNullOrEmpty(msg))
		{
			Messenger.Broadcast("ShowMessage", msg, response.error_code);
		}
	}

	public void Purchase(Product item)
	{
		Purchase(item, false);
	}

	public void RestorePurchase()
	{
		this.shop.RestoreCompleatedPurchase();
	}

	public void Purchase(Product item, bool vip)
	{
		if(item == null)
		{
			Debug.LogWarning("Undefined product");
			return;
		}

		if(item.externalPrice != null)
		{
			if(shop != null)
			{
				// An empty price_currency means the store has not filled in prices yet. In that
				// case it re-runs verification and shows a connection error instead of buying.
				if(!string.IsNullOrEmpty(item.price_currency))
				{
					// The blocker is hidden again by OnPurchaseCompleted, OnPurchaseFail or
					// OnPurchaseCancel.
					PopupStack.Instance.ShowBlocker();
					shop.Purchase(item);
				}else{
					this.shop.VerifyProducts(currentInventoryExternal.products);
					PopupStack.Instance.ShowMessage(Localization.Get("lbConnectionError"));
				}
			}else{
				Debug.LogWarning("There is no shop defined for this pratform");
			}
		}else{
			if(shopInternal != null && verifyPurchaseByServer)
			{
				shopInternal.Purchase(item, vip);
			}

			if(!verifyPurchaseByServer)
			{
				int balance = PlayerInfo.Instance.Balance;

				// Example: with a balance of 500 and an internalPrice of 300, OnBalance broadcasts
				// 200 and BalanceInUpgrade grows by 300.
				if(balance >= item.internalPrice)
				{
					// Routing tests SKU substrings in order "bin", "heart", "item", so a SKU
					// containing more than one takes the first match.
					if(item.sku.Contains("bin"))
					{
						foreach(Item i in item.items)
						{
							BinItemsManager.Instance.SetItem(i.sku);
						}
					}else if(item.sku.Contains("heart"))
					{
						HeartsManager.Instance.SetItem(item);
					}else if(item.sku.Contains("item"))
					{
						foreach(Item i in item.items)
						{
							TrashItemManager.Instance.SetItem(i.sku);
						}
					}

					balance -= item.internalPrice;
					PlayerInfo.Instance.BalanceInUpgrade += item.internalPrice;

					// Marks the internal product as owned; the OnBalance broadcast below then
					// saves both catalogues.
					currentInventoryInternal.GetBySKU(item.sku).qty = 1;
					
					Messenger.Broadcast("OnBalance", balance, true);
					Messenger.Broadcast("PurchaseCompleteProduct", item);
					Messenger.Broadcast("PurchaseComplete");
				}else{
					Messenger.Broadcast("OnNotEnoughCoins");
				}
			}else{
				Debug.LogWarning("There is no internal shop");
			}
		}
	}

	void LoadShop(ShopResponse response, ref string msg)
	{
		this.Load(response);
	}

	public bool IsProductBought(string sku, bool _internal)
	{
		return _internal ? currentInventoryInternal.IsProductBought(sku) : currentInventoryExternal.IsProductBought(sku);
	}

	public Product Find(string sku, bool _internal)
	{
		return _internal ? Array.Find(currentInventoryInternal.products, (Product p) => { return p.sku == sku; }) 
						: Array.Find(currentInventoryExternal.products, (Product p) => { return p.sku == sku; });
	}

	void OnPurchaseCompleted()
	{
		FetchProducts();
		NativePluginManager.HideActivityView();
	}

	/// <summary>
	/// Products without an externalPrice never match.
	/// </summary>
	public Product FindByExternalSKU(string sku)
	{
		return Array.Find(currentInventoryExternal.products, (Product p) => { return p.externalPrice != null && p.externalPrice.sku == sku; });
	}

	public Product[] GetCurrentProducts()
	{
		return currentInventoryExternal.products;
	}

	public List<Product> GetProductsByCategory(string category)
	{
		return (new List<Product>(currentInventoryExternal.products)).FindAll( (Product p) => { return p.categories.Contains(category); });
	}

	/// <summary>
	/// Runs onFailPurchase for every failure; only code "7" also starts a restore.
	/// </summary>
	void OnPurchaseFail(string error_code)
	{
		EventDelegate.Execute(onFailPurchase);
		PopupStack.Instance.HideBlocker();

		if( error_code == "7")
		{
			RestorePurchase();
		}
	}

	void OnPurchaseCancel(string sku)
	{
		PopupStack.Instance.HideBlocker();
	}

	/// <summary>
	/// Looks the sku up in the external catalogue and adds each "coin" item to the current balance.
	/// Example: a balance of 100 with coin items of 50 and 25 gives 175; the popup shows 75, and
	/// OnBalance sets 175.
	/// </summary>
	void OnPurchaseCompleted(string sku)
	{
		PopupStack.Instance.HideBlocker();

		Product p = this.Find(sku, false);
		int coins = PlayerInfo.Instance.Balance;

		foreach(Item i in p.items)
		{
			if(i.sku == "coin")
			{
				coins += i.quantity;
			}
		}

		PlayerPrefsExt.SetInt("IAPPurchasesMade", PlayerPrefsExt.GetInt("IAPPurchasesMade") + 1);
		PlayerPrefsExt.Save();

		if(sku != GameSettings.Instance.noAdsSku && sku != GameSettings.Instance.liveSaveSku)// do not show for live save not for NO ADS
		{
			PopupStack.Instance.ShowMessegeIcon(string.Format(Localization.Get("lbCoinsReceived")), p.image, coins - PlayerInfo.Instance.Balance);
		}

		Messenger.Broadcast("PurchaseCoinsComplete", sku);
		Messenger.Broadcast("OnBalance", coins, false);
		Messenger.Broadcast("PurchaseComplete");

		EventDelegate.Execute(onSuccesPurchase);
	}

	public Product[] GetInternalProducts()
	{
		return currentInventoryInternal.products;
	}

	public Product[] GetExternalProducts()
	{
		return currentInventoryExternal.products;
	}

	/// <summary>
	/// Only the internal catalogue is checked, and only qty above 0 counts as bought.
	/// </summary>
	public Product[] GetBougtProducts()
	{
		return Array.FindAll(currentInventoryInternal.products, (Product p) => { return p.qty > 0; });
	}

	/// <summary>
	/// Until some product has a price_currency, each call asks the store shop to verify again.
	/// </summary>
	public void OnVerifyProducts()
	{
		if(!verifyCompleted)
		{
			Product p = Array.Find(currentInventoryExternal.products, delegate(Product prod) {
				return !string.IsNullOrEmpty(prod.price_currency);
			});

			if(p != null)
				verifyCompleted = true;
			else
				// in case we do not finish varification
				this.shop.VerifyProducts(currentInventoryExternal.products);
		}
	}
}
