using System.Collections;

/// <summary>
/// What a product gives: an item sku (a bin, a trash item, lives, "coin") and its quantity.
/// </summary>
public class Item : JsonInterface
{
	public string sku;
	public int quantity;

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("sku")) sku = (string)json["sku"];
		if (json.Contains("quantity")) quantity = ToInt(json["quantity"]);
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["sku"] = sku;
		json["quantity"] = quantity;
	}
}
