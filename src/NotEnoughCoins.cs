/*
 * Popup offering free coins through an ad trigger, or a shop visit that closes this popup first.
 */
using UnityEngine;

public class NotEnoughCoins : Popup {

	public string regionId;
	public AdvertisementTrigger trigger;

	public void ClosePopup()
	{
		PopupStack.Instance.ClosePopup ();
	}

	public void OnFreeCoinsClick()
	{
		trigger.ShowAd ();
	}

	public void OnVisitShopClick()
	{
		PopupStack.Instance.ClosePopup ();
		MenuViewManager.Instance.OnShopViewEvent ();
	}
}
