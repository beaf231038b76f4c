using System.Collections;

/// <summary>
/// A product's price in the app store: the store sku and the amount (in price_currency).
/// </summary>
public class ExternalPrice : JsonInterface
{
	public string sku;
	public float quantity;

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("sku")) sku = (string)json["sku"];
		if (json.Contains("quantity")) quantity = ToFloat(json["quantity"]);
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["sku"] = sku;
		json["quantity"] = quantity;
	}
}
