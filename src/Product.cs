/*
 * Carries one shop catalogue entry between the parsed JSON Hashtable and game code, in both
 * directions. FromJson overwrites only the fields whose keys are present, so absent keys keep
 * earlier or default values. ToJsonObject writes every field and skips externalPrice and items
 * only while they are null.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A shop product. Internal products (upgrades) cost internalPrice coins and have no externalPrice;
/// external ones are bought in the app store. qty above 0 means bought.
/// </summary>
public class Product : JsonInterface
{
	public string sku;
	public int qty;
	public string type;
	public string subType;
	public int internalPrice;
	public ExternalPrice externalPrice;
	public string price_currency;
	public Item[] items;
	public string image;
	public string title;
	public string description = string.Empty;
	public List<string> categories = new List<string>();

	public string[] GetItemsSKU()
	{
		// Gives a one-element array holding externalPrice.sku when there is an external price with
		// a non-empty sku, else an empty array, so a product with only an internal price adds no
		// store id.
		return externalPrice != null && !string.IsNullOrEmpty(externalPrice.sku) ? new string[] { externalPrice.sku } : new string[0];
	}

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("sku")) sku = (string)json["sku"];
		if (json.Contains("qty")) qty = ToInt(json["qty"]);
		if (json.Contains("type")) type = (string)json["type"];
		if (json.Contains("subType")) subType = (string)json["subType"];
		if (json.Contains("internalPrice")) internalPrice = ToInt(json["internalPrice"]);
		// Tested by type rather than Contains: a missing key or a null value reads as null from
		// the Hashtable, fails the is test and leaves the field unchanged; items and categories
		// work the same way.
		if (json["externalPrice"] is Hashtable)
		{
			externalPrice = new ExternalPrice();
			externalPrice.FromJson((Hashtable)json["externalPrice"]);
		}
		if (json.Contains("price_currency")) price_currency = (string)json["price_currency"];
		if (json["items"] is ArrayList) items = MiniJsonExtensions.toList<Item>((ArrayList)json["items"]).ToArray();
		if (json.Contains("image")) image = (string)json["image"];
		if (json.Contains("title")) title = (string)json["title"];
		// A JSON null description becomes string.Empty, so this line never sets description to
		// null.
		if (json.Contains("description")) description = (string)json["description"] ?? string.Empty;
		if (json["categories"] is ArrayList) categories = MiniJsonExtensions.asList<string>((ArrayList)json["categories"]);
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["sku"] = sku;
		json["qty"] = qty;
		json["type"] = type;
		json["subType"] = subType;
		json["internalPrice"] = internalPrice;
		if (externalPrice != null) json["externalPrice"] = externalPrice;
		json["price_currency"] = price_currency;
		if (items != null) json["items"] = items;
		json["image"] = image;
		json["title"] = title;
		json["description"] = description;
		json["categories"] = categories;
	}
}
