using System;
using System.Collections;

/// <summary>
/// A product list with the time of the catalogue it came from ({"lastUpdate":1,"products":[...]}).
/// </summary>
public class ProductsCache : JsonInterface
{
	public int lastUpdate;
	public Product[] products = new Product[0];

	/// <summary>
	/// Takes a new catalogue; what was bought and the store's price stay known for the same skus.
	/// </summary>
	public void SetProducts(Product[] newProducts)
	{
		if (newProducts == null)
			return;
		foreach (Product p in newProducts)
		{
			Product old = GetBySKU(p.sku);
			if (old == null)
				continue;
			if (p.qty == 0)
				p.qty = old.qty;
			if (string.IsNullOrEmpty(p.price_currency) && p.externalPrice != null && old.externalPrice != null)
			{
				p.price_currency = old.price_currency;
				p.externalPrice.quantity = old.externalPrice.quantity;
			}
		}
		products = newProducts;
	}

	public bool IsProductBought(string sku)
	{
		Product p = GetBySKU(sku);
		return p != null && p.qty > 0;
	}

	public Product GetBySKU(string sku)
	{
		return Array.Find(products, p => p.sku == sku);
	}

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("lastUpdate")) lastUpdate = ToInt(json["lastUpdate"]);
		if (json["products"] is ArrayList) products = MiniJsonExtensions.toList<Product>((ArrayList)json["products"]).ToArray();
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["lastUpdate"] = lastUpdate;
		json["products"] = products;
	}
}
