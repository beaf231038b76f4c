using System.Collections;

/// <summary>
/// The server's answer to a purchase validation: the product sku and the store sku it was bought as.
/// </summary>
public class ShopPurchaseResponse : JsonInterface
{
	public int code;
	public string sku;
	public string externalSku;

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("code")) code = ToInt(json["code"]);
		if (json.Contains("sku")) sku = (string)json["sku"];
		if (json.Contains("externalSku")) externalSku = (string)json["externalSku"];
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["code"] = code;
		json["sku"] = sku;
		json["externalSku"] = externalSku;
	}
}
