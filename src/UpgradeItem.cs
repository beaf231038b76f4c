/*
 * Shows one upgrade row built from a list of products and sells the first one that ShopManager
 * reports as not bought; clicks go to ShopManager.Instance.Purchase with that product.
 */
using UnityEngine;

public class UpgradeItem : MonoBehaviour
{
    public UISprite icon;
    public UISprite[] boughtList;
    public GameObject[] canBuyList;
    public UILabel name;
    public UILabel description;
    public UILabel descriptionFirst;
    public GameObject price;
    public GameObject allBought;

    Product buyProduct;

    /// <summary>
    /// canBuyList and boughtList are indexed in step with products, so each needs at least
    /// products.size entries.
    /// </summary>
    public UpgradeItem UpdateInfo(BetterList<Product> products)
    {
        bool check = false;
        for (int i = 0; i < products.size; i++)
        {
            // These are overwritten on every pass, so the last product's image and title are the
            // ones shown.
            icon.spriteName = products[i].image;
            name.text = Localization.Get(products[i].title);

            canBuyList[i].gameObject.SetActive(!ShopManager.Instance.IsProductBought(products[i].sku, true));
            boughtList[i].gameObject.SetActive(ShopManager.Instance.IsProductBought(products[i].sku, true));
            // Example: with three products where only the first is bought, the second supplies
            // description, price and buyProduct, and check then stops the third from overriding
            // it.
            if (!ShopManager.Instance.IsProductBought(products[i].sku, true) && !check)
            {
                description.text = LocalizationDescription(products[i].description);
                price.GetComponentInChildren<UILabel>().text = products[i].internalPrice.ToString();
                check = true;
                buyProduct = products[i];
            }
        }
        if (!check)
        {
            price.SetActive(false);
            allBought.SetActive(true);
			buyProduct = null;
			descriptionFirst.text = Localization.Get("lblMaxLevelReached");
		}
		else
		{
			allBought.SetActive(false);
			descriptionFirst.text = Localization.Get("lblNextLevel");
		}
		EventDelegate.Add(this.gameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnPurchaseProductEvent));
        return this;
    }

    private string LocalizationDescription(string text)
    {
		// Only the first keyword found, in the order lives, Coins, Capacity, Unlimited, is
		// localized; Coins text also gets the localized "constEarn" in front.
		if (text.Contains("lives")) {
			return text.Replace ("lives", Localization.Get ("lives"));
		} 
		else if (text.Contains("Coins")) {
			return Localization.Get ("constEarn") + " " + text.Replace ("Coins", Localization.Get ("Coins"));
		} 
		else if (text.Contains("Capacity")) {
			return text.Replace ("Capacity", Localization.Get ("Capacity"));
		} 
		else if (text.Contains("Unlimited")) {
			return text.Replace ("Unlimited", Localization.Get ("lbUnlim"));
		}
        return text;
    }

    public void OnPurchaseProductEvent()
    {
        ShopManager.Instance.Purchase(buyProduct);
    }
	
}
