/*
 * Walks the menu as a player would, with tap, key, flick and wait commands, and checks what show
 * reports. This covers which view is open or fading, the title, coins and tab toggles, the back
 * key's confirm popup, mute and language choices kept over a restart, and the scrolling credits.
 * Restart is used wherever a setting must survive a new start of the game, and LANG, being shared
 * by the whole process, is put back in finally.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		/// <summary>
		/// A tab button under this path reads off for the view that is open and on for the others.
		/// </summary>
		const string Toggles = "MainView/Menu/Toggles/";

		[Fact]
		public void TheMenuButtonsOpenTheirViewsWithTitleCoinsAndToggles()
		{
			using (TestGame game = new TestGame())
			{
				// Right after the tap both views are listed as fading with their levels; a second
				// later only OptionsView is listed.
				string fading = game.Do("tap OptionsButton", "show");
				Assert.Contains("view: Menu/OptionsView (fading: StartView 0.", fading);
				Assert.Contains("OptionsView 0.", fading);
				string options = game.Do("wait 1", "show");
				Assert.Contains("view: Menu/OptionsView\n", options);
				Assert.Contains("MainView/Menu/Title = Options", options);
				Assert.Contains("MainView/Menu/Coins = 0", options);
				Assert.Contains(Toggles + "OptionsButton = off", options);
				Assert.Contains(Toggles + "ShopButton = on", options);

				// Each triple is a button, the view it opens and the title shown for that view.
				foreach (string[] v in new[] { new[] { "AchievementsButton", "AchievementsView", "Achievements" }, new[] { "LeaderboardsButton", "LeaderboardsView", "Leaderboards" },
					new[] { "ShopButton", "ShopView", "Shop" }, new[] { "UpgradeButton", "UpgradeView", "Upgrades" } })
				{
					string shown = game.Do("tap " + v[0], "wait 1", "show");
					Assert.Contains("view: Menu/" + v[1] + "\n", shown);
					Assert.Contains("MainView/Menu/Title = " + v[2], shown);
					Assert.Contains(Toggles + v[0] + " = off", shown);
					Assert.Contains(Toggles + "OptionsButton = on", shown);
				}

				// A shop opened from the upgrades goes back to them, then back goes to the start.
				game.Do("tap 12bins", "wait 1", "tap VisitShop", "wait 1");
				// Back from this shop returns to the upgrades, not to the start.
				Assert.Contains("view: Menu/ShopView", game.Do("show"));
				Assert.Contains("view: Menu/UpgradeView", game.Do("tap Back", "wait 1", "show"));
				string start = game.Do("tap Back", "wait 1", "show");
				Assert.Contains("view: Menu/StartView", start);
				// The start view has no title and no tab toggled off.
				Assert.DoesNotContain("MainView/Menu/Title =", start);
				Assert.DoesNotContain(" = off", start);

				Assert.Contains("MainView/Menu/Title = Settings", game.Do("tap Settings", "wait 1", "show"));
				Assert.Contains("view: Menu/InfoView", game.Do("tap Info", "wait 1", "show"));

				// The Social lists are shown while the menu stays on the start view.
				game.Do("tap Back", "wait 1", "tap AchievementsButton", "wait 1", "tap ShowAchievements", "wait 1");
				string shownAchievements = game.Do("show");
				Assert.Contains("view: Menu/StartView", shownAchievements);
				Assert.Contains("[Social] achievements", shownAchievements);
				Assert.Contains("[Social] leaderboards", game.Do("tap LeaderboardsButton", "wait 1", "tap ShowLeaderboard", "wait 1", "show"));

				// Play tapped while a view still fades in: the menu is left mid-fade and shows its start view again.
				game.Do("tap OptionsButton", "tap Play", "wait 1", "tap Pause", "tap Menu", "wait 1");
				// The newline right after the name means no fade is listed any more.
				Assert.Contains("view: Menu/StartView\n", game.Do("show"));
			}
		}

		[Fact]
		public void TheGameOverButtonsLandInTheMenuOnTheirViews()
		{
			using (TestGame game = new TestGame())
			{
				// A fixed seed keeps every 60-second round the same, so each one reaches the game
				// over view.
				UnityEngine.Random.seed = 7;
				foreach (string[] v in new[] { new[] { "Shop", "ShopView" }, new[] { "Upgrade", "UpgradeView" }, new[] { "Menu", "StartView" } })
				{
					Assert.Contains("view: Game/GameOverView", game.Do("tap Play", "wait 60", "show"));
					string menu = game.Do("tap MainView/Game/GameOverView/" + v[0], "wait 1", "show");
					Assert.Contains("view: Menu/" + v[1] + "\n", menu);
					// Only the toggle of the view landed on reads off.
					Assert.Contains(Toggles + "ShopButton = " + (v[0] == "Shop" ? "off" : "on"), menu);
					Assert.Contains(Toggles + "UpgradeButton = " + (v[0] == "Upgrade" ? "off" : "on"), menu);
					game.Do("tap Back", "wait 1");
				}
			}
		}

		[Fact]
		public void TheBackKeyAsksToLeave()
		{
			using (TestGame game = new TestGame())
			{
				// Two presses of escape, a second apart, bring up the confirm popup titled Leave
				// the game?.
				string asked = game.Do("key escape", "wait 1", "key escape", "wait 1", "show");
				Assert.Contains("popups: ConfirmPopup(Clone)\n", asked);
				Assert.Contains("ConfirmPopup(Clone)/Title = Leave the game?", asked);
				// No closes the popup without quitting; Yes, after escape again, quits.
				Assert.Contains("popups: none", game.Do("tap No", "wait 1", "show"));
				Assert.False(Engine.HasQuit);
				game.Do("key escape", "wait 1", "tap Yes");
				Assert.True(Engine.HasQuit);
			}
		}

		[Fact]
		public void OptionsMuteTheMusicAndTheSoundsAndAreKept()
		{
			using (TestGame game = new TestGame())
			{
				// Both mutes are turned on; sounds still play but are listed as muted.
				game.Do("tap OptionsButton", "wait 1", "tap MusicOff", "tap SoundOff", "wait 1");
				GameSoundManager.Instance.PlaySound("Item_swap");
				string muted = game.Do("show");
				Assert.Matches(@"playing: music Music_\w+ \(loop\) \(muted\)", muted);
				Assert.Contains("Item_swap (muted)", muted);
				Assert.Contains("MainView/Menu/OptionsView/SoundOff = on", muted);

				// After a restart both options still read on and the music is still muted, so the
				// choice is stored.
				game.Restart();
				string kept = game.Do("tap OptionsButton", "wait 1", "show");
				Assert.Contains("MainView/Menu/OptionsView/MusicOff = on", kept);
				Assert.Contains("MainView/Menu/OptionsView/SoundOff = on", kept);
				Assert.Contains("(loop) (muted)", kept);

				// Tapping both again unmutes: a new sound plays and nothing is listed as muted.
				game.Do("tap MusicOff", "tap SoundOff", "wait 1");
				GameSoundManager.Instance.PlaySound("Item_swap");
				string unmuted = game.Do("show");
				Assert.DoesNotContain("muted", unmuted);
				Assert.Contains("Item_swap", unmuted);
			}
		}

		[Fact]
		public void TheLanguageComesFromTheDeviceThenFromTheButtonAndIsKept()
		{
			// LANG is read as the device language; its old value is kept for the finally block.
			string lang = Environment.GetEnvironmentVariable("LANG");
			try
			{
				Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
				using (TestGame game = new TestGame())
				{
					Assert.Contains("StartView/Play/Label = Играть", game.Do("show"));
					// The Language button switches from the device's Russian to English, and each
					// later tap switches back.
					string english = game.Do("tap Settings", "wait 1", "tap Language", "show");
					Assert.Contains("MainView/Menu/Title = Settings", english);
					Assert.Contains("MainView/Menu/SettingsView/Language/Label = Language", english);
					Assert.Contains("MainView/Menu/Title = Параметры", game.Do("tap Language", "show"));
					Assert.Contains("MainView/Menu/Title = Settings", game.Do("tap Language", "show"));
					// After a restart the language chosen with the button wins over LANG, which is
					// still Russian.
					game.Restart();
					Assert.Contains("StartView/Play/Label = Play", game.Do("show"));
				}
				// A device language without a file starts in English.
				Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
				using (TestGame game = new TestGame())
					Assert.Contains("StartView/Play/Label = Play", game.Do("show"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("LANG", lang);
			}
		}

		[Fact]
		public void TheCreditsScrollUpToTheirEndAndPauseWhileDragged()
		{
			using (TestGame game = new TestGame())
			{
				// The credits are built from Developer entries; the version row shows
				// Version.BundleVersion in place of the ###VERSION### marker and comes after the
				// Producer row.
				string credits = game.Do("tap Settings", "wait 1", "tap Info", "wait 1", "show");
				Assert.Contains("InfoView/List/Developer(Clone)/Employment = Producer", credits);
				Assert.Contains("InfoView/List/Developer(Clone)/LastName = " + Version.BundleVersion, credits);
				Assert.DoesNotContain("###VERSION###", credits);
				Assert.True(credits.IndexOf("= Producer") < credits.IndexOf("= Version"));

				// The scrolled value grows as the list moves up.
				float start = Scrolled(credits);
				float moving = Scrolled(game.Do("wait 2", "show"));
				Assert.True(moving > start);
				// A flick of 100 downward pulls the list back by more than 50, and the list then
				// stays still for the 1.5 seconds checked.
				float dragged = Scrolled(game.Do("flick MainView/Menu/InfoView 0 -100", "show"));
				Assert.True(dragged < moving - 50);
				Assert.Equal(dragged, Scrolled(game.Do("wait 1.5", "show")));
				// After 20 more seconds the list has reached its end and stays there.
				float end = Scrolled(game.Do("wait 20", "show"));
				Assert.True(end > moving);
				Assert.Equal(end, Scrolled(game.Do("wait 2", "show")));
			}
		}

		/// <summary>
		/// Reads the number after the scrolled key up to the end of its line, so "scrolled:
		/// MainView/Menu/InfoView by 12.5" followed by a newline gives 12.5; the key must be
		/// present in the text.
		/// </summary>
		static float Scrolled(string shown)
		{
			const string key = "scrolled: MainView/Menu/InfoView by ";
			int i = shown.IndexOf(key) + key.Length;
			return float.Parse(shown.Substring(i, shown.IndexOf('\n', i) - i));
		}
	}
}
