/*
 * Builds and refreshes a scrollable table of shop upgrades, and reacts to purchase, coin and
 * rewarded-ad messages. While the view is enabled it listens on the Messenger: purchase
 * completions either rebuild the table or open an unlock popup and send analytics, a lack of coins
 * opens a popup, and a finished ad shows a reward and broadcasts a raised balance. PrefillView
 * builds the table once and hooks the shop's products-loaded event so that later loads rebuild it.
 * A rebuild groups the shop's internal products by type and subtype and creates one row per
 * subtype.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// View whith upgrades. 
/// </summary>
public class UpgradeView : BaseView
{
	public GameObject upgradeItem;
	public UITable table;
	public UIScrollView scrollView;
	public GameObject unlockedItemPopup;
	public GameObject notEnouthCoinsPopup;

	/// <summary>
	/// Products grouped by type, then by subtype; replaced on every rebuild.
	/// </summary>
	private Dictionary<string, Dictionary<string, BetterList<Product>>> upgrades = new Dictionary<string, Dictionary<string, BetterList<Product>>> ();
	/// <summary>
	/// Rows currently in the table, kept so the next rebuild can destroy them.
	/// </summary>
	private BetterList<UpgradeItem> upgradeItemsList = new BetterList<UpgradeItem>();
	
    /// <summary>
    /// Each listener added here is removed with the same name and type arguments in OnDisable, so a
    /// disabled view receives no messages.
    /// </summary>
    private void OnEnable ()
    {
    	base.OnEnable ();
    	Messenger.AddListener ("PurchaseComplete", InitUpgradesList);
    	Messenger.AddListener<Product> ("PurchaseCompleteProduct", PurcaseItemComplete);
    	Messenger.AddListener ("OnNotEnoughCoins", ShowNotEnouthCoins);
    	Messenger.AddListener<ShowResult, string, int> ("OnRewardableAdViewed", CheckRewardableAds);
    }
    
    private void OnDisable ()
    {
    	base.OnDisable ();
    	Messenger.RemoveListener ("PurchaseComplete", InitUpgradesList);
    	Messenger.RemoveListener<Product> ("PurchaseCompleteProduct", PurcaseItemComplete);
    	Messenger.RemoveListener ("OnNotEnoughCoins", ShowNotEnouthCoins);
        Messenger.RemoveListener<ShowResult, string, int> ("OnRewardableAdViewed", CheckRewardableAds);
    }
    
    /// <summary>
    /// Runs for each completed product purchase: shows the unlock popup first, then records
    /// analytics.
    /// </summary>
    private void PurcaseItemComplete (Product item)
    {
		ShowPopupPurcaseComplete (item);
		AnaliticsEventTrigger (item);
	}

    private void ShowPopupPurcaseComplete (Product item)
    {
		// Instantiates the popup prefab under the UI root and hands it to the popup stack; the
		// lookup below then reads the stack's current popup.
		PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(this.gameObject), unlockedItemPopup));
	
		UnlockItemPopup unlockedItem = PopupStack.CurrentPopup.GetComponent<UnlockItemPopup>();
		if (unlockedItem != null)
		{
			unlockedItem.ShowUnlockedItem(item);
		}
    }
    
    /// <summary>
    /// Prefill the view.
    /// </summary>
    protected override void PrefillView ()
    {
		InitUpgradesList ();
		// Later product loads call OnSuccassPurchase, which rebuilds the list again.
		EventDelegate.Add (ShopManager.Instance.productsLoadedEvents, OnSuccassPurchase);
		scrollView.ResetPosition ();
		base.PrefillView ();
    }
    
    /// <summary>
    /// Raises the succass purchase event.
    /// </summary>
    void OnSuccassPurchase ()
    {
		InitUpgradesList ();
    }

    /// <summary>
    /// Inits the upgrades list.
    /// </summary>
    private void InitUpgradesList ()
    {
		// DestroyImmediate removes the old rows at once, so the table's Reposition below sees only
		// the new ones.
		foreach (UpgradeItem item in upgradeItemsList)
		{
			DestroyImmediate (item.gameObject);
		}

		upgrades.Clear ();
		upgradeItemsList.Clear ();
			
		upgrades = GroupByTypes (ShopManager.Instance.GetInternalProducts());

		int sectionPriority = 1;
		int priority = 2;
		foreach (KeyValuePair<string, Dictionary<string, BetterList<Product>>> tab in upgrades)
		{
			foreach(KeyValuePair<string, BetterList<Product>> item in tab.Value)
			{
				GameObject obj = Instantiate(upgradeItem) as GameObject;
				obj.transform.parent = table.transform;
				obj.transform.localScale = Vector3.one;
				// The name is the section index, then the row index, then the type key. Sections
				// start at 1 and rows at 2, so the first type's subtypes are named "12"+key and
				// "13"+key, and the second type's start again at "22"+key.
				obj.name = sectionPriority.ToString() + priority + tab.Key;
				
				// Each row receives every product of one subtype.
				upgradeItemsList.Add(obj.GetComponent<UpgradeItem>().UpdateInfo(item.Value));
				priority++; 
			}
			
			sectionPriority++;
			priority = 2;
		}	

		table.Reposition ();
    }
    
    /// <summary>
    /// Groups the by types.
    /// </summary>
    private Dictionary<string, Dictionary<string, BetterList<Product>>> GroupByTypes(Product[] products)
    {
		// Appends each product under its type and subtype, creating the inner dictionary and list
		// the first time either is seen. For products A(type x, sub s), B(x, s) and C(x, t), the
		// result is {x: {s: [A, B], t: [C]}}, with input order kept within each list.
		Dictionary<string, Dictionary<string, BetterList<Product>>> baseProducts = new Dictionary<string, Dictionary<string, BetterList<Product>>>();

		foreach (Product item in products)
		{
			if (baseProducts.ContainsKey (item.type))
			{
				if (baseProducts[item.type].ContainsKey (item.subType))
				{
					baseProducts[item.type][item.subType].Add(item);
				}

				else
				{
					baseProducts[item.type].Add (item.subType, new BetterList<Product> ());
					baseProducts[item.type][item.subType].Add (item);
				}
			}
			
			else
			{
				baseProducts.Add (item.type, new Dictionary<string, BetterList<Product>>());
				baseProducts[item.type].Add (item.subType, new BetterList<Product> ());
				baseProducts[item.type][item.subType].Add (item);
			}
		}
		
		return baseProducts;
   	}

   	/// <summary>
   	/// Shows the not enouth coins.
   	/// </summary>
   	private void ShowNotEnouthCoins ()
   	{
		// No popup opens if the prefab field is unset.
		if (notEnouthCoinsPopup != null)
		{
			PopupStack.Instance.OpenPopup(NGUITools.AddChild(NGUITools.GetRoot(this.gameObject), notEnouthCoinsPopup));
		}
   	}
   
   	/// <summary>
   	/// Checks the rewardable ads.
   	/// </summary>
   	/// <param name="result">Result.</param>
   	/// <param name="zoneId">Zone identifier.</param>
   	/// <param name="coins">Coins.</param>
   	void CheckRewardableAds (ShowResult result, string zoneId, int coins)
   	{
   	    // A finished ad shows a message with the reward quantity from GameSettings and broadcasts
   	    // the current balance plus that quantity. A failed ad shows a no-video message, and any
   	    // other result does nothing.
   	    if (result == ShowResult.Finished)
   	    {
			PopupStack.Instance.ShowMessegeIcon (Localization.Get ("lbCoinsReceived"), "Coins_Tier3", GameSettings.Instance.adsRewardCoinsQuantity);
			Messenger.Broadcast<int, bool>("OnBalance", PlayerInfo.Instance.Balance + GameSettings.Instance.adsRewardCoinsQuantity, false);

   	    }
   	    else if (result == ShowResult.Failed)
   	    {
			PopupStack.Instance.ShowMessage (Localization.Get ("lblNoVideo"));
   	    }
   	}

	private void AnaliticsEventTrigger (Product item)
	{
		ParametrProcessor.UserCurrentCoins = PlayerInfo.Instance.Balance;
		ParametrProcessor.UserTotalCoinsEarned = PlayerInfo.Instance.BalanceInGames;
		ParametrProcessor.CoinsSpentOnUpgrade = PlayerInfo.Instance.BalanceInUpgrade;
		// The count of bought products minus 11; it becomes negative when fewer than 11 are
		// bought.
		ParametrProcessor.UpgradesMade = ShopManager.Instance.GetBougtProducts ().Length - 11;
		ParametrProcessor.UpgradeName = item.sku;
		ParametrProcessor.GamesPlayed = PlayerInfo.Instance.GamesPlayed;
		ParametrProcessor.TotalGameTimeMin = PlayerInfo.Instance.TotalTimeInGame;
		
		// Read before the flag is stored, so the first upgrade reports false and later ones report
		// true.
		ParametrProcessor.UpgradePreviouslyMade = PlayerPrefsExt.GetInt ("UpgradePreviouslyMade") == 1;
		
		if (!ParametrProcessor.UpgradePreviouslyMade)
		{
			PlayerPrefsExt.SetInt ("UpgradePreviouslyMade", 1);
			PlayerPrefsExt.Save ();
		}

		// Sends the event using the values just set on ParametrProcessor; it needs an
		// AnaliticsEventTrigger component on this object.
		this.transform.GetComponent<AnaliticsEventTrigger> ().TriggerEvent ();
	}
}
