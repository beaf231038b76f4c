/*
 * Handles products that have no store price: Purchase only shows a message, and OnPurchase
 * forwards a successful server response's sku to purchaseCompleteEvent.
 */
using System;
using UnityEngine;

public class ShopInternal : ShopBase
{
	public ShopInternal()
	{
	}

	//generate transactionId

	string GenerateTxnID()
	{
		return System.Guid.NewGuid().ToString();
	}
	
	public void Purchase(Product item, bool vip)
	{
		PopupStack.Instance.ShowMessage("Product has no external price");
	}

	void OnPurchase(ShopPurchaseResponse response)
	{
		if(response.code == 200)
		{
			purchaseCompleteEvent.Invoke(response.sku);
		}
	}
}
