// Stand-in for the Prime31 Google Play billing plug-in's store product details (GoogleSkuInfo): not the plug-in.
public class GoogleSkuInfo
{
	public string productId;
	public string priceCurrencyCode;
	public long priceAmountMicros;

	public override string ToString()
	{
		return "<GoogleSkuInfo> productId: " + productId + ", price: " + (priceAmountMicros / 1000000.0).ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + priceCurrencyCode;
	}
}
