/*
 * Defines the store-independent purchase contract: store shops override Purchase, VerifyProducts
 * and RestoreCompleatedPurchase, and report results through the three string callbacks.
 */
using UnityEngine;

public class ShopBase : MonoBehaviour
{
	public virtual string SkuSuffix { get { return ".test"; } }
	public const string METHOD_PURCHASE = "shop/purchase";

	public delegate void Callback(string arg);

	public Callback purchaseCompleteEvent;
	public Callback purchaseFailEvent;
	public Callback purchaseCancelEvent;

	virtual public void Purchase(Product item)
	{
	}

	virtual public void VerifyProducts(Product[] items)
	{
	}

	virtual public void RestoreCompleatedPurchase()
	{}
}
