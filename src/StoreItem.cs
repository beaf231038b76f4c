/*
 * Fills one shop row from a Product and forwards clicks on it to ShopManager.Instance.Purchase
 * with the stored product. UpdateInfo must run before a click, because buyProduct is only set
 * there.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour {

    public UISprite icon;
    public UILabel name;
    public GameObject bonus;
    public UILabel price;

    Product buyProduct;

    public Product BuyProduct {
        get {
            return buyProduct;
        }
    }

    public StoreItem UpdateInfo(Product product) {
       
            icon.spriteName = product.image; 
            name.text = LocalizationTitle(product.title);
            // Example: quantity 5 and currency "USD" give "5 USD".
            price.text = product.externalPrice.quantity.ToString() + " " + product.price_currency;     	
       
            bonus.GetComponentInChildren<UILabel>().text = LocalizationDescription(product.description);
            // The bonus badge is shown only when the product has a non-empty description.
            bonus.SetActive(!string.IsNullOrEmpty(product.description));

        buyProduct = product;

        EventDelegate.Add(this.gameObject.GetComponent<UIButton>().onClick, new EventDelegate.Callback(OnPurchaseProductEvent));
        // A product whose qty is 1 still gets a filled row, which is then hidden.
        if (product.qty == 1)
        {
            gameObject.SetActive(false);
        }
        return this;
    }

    private string LocalizationDescription(string text)
    {
        // Every occurrence of "save" is swapped for its localized word; other text passes through
        // unchanged.
        if (text.Contains("save"))
        {
            return text.Replace("save", Localization.Get("save"));
        }
        return text;
    }

    private string LocalizationTitle(string text)
    {
        if (text.Contains("No Ads"))
        {
            return text.Replace("No Ads", Localization.Get("constNoADS"));
        }
        return text;
    }

    public void OnPurchaseProductEvent() {
        ShopManager.Instance.Purchase(buyProduct);
    }

}
