/*
 * Drives the shop, in-app purchases and ads through TestGame's scripted input and checks them
 * against the "show" dump. That dump also lists what the test store, the test server, the ad
 * service and the analytics were asked to do. The store, GoogleIAB, refuses payment unless
 * PayNextPurchase was called, and Advertisement plays a video to the end unless SetNextResult
 * picks another outcome. The catalogue comes either from its PlayerPrefs cache or from the shop
 * call, depending on that cache's lastUpdate. Some of the tests restart the game to check what was
 * saved.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Game.Tests
{
	public class ShopTests
	{
		[Fact]
		public void TheShopListsTheStorePricesAndAnUnpaidPurchaseFails()
		{
			using (TestGame game = new TestGame())
			{
				// Before the store answered, the price has no currency and a purchase says so.
				string early = game.Do("tap ShopButton", "show", "tap #1", "show");
				// The price is listed with an empty currency, hence the trailing space.
				Assert.Contains("store item #1 500 Coins  0.99 ", early);
				Assert.Contains("InfoPopup(Clone)/Description = No connection to the store. Please try again later.", early);

				string shop = game.Do("wait 1", "tap Ok", "tap Back", "wait 1", "tap ShopButton", "wait 1", "show");
				Assert.Contains("store item #1 500 Coins  0.99 USD", shop);
				Assert.Contains("store item #4 No Ads  2.99 USD", shop);
				// Live Save is not sold in the shop list.
				Assert.DoesNotContain("Live Save", shop);

				string paying = game.Do("tap #1", "show");
				// A blocker covers the screen while the store asks for payment.
				Assert.Contains("popups: BlockerPopup(Clone)", paying);
				Assert.Contains("[Store] purchase coins.tier1: the store asks for payment", paying);
				string failed = game.Do("wait 1", "show");
				Assert.Contains("failed, the user has not paid", failed);
				Assert.Contains("popups: none", failed);
				// The unpaid purchase gives no coins, closes the blocker and logs no IAP event.
				Assert.Contains("MainView/Menu/Coins = 0", failed);
				Assert.DoesNotContain("IAP_MADE", failed);

				Assert.Contains("[Store] queryInventory coins.tier1", game.Do("tap Restore", "wait 1", "show"));
			}
		}

		[Fact]
		public void TheServerCatalogueIsKeptOn304AndReplacedAndSavedOn200()
		{
			using (TestGame game = new TestGame())
			{
				// A cached catalogue with lastUpdate 2 and a single product titled "Old pack", so
				// the dump shows whether the cache or the server's list is in use.
				string cached = "{\"lastUpdate\":2,\"products\":[{\"sku\":\"coins_tier1\",\"type\":\"coins\",\"externalPrice\":{\"sku\":\"coins.tier1\",\"quantity\":0.99},\"items\":[{\"sku\":\"coin\",\"quantity\":500}],\"title\":\"Old pack\"}]}";
				PlayerPrefs.SetString("external_inventory_cached", cached);
				game.Restart();
				// lastUpdate 2 is the same as the server's time, so it answers 304 and the cached
				// list is kept.
				string kept = game.Do("wait 1", "tap ShopButton", "wait 1", "show");
				Assert.Contains("[Network] shop: code 304", kept);
				Assert.Contains("store item #1 Old pack  0.99 USD", kept);
				Assert.DoesNotContain("store item #2", kept);

				// An older lastUpdate makes the server send its full list, which replaces the
				// cache and is saved with time 2.
				PlayerPrefs.SetString("external_inventory_cached", cached.Replace("\"lastUpdate\":2", "\"lastUpdate\":1"));
				game.Restart();
				string replaced = game.Do("wait 1", "tap ShopButton", "wait 1", "show");
				Assert.Contains("[Network] shop: code 200", replaced);
				Assert.Contains("store item #1 500 Coins  0.99 USD", replaced);
				Assert.Contains("store item #4 No Ads  2.99 USD", replaced);
				Assert.Contains("\"lastUpdate\":2", PlayerPrefs.GetString("external_inventory_cached"));
			}
		}

		[Fact]
		public void APaidPurchaseIsValidatedAndNoAdsStopsTheInterstitials()
		{
			using (TestGame game = new TestGame())
			{
				game.Do("wait 1", "tap ShopButton", "wait 1", "show");
				GoogleIAB.PayNextPurchase();
				string coins = game.Do("tap #1", "wait 1", "show");
				Assert.Contains("[Network] shop/google/validate: code 200", coins);
				// Coins are consumed in the store after the server validates the purchase.
				Assert.Contains("[Store] consume coins.tier1: done", coins);
				Assert.Contains("InfoPopup(Clone)/CoinsCount = 500", coins);
				Assert.Contains("MainView/Menu/Coins = 500", coins);
				Assert.Contains("logEvent 1.FIRST_IAP_MADE {IAP_Name=coins_tier1, IAPPurchasesMade=1", coins);

				GoogleIAB.PayNextPurchase();
				string noAds = game.Do("tap Ok", "tap #4", "wait 1", "show");
				Assert.Contains("logEvent 2.IAP_MADE {IAPPurchasesMade=2, IAP_Name=noads", noAds);
				Assert.Contains("popups: none", noAds);
				// Once No Ads is bought it leaves the shop list.
				Assert.DoesNotContain("No Ads", noAds);

				game.Restart();
				GameSettings.Instance.adsFirstLaunchDelay = 0;
				GameSettings.Instance.adsGamesPlayedDelay = 1;
				// The broadcast applies the changed ad delays.
				Messenger.Broadcast("SettingsLoaded");
				// 45 s of waiting is enough for the round to end on its own, which is when an
				// interstitial could show.
				string round = game.Do("tap Play", "wait 45", "show");
				Assert.Contains("view: Game/GameOverView", round);
				Assert.DoesNotContain("[Ads] show", round);
			}
		}

		[Fact]
		public void InterstitialsWaitForTheFirstDelayThenTheCooldownOrEnoughGames()
		{
			using (TestGame game = new TestGame())
			{
				// The first round shows no ad while the first-launch delay still applies.
				Assert.DoesNotContain("[Ads] show", game.Do("tap Play", "wait 45", "show"));
				GameSettings.Instance.adsFirstLaunchDelay = 0;
				GameSettings.Instance.adsGamesPlayedDelay = 3;
				Messenger.Broadcast("SettingsLoaded");
				// With no first-launch delay, the next finished round shows an ad.
				Assert.Contains("[Ads] show ad, zone default: Finished", game.Do("tap Replay", "wait 45", "show"));
				// The cooldown (180 s) runs: two games are not enough, the third is.
				Assert.DoesNotContain("[Ads] show", game.Do("tap Replay", "wait 45", "tap Replay", "wait 45", "show"));
				Assert.Contains("[Ads] show ad", game.Do("tap Replay", "wait 45", "show"));
			}
		}

		[Fact]
		public void TheRewardedVideoPaysOnlyWhenWatchedToTheEnd()
		{
			using (TestGame game = new TestGame())
			{
				string watched = game.Do("tap ShopButton", "wait 1", "tap Watch", "wait 1", "show");
				// The video pays 50 coins when it is watched to the end.
				Assert.Contains("MainView/Menu/ShopView/WatchAd/Description = Watch a video and get 50 coins!", watched);
				Assert.Contains("InfoPopup(Clone)/CoinsCount = 50", watched);
				Assert.Contains("MainView/Menu/Coins = 50", watched);

				// A skipped video pays nothing and shows no popup.
				Advertisement.SetNextResult(ShowResult.Skipped);
				string skipped = game.Do("tap Ok", "tap Watch", "wait 1", "show");
				Assert.Contains("popups: none", skipped);
				Assert.Contains("MainView/Menu/Coins = 50", skipped);

				Advertisement.SetNextResult(ShowResult.Failed);
				Assert.Contains("InfoPopup(Clone)/Description = No video is available right now.", game.Do("tap Watch", "wait 1", "show"));

				// On a carrier network no video is started at all, and the same message is shown.
				// Reachability is set back before the checks.
				Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
				string carrier = game.Do("tap Ok", "tap Watch", "wait 1", "show");
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				Assert.Contains("InfoPopup(Clone)/Description = No video is available right now.", carrier);
				Assert.DoesNotContain("[Ads] show", carrier);
				Assert.Contains("MainView/Menu/Coins = 50", carrier);
			}
		}
	}
}
