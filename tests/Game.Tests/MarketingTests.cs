/*
 * Checks the prompts and reports around play: when the rate-us alert asks and how its answers
 * change that, the in-app notice of the first start, achievements and scores passed to Social, and
 * the analytics logged on quitting. Rounds are ended by waiting them out, with GamesPlayed set
 * just after the start so that each ending lands on a chosen count. Restart stands for a new
 * launch wherever a value must carry over.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MarketingTests
	{
		// Starts a round and ends it: the game over makes the games played one more than `played`.
		static string Round(TestGame game, string start, int played)
		{
			game.Do(start);
			// For example, played 4 means the round ends as game 5.
			PlayerInfo.Instance.GamesPlayed = played;
			return game.Do("wait 45", "show");
		}

		[Fact]
		public void RateUsAsksAfterTheGamesThenEveryGapAndRemembersTheAnswer()
		{
			using (TestGame game = new TestGame())
			{
				// Ending on game 4 does not ask; ending on game 5 does, offering Rate now and
				// Later.
				Assert.DoesNotContain("Like the game", Round(game, "tap Play", 3));
				string asked = Round(game, "tap Replay", 4);
				Assert.Contains("[Alert] RateUsAlert: \"Like the game?\"", asked);
				Assert.Contains("buttons: positive \"Rate now\", neutral \"Later\"", asked);

				// Later: asked again at game 15, once rateUsLaterTime has passed.
				game.Do("alert neutral");
				Assert.DoesNotContain("Like the game", Round(game, "tap Replay", 14));
				UnityEngine.Object.FindObjectOfType<RateUsAlertManager>().rateUsLaterTime = 0;
				// Even with the wait zeroed, ending on game 16 does not ask, while ending on game
				// 15 on the next line does.
				Assert.DoesNotContain("Like the game", Round(game, "tap Replay", 15));
				Assert.Contains("Like the game", Round(game, "tap Replay", 14));

				// Rate now opens the store review page, after which a round ending on game 25 no
				// longer asks.
				Assert.Contains("[Native] open the store review page of game", game.Do("alert positive", "show"));
				Assert.DoesNotContain("Like the game", Round(game, "tap Replay", 24));
			}
		}

		[Fact]
		public void TheInAppNoticeShowsOnlyAtTheFirstStart()
		{
			using (TestGame game = new TestGame())
			{
				Assert.Contains("[Alert] IAPAlert: \"Welcome!\"", game.Do("show"));
				game.Restart();
				Assert.DoesNotContain("IAPAlert", game.Do("show"));
			}
		}

		[Fact]
		public void AchievementsReachTheirGoalsAndTheBoardsListThem()
		{
			using (TestGame game = new TestGame())
			{
				// The coin and battery counters are preset so that one round's coins and one
				// tapped battery complete achievement_1000_coins and achievement_10_batteries
				// below.
				PlayerPrefs.SetInt("achievement_param_COINS", 999);
				PlayerPrefs.SetInt("achievement_param_BATTERIES", 9);
				PlayerInfo.Instance.GamesPlayed = 1;
				game.Restart();
				// A fixed seed keeps the round's items the same on every run.
				UnityEngine.Random.seed = 5;
				string round = game.Do("tap Play", "wait 8", "show");
				Assert.Contains("[Social] achievement achievement_first_game 100%", round);

				// A battery put into an empty slot on screen, then tapped.
				TrashItemManager.Instance.isMakeToxic = true;
				Transform battery = CacheManager.Instance.NextItem();
				// Every empty slot between y 0 and 0.6 takes the item in turn, so it ends up in
				// the last such slot found.
				foreach (ColumnController c in game.Scene.Columns)
					foreach (Transform slot in c.GetComponentsInChildren<SlotController>().Select(sc => sc.transform))
						if (slot.position.y > 0 && slot.position.y < 0.6f && slot.childCount == 0)
							battery.parent = slot;
				battery.localPosition = Vector3.zero;
				// show lists board items with a #number id; the id of the one typed Toxic is
				// captured so that tap can address it.
				string toxic = Regex.Match(game.Do("show"), @"(#\d+) \S+  Toxic").Groups[1].Value;
				Assert.Contains("[Social] achievement achievement_10_batteries 100%", game.Do("tap " + toxic, "show"));

				// Waiting out the round reports the coins achievement and a score on
				// leaderboard_best_score.
				string over = game.Do("wait 45", "show");
				Assert.Contains("[Social] achievement achievement_1000_coins 100%", over);
				Assert.Matches(@"\[Social\] score \d+ on leaderboard_best_score", over);

				// Both Social lists are printed while the menu stays on its start view.
				string lists = game.Do("tap Menu", "wait 1", "tap AchievementsButton", "wait 1", "tap ShowAchievements", "wait 1", "show");
				Assert.Contains("view: Menu/StartView", lists);
				Assert.Matches(@"\[Social\] achievements: .*achievement_10_batteries 100%", lists);
				string board = game.Do("tap LeaderboardsButton", "wait 1", "tap ShowLeaderboard", "wait 1", "show");
				Assert.Matches(@"\[Social\] leaderboards: .*leaderboard_best_score best \d+", board);
			}
		}

		[Fact]
		public void AnalyticsCountStartsAndTimeAndReportTheExits()
		{
			using (TestGame game = new TestGame())
			{
				Assert.Contains("[MAT] measure session", game.Do("show"));
				// Wall-clock minutes: the session began 3 minutes ago, then 10 minutes pass in the background.
				FieldInfo start = typeof(AnaliticsEventMenager).GetField("startGameTime", BindingFlags.NonPublic | BindingFlags.Instance);
				AnaliticsEventMenager analytics = UnityEngine.Object.FindObjectOfType<AnaliticsEventMenager>();
				start.SetValue(analytics, DateTime.Now.AddMinutes(-3));
				game.Do("pause");
				// The 3 minutes before the pause count; the 10 set while paused do not, so
				// TotalTimeInGame is 3 and SessionDurationMin is 0 after resume.
				start.SetValue(analytics, DateTime.Now.AddMinutes(-10));
				// The 40 coins earned reappear as UserTotalCoinsEarned in the exit event.
				PlayerInfo.Instance.BalanceInGames = 40;
				string first = game.Do("resume", "quit", "show");
				Assert.Equal(3, PlayerInfo.Instance.TotalTimeInGame);
				Assert.Contains("logEvent FIRST_EXIT_GAME {SessionDurationMin=0, IAPPurchasesMade=0, UserTotalCoinsEarned=40,", first);
				Assert.Contains("TotalGameTimeMin=3,", first);
				Assert.Contains("AchievementsTotal=0}", first);
				Assert.Contains("[Flurry] endTimedEvent FIRST_EXIT_GAME", first);
				Assert.Contains("[Flurry] onEndSession", first);
				Assert.Equal(1, PlayerPrefs.GetInt("ApplicationStart"));

				// On the next launch the exit event is EXIT_GAME, without AchievementsTotal, and
				// SessionLaunches counts both launches.
				game.Restart();
				string second = game.Do("quit", "show");
				Assert.Contains("logEvent EXIT_GAME {", second);
				Assert.DoesNotContain("AchievementsTotal", second);
				Assert.Equal(2, PlayerPrefs.GetInt("SessionLaunches"));
			}
		}
	}
}
