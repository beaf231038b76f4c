/*
 * Rebuilds the shop list from ShopManager's external products on each refresh, and hides items
 * whose quantity becomes 1 after a "PurchaseComplete" message. Repositioning is chained: the item
 * table repositions the outer list, which then sets the scroll view's pivot to the top.
 */
using UnityEngine;

public class ShopView : BaseView
{
    public GameObject storeItem;
    public UITable table;
    public UITable shopList;
    public UIScrollView scrollView;

    BetterList<Product> products = new BetterList<Product>();
    BetterList<StoreItem> productsItemsList = new BetterList<StoreItem>();

    void OnEnable()
    {
        Messenger.AddListener("PurchaseComplete", RefreshProducts);
        table.onReposition += RepositionShopList;
        shopList.onReposition += RefreshScrollView;
        // Listeners are in place and verification is requested before the base enable fills the
        // list.
        ShopManager.Instance.OnVerifyProducts();
        base.OnEnable();
    }

    new void OnDisable()
    {
        Messenger.RemoveListener("PurchaseComplete", RefreshProducts);
        table.onReposition -= RepositionShopList;
        shopList.onReposition -= RefreshScrollView;
        base.OnDisable();
    }

    protected override void PrefillView()
    {
        InitProductsList();
        scrollView.ResetPosition();

        base.PrefillView();
    }

    void RefreshProducts()
    {
        for (int i = 0; i < productsItemsList.size; i++)
        {
            // Items with a quantity of 1 are hidden, matching the filter that keeps such items out
            // of a freshly built list.
            if (productsItemsList[i].BuyProduct.qty == 1)
            {
                productsItemsList[i].gameObject.SetActive(false);
            }
        }
        table.Reposition();
    }

    void InitProductsList()
    {
        foreach (StoreItem product in productsItemsList)
        {
            DestroyImmediate(product.gameObject);
        }

        productsItemsList.Clear();

        foreach (Product product in ShopManager.Instance.GetExternalProducts())
        {
            // List.Find returns null when the SKU is absent, so a product is shown only if it is
            // not in notToStoreProducts and its quantity is not 1.
            if (string.IsNullOrEmpty(ShopManager.Instance.notToStoreProducts.Find(delegate(string sku) { return sku == product.sku; })) 
                && product.qty != 1)
            {
                GameObject storeItemTemp = Instantiate(storeItem) as GameObject;
                storeItemTemp.transform.parent = table.transform;
                storeItemTemp.transform.localScale = Vector3.one;

                productsItemsList.Add(storeItemTemp.GetComponent<StoreItem>().UpdateInfo(product));
            }          
        }

        table.Reposition();
    }

    void RepositionShopList()
    {
        shopList.Reposition();
    }

    void RefreshScrollView()
    {
        scrollView.contentPivot = UIWidget.Pivot.Top;
    }
}
