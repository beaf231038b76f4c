// Stand-in for the Prime31 Google Play billing plug-in's purchase record (GooglePurchase): not the plug-in.
public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string originalJson;
	public string signature;

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId;
	}
}
