using System;
using UnityEngine;

/// <summary>
/// Offered when the lives run out close to the best score: yes restores the lives (free a few times,
/// then by buying the live save in the store); no or the countdown ends the game.
/// </summary>
public class SaveMePopup : ConfirmPopup
{
	public float countdown = 5f;

	const string freeTimesKey = "RestoreLivesFreeTimesAtStart";

	void Start()
	{
		title = "lbSaveMe";
		text = PlayerPrefsExt.GetInt(freeTimesKey) > 0 ? "lblSaveMeFree" : "lblSaveMeBuy";
		Lifetime = countdown;
		onChoice1 = OnYes;
		onCancel = EndGame;
		onTimeOut = EndGame;
	}

	static void EndGame()
	{
		GameController.Instance.GameOver(true, 0.5f);
	}

	static void Restore()
	{
		GameController.Instance.RestoreLives(HeartsManager.Instance.GetLives());
	}

	static void OnYes()
	{
		int freeTimes = PlayerPrefsExt.GetInt(freeTimesKey);
		if (freeTimes > 0)
		{
			freeTimes--;
			PlayerPrefsExt.SetInt(freeTimesKey, freeTimes);
			PlayerPrefsExt.Save();
			// The last free save starts the wait until the next one.
			if (freeTimes == 0)
				GameController.Instance.timeStartForRestoreSaveMe = DateTime.Now;
			Restore();
			return;
		}

		ShopManager shop = ShopManager.Instance;
		Product liveSave = shop.Find(GameSettings.Instance.liveSaveSku, false);
		if (liveSave == null || liveSave.externalPrice == null || string.IsNullOrEmpty(liveSave.price_currency))
		{
			// The store cannot sell it now (ShopManager tells the player so): the round ends.
			shop.Purchase(liveSave);
			EndGame();
			return;
		}

		// One answer comes back from the store; each handler runs once and drops the other one.
		EventDelegate success = null, fail = null;
		success = new EventDelegate(() => { shop.onFailPurchase.Remove(fail); Restore(); });
		fail = new EventDelegate(() => { shop.onSuccesPurchase.Remove(success); EndGame(); });
		success.oneShot = true;
		fail.oneShot = true;
		shop.onSuccesPurchase.Add(success);
		shop.onFailPurchase.Add(fail);
		shop.Purchase(liveSave);
	}
}
