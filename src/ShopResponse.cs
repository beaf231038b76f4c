/*
 * Reads the shop call's answer from a parsed JSON Hashtable and writes it back; keys absent from
 * the JSON leave their fields unchanged.
 */
using System.Collections;

/// <summary>
/// The server's answer to "shop": code 200 with the catalogue time and products, 304 when unchanged.
/// </summary>
public class ShopResponse : JsonInterface
{
	public int code;
	public string message;
	public int error_code;
	public int time;
	public Product[] products;

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("code")) code = ToInt(json["code"]);
		if (json.Contains("message")) message = (string)json["message"];
		if (json.Contains("error_code")) error_code = ToInt(json["error_code"]);
		if (json.Contains("time")) time = ToInt(json["time"]);
		// Without an array under products, as in a bare {"code":304} answer, products stays null
		// or keeps any earlier value.
		if (json["products"] is ArrayList) products = MiniJsonExtensions.toList<Product>((ArrayList)json["products"]).ToArray();
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["code"] = code;
		json["message"] = message;
		json["error_code"] = error_code;
		json["time"] = time;
		json["products"] = products;
	}
}
