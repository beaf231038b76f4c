/*
 * Tests the menu's upgrade list. A test buys bin, item and life levels with coins and checks
 * prices, level marks, unlock popups, the analytics event and achievement counters, then that
 * bought levels hold in the next round. Rich sets a balance and restarts so the menu starts with
 * it, and the caller disposes the returned game. Further tests cover buying a chain to its end, a
 * short balance that offers a video and the shop, and the upgrade badge with its scheduled popup.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UpgradeTests
	{
		/// <summary>
		/// Path prefix of the upgrade rows, which are named 12bins, 22items and 32hearts.
		/// </summary>
		const string Rows = "MainView/Menu/UpgradeView/Scroll/Table/";

		static TestGame Rich(int coins)
		{
			TestGame game = new TestGame();
			// The balance is set before Restart, so the restarted menu shows it.
			PlayerInfo.Instance.Balance = coins;
			game.Restart();
			return game;
		}

		[Fact]
		public void AnUpgradeBoughtWithCoinsShowsEverywhereAndIsRealInTheNextRound()
		{
			using (TestGame game = Rich(1000))
			{
				string list = game.Do("tap UpgradeButton", "wait 1", "show");
				// Before any purchase each row marks only its first level as bought and shows the
				// next level's price and effect.
				Assert.Contains(Rows + "12bins/Description = Capacity 15", list);
				Assert.Contains(Rows + "12bins/Price/Text = 100", list);
				Assert.Contains(Rows + "22items/Price/Text = 150", list);
				Assert.Contains(Rows + "32hearts/Description = 4 lives", list);
				Assert.Contains(Rows + "12bins/Bought1 = level_bought", list);
				Assert.DoesNotContain("Bought2", list);

				string bin = game.Do("tap 12bins", "wait 1", "show");
				// Worked: 1000 − 100 = 900 coins. The next bin level costs 250, and capacity goes
				// from 10 to 15, hence +5. The first purchase reports UpgradesMade=1 and
				// UpgradePreviouslyMade=False.
				Assert.Contains("MainView/Menu/Coins = 900", bin);
				Assert.Contains(Rows + "12bins/Bought2 = level_bought", bin);
				Assert.Contains(Rows + "12bins/Price/Text = 250", bin);
				Assert.Contains("UnlockItemPopup(Clone)/Title = New bin!", bin);
				Assert.Contains("UnlockItemPopup(Clone)/Score = 15", bin);
				Assert.Contains("UnlockItemPopup(Clone)/PlusCapacity = +5", bin);
				Assert.Contains("UPGRADE_MADE {UpgradeName=bin_food_02, UpgradePreviouslyMade=False, UpgradesMade=1, UserCurrentCoins=900", bin);
				Assert.Equal(2, AchievementsManager.Instance.GetParameterValue(AchievementParameters.BinLevel));
				Assert.Equal(1, AchievementsManager.Instance.GetParameterValue(AchievementParameters.BinUpgrades));

				// The lower rows are reached by scrolling the list.
				string item = game.Do("tap Ok", "flick 12bins 0 600", "tap 22items", "wait 1", "show");
				Assert.Contains("UnlockItemPopup(Clone)/Title = New trash item!", item);
				Assert.Contains("UnlockItemPopup(Clone)/ItemIcon = fish_bone", item);
				Assert.Contains("UnlockItemPopup(Clone)/Score = 20", item);
				Assert.Contains("UnlockItemPopup(Clone)/Coins = 2", item);
				// The item level costs 150, leaving 900 − 150 = 750. From the second purchase on,
				// UpgradePreviouslyMade is True.
				Assert.Contains("UpgradeName=item_food_02, UpgradePreviouslyMade=True, UpgradesMade=2", item);

				string heart = game.Do("tap Ok", "flick 22items 0 600", "tap 32hearts", "wait 1", "show");
				Assert.Contains("UnlockItemPopup(Clone)/Title = More lives!", heart);
				Assert.Contains("UnlockItemPopup(Clone)/Score = 4", heart);
				// Worked: 750 − 550 = 200 coins for the second life level.
				Assert.Contains("MainView/Menu/Coins = 550", heart);

				game.Restart();
				// The seed makes the next round's draws repeatable, so a fish_bone worth 2 coins
				// turns up within the polling below.
				Random.seed = 3;
				Assert.Contains(Rows + "32hearts/Bought2 = level_bought", game.Do("tap UpgradeButton", "wait 1", "show"));
				string round = game.Do("tap Back", "wait 1", "tap Play", "wait 3", "show");
				Assert.Contains("MainView/Game/GameView/Lives = 4", round);
				Assert.Contains("Food 0/15", round);
				Assert.Contains("Glass 0/10", round);
				// Polls in one-second steps for at most 20 more seconds until the new item shows.
				for (int i = 0; i < 20 && !round.Contains("fish_bone, 2 coins"); i++)
					round = game.Do("wait 1", "show");
				Assert.Contains("fish_bone, 2 coins", round);
			}
		}

		[Fact]
		public void AChainBoughtToTheEndShowsMaxLevel()
		{
			using (TestGame game = Rich(3700))
			{
				// The rows below the list's area take no touch: the menu bar under them gets it.
				string bar = game.Do("tap UpgradeButton", "wait 1", "tap ShopButton", "wait 1", "show");
				Assert.Contains("view: Menu/ShopView", bar);
				Assert.DoesNotContain("UPGRADE_MADE", bar);
				// Two flicks scroll the list so the 32hearts row is in reach.
				game.Do("tap UpgradeButton", "wait 1", "flick 12bins 0 600", "flick 22items 0 600");
				// Four purchases buy levels 2 to 5 and spend all 3700 coins.
				for (int i = 0; i < 4; i++)
					game.Do("tap 32hearts", "wait 1", "tap Ok", "wait 1");
				// The tap at maximum level spends nothing, so coins stay at 0, and the snapshot
				// carries the "Undefined product" line.
				string max = game.Do("show", "tap 32hearts", "wait 1", "show");
				Assert.Contains(Rows + "32hearts/MaxLevel = Maximum level reached", max);
				Assert.Contains(Rows + "32hearts/Bought5 = level_bought", max);
				Assert.DoesNotContain("32hearts/Price", max);
				Assert.Contains("MainView/Menu/Coins = 0", max);
				Assert.Contains("Undefined product", max);
				Assert.Contains("achievement achievement_7_lives", max);
			}
		}

		[Fact]
		public void WithoutEnoughCoinsTheGameOffersAVideoAndTheShop()
		{
			using (TestGame game = new TestGame())
			{
				// With zero coins the bin upgrade opens NotEnoughCoins and makes no purchase.
				string poor = game.Do("tap UpgradeButton", "wait 1", "tap 12bins", "wait 1", "show");
				Assert.Contains("popups: NotEnoughCoins(Clone)", poor);
				Assert.DoesNotContain("UPGRADE_MADE", poor);

				// The free-coins button plays an ad, logged as Finished, and grants 50 coins.
				string video = game.Do("tap FreeCoins", "wait 1", "show");
				Assert.Contains("[Ads] show ad, zone default: Finished", video);
				Assert.Contains("InfoPopup(Clone)/CoinsCount = 50", video);
				Assert.Contains("MainView/Menu/Coins = 50", video);

				// VisitShop closes the popups and switches to the shop view.
				string shop = game.Do("tap Ok", "tap VisitShop", "wait 1", "show");
				Assert.Contains("view: Menu/ShopView", shop);
				Assert.Contains("popups: none", shop);
			}
		}

		[Fact]
		public void TheBadgeCountsWhatTheBalanceBuysAndItsPopupComesOnSchedule()
		{
			using (TestGame game = new TestGame())
			{
				PlayerInfo.Instance.Balance = 150;
				// With CountGame at 3, this round's game over is the fourth refresh, which is off
				// the schedule.
				PlayerPrefs.SetInt("CountGame", 3);
				game.Restart();
				// The popup comes on the refreshes 3, 8, 18...: the fourth shows none.
				string over = game.Do("tap Play", "wait 45", "show");
				Assert.Contains("view: Game/GameOverView", over);
				Assert.Contains("GameOverView/Upgrade/Badge = 10", over);
				Assert.Contains("popups: none", over);

				// With CountGame at 7, the next refresh is the eighth, which is on the schedule,
				// so the popup shows.
				PlayerPrefs.SetInt("CountGame", 7);
				string popup = game.Do("tap Replay", "wait 45", "show");
				Assert.Contains("UpgradePopup(Clone)/Upgrade(Clone)/Badge = 10", popup);
				// Tapping the popup's upgrade button opens the upgrade view.
				Assert.Contains("view: Menu/UpgradeView", game.Do("tap UpgradePopup(Clone)/Upgrade(Clone)", "wait 1", "show"));

				// A table of one repeat comes every 3 refreshes: 3, 6, 9...
				GameSettings.Instance.updatePopUpShowTable.RemoveRange(1, 2);
				// With CountGame at 5, the next refresh is the sixth, a multiple of 3, so the
				// popup shows again.
				PlayerPrefs.SetInt("CountGame", 5);
				Assert.Contains("UpgradePopup(Clone)/Upgrade(Clone)/Badge = 10", game.Do("tap Back", "wait 1", "tap Play", "wait 45", "show"));
			}
		}
	}
}
