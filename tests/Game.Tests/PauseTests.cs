/*
 * Plays whole rounds through TestGame's scripted input ("tap", "wait", "show") and checks the
 * pause popup, the Save Me offer and the replay and menu flows against the text dump that "show"
 * returns. The shared Sort helper drives the score and lives by dropping pooled pieces straight
 * into bins, and BoardY reads a board position so a test can tell whether the round is moving.
 * Each test makes its own TestGame, and the disposal at the end of the using block ends that game.
 * Game.Restart keeps saved data, so the tests can check what outlives a restart.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PauseTests
	{
		// Drops pooled pieces into the bins, the right ones first (10 points each), then into wrong bins.
		internal static void Sort(TestGame game, int right, int wrong)
		{
			// One bin per bin slot, found on the slot's child objects, so every bin type on the
			// board can be chosen.
			Bin[] bins = game.Scene.BinSlots.Select(s => s.GetComponentInChildren<Bin>()).ToArray();
			for (int i = 0; i < right + wrong; i++)
			{
				TrashItem t = CacheManager.Instance.NextItem().GetComponent<TrashItem>();
				// The predicate is true for a matching bin while i < right and for a non-matching
				// bin afterwards, so with right 3 and wrong 1 pieces 0 to 2 go to their own bins
				// and piece 3 goes to another one. First throws if no bin qualifies.
				bins.First(b => (b.trashType == t.TypeOfTrash) == (i < right)).GoItemInBin(t.gameObject);
			}
			// A short wait lets the game count the drops before the caller reads the score or the
			// lives.
			game.Do("wait 0.1");
		}

		static float BoardY(TestGame game)
		{
			// The second part of the first column falls while the round runs, so its height shows
			// whether the game is frozen.
			return game.Scene.Columns[0].SecondPart.transform.position.y;
		}

		[Fact]
		public void ThePauseButtonFreezesTheRoundAndContinueResumesItAfterSixTenthsOfASecond()
		{
			using (TestGame game = new TestGame())
			{
				// A known best score that the pause popup has to show.
				PlayerInfo.Instance.BestScore = 120;
				game.Do("tap Play", "wait 2");
				string paused = game.Do("tap Pause", "show");
				Assert.Contains("popups: PausePopup(Clone)", paused);
				Assert.Contains("PausePopup(Clone)/BestScore = 120", paused);
				Assert.Contains("PausePopup(Clone)/Continue/Label = Continue", paused);
				// Height taken while paused, for the comparisons below.
				float y = BoardY(game);
				// Three seconds in pause and then 0.5 s after Continue, which is still inside the
				// 0.6 s delay, so the board must not have moved.
				game.Do("wait 3", "tap Continue", "wait 0.5");
				Assert.Equal(y, BoardY(game));
				// Another 0.2 s brings the total to 0.7 s, past the delay, so the popup closes and
				// the board starts falling again.
				Assert.Contains("popups: none", game.Do("wait 0.2", "show"));
				Assert.Equal(GameState.Play, game.Scene.Controller.currentStateGame);
				Assert.True(BoardY(game) < y);
			}
		}

		[Fact]
		public void TheMusicAndSoundTogglesMuteAndUnmuteAndAreKept()
		{
			using (TestGame game = new TestGame())
			{
				game.Do("tap Play", "wait 1", "tap Pause", "tap MusicOff", "tap SoundOff");
				// With both toggles off, the looping music is listed as muted in the dump.
				Assert.Contains("(loop) (muted)", game.Do("show"));
				Assert.True(Audio.SoundManager.Singleton.Mute);

				// The restart keeps saved settings, so the toggles must come back still switched
				// on.
				game.Restart();
				game.Do("tap Play", "wait 1", "tap Pause");
				Assert.True(game.Find<UIToggle>("MusicOff").value && game.Find<UIToggle>("SoundOff").value);
				game.Do("tap MusicOff", "tap SoundOff");
				Assert.DoesNotContain("(muted)", game.Do("show"));
				// Turning them back on clears both the sound manager's mute and the saved
				// MUSIC_MUTE option.
				Assert.False(Audio.SoundManager.Singleton.Mute || GameSettings.Instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE));
			}
		}

		[Fact]
		public void ReplayStartsAFreshRoundAndMenuSavesAndGoesBack()
		{
			using (TestGame game = new TestGame())
			{
				game.Do("tap Play", "wait 1");
				// Three right pieces give 30 points and the one wrong piece costs a life, 3 to 2.
				Sort(game, 3, 1);
				Assert.Contains("GameView/Lives = 2", game.Do("show"));
				// Replay from the pause popup closes it and starts with score 0, full lives and
				// time running at normal speed.
				string fresh = game.Do("tap Pause", "tap Replay", "show");
				Assert.Contains("popups: none", fresh);
				Assert.Contains("GameView/Score = 0", fresh);
				Assert.Contains("GameView/Lives = 3", fresh);
				Assert.Equal(1f, Time.timeScale);
				// The replay stores the 30 points of the round it ended as the new best.
				Assert.Equal(30, PlayerInfo.Instance.BestScore);

				// Four right pieces give 40 points, and Menu must save that score as the best.
				Sort(game, 4, 0);
				string menu = game.Do("tap Pause", "tap Menu", "wait 1", "show");
				Assert.Contains("view: Menu/StartView", menu);
				Assert.Contains("StartView/BestScore = 40", menu);
				Assert.Contains("MainView/Menu/Coins = 7", menu);
			}
		}

		[Fact]
		public void ResetTutorialAsksFirstAndYesPlaysTheTutorialsAgain()
		{
			using (TestGame game = new TestGame())
			{
				TutorialTests.Seed(1);
				game.Do("tap Play", "wait 1", "tap Pause", "tap ResetTutorial");
				// ResetTutorial opens a confirmation first, not the tutorials.
				Assert.Contains("ConfirmPopup(Clone)/Title = Show the tutorials again?", game.Do("show"));
				// No closes only the confirmation: the pause popup is again the only one open, and
				// the flag stays false.
				Assert.Contains("popups: PausePopup(Clone)\n", game.Do("tap No", "show"));
				Assert.False(GameSettings.Instance.IsPlayLearnToPlay);

				// Yes closes every popup and turns the three tutorial flags back on.
				game.Do("tap ResetTutorial", "tap Yes");
				Assert.Null(PopupStack.CurrentPopup);
				Assert.True(GameSettings.Instance.IsPlayToxicTutorial && GameSettings.Instance.IsPlayHeapTutorial && GameSettings.Instance.IsPlayBinTutorial);
				Assert.Contains("TutorialPopup(Clone)/Hand = hand", TutorialTests.WaitForTutorial(game));

				// A tap on the copy puts the piece back in its slot and the round goes on.
				TrashItem piece = game.Find<TrashItem>("TutorialPopup(Clone)/TrashItem(Clone)");
				// The popup holds a copy of the piece, so the tap target has one more "(Clone)"
				// than the piece itself.
				game.Do("tap TutorialPopup(Clone)/TrashItem(Clone)(Clone)", "wait 0.6");
				Assert.NotNull(piece.transform.parent.GetComponent<SlotController>());
				Assert.Equal(GameState.Play, game.Scene.Controller.currentStateGame);
				Assert.False(GameSettings.Instance.IsPlayLearnToPlay);
			}
		}

		[Fact]
		public void SaveMeNearTheBestOffersFreeLivesTwiceThenTheStoreOncePerRound()
		{
			using (TestGame game = new TestGame())
			{
				PlayerInfo.Instance.BestScore = 100;
				game.Do("tap Play", "wait 1");
				// 8 right pieces give 80 points against a best of 100, and 3 wrong pieces use up
				// all three lives, which brings the offer.
				Sort(game, 8, 3);
				string offer = game.Do("show");
				Assert.Contains("popups: SaveMePopup(Clone)", offer);
				Assert.Contains("SaveMePopup(Clone)/Title = Save me!", offer);
				Assert.Contains("SaveMePopup(Clone)/Text = Carry on with full lives, for free?", offer);
				Assert.Contains("SaveMePopup(Clone)/Timer = 4", offer);
				// The round is frozen while the offer is open.
				Assert.Equal(0f, Time.timeScale);

				Assert.Contains("GameView/Lives = 3", game.Do("tap SaveMePopup(Clone)/Yes", "show"));
				// One free save is used: the count goes from 2 to 1.
				Assert.Equal(1, PlayerPrefs.GetInt("RestoreLivesFreeTimesAtStart"));
				game.Do("wait 0.5");
				Assert.Equal(GameState.Play, game.Scene.Controller.currentStateGame);
				// Once per round: the next time the lives run out the round ends.
				Sort(game, 0, 3);
				Assert.Contains("view: Game/GameOverView", game.Do("wait 2", "show"));

				game.Do("tap Replay", "wait 1");
				Sort(game, 8, 3);
				game.Do("tap SaveMePopup(Clone)/Yes", "wait 0.5");
				// The second free save brings the count to 0 and starts the cooldown clock, which
				// the next line checks against the current time.
				Assert.Equal(0, PlayerPrefs.GetInt("RestoreLivesFreeTimesAtStart"));
				Assert.True((DateTime.Now - game.Scene.Controller.timeStartForRestoreSaveMe).TotalSeconds < 60);

				// No free save left: yes asks the store, which is not paid here, and the round ends.
				game.Do("tap Pause", "tap Replay");
				Sort(game, 8, 3);
				// Without a free save the text drops "for free?", so Yes goes to a store purchase.
				Assert.Contains("SaveMePopup(Clone)/Text = Carry on with full lives?", game.Do("show"));
				string unpaid = game.Do("tap SaveMePopup(Clone)/Yes", "wait 2", "show");
				Assert.Contains("[Store] purchase extras.livesave: failed", unpaid);
				Assert.Contains("view: Game/GameOverView", unpaid);

				game.Do("tap Replay", "wait 1");
				Sort(game, 8, 3);
				// The test store pays the next purchase, so this Yes restores the lives.
				GoogleIAB.PayNextPurchase();
				string paid = game.Do("tap SaveMePopup(Clone)/Yes", "wait 2", "show");
				Assert.Contains("GameView/Lives = 3", paid);
				Assert.Equal(GameState.Play, game.Scene.Controller.currentStateGame);
			}
		}

		[Fact]
		public void SaveMeNoOrTheCountdownEndsTheRoundAndFarFromTheBestNothingIsOffered()
		{
			using (TestGame game = new TestGame())
			{
				PlayerInfo.Instance.BestScore = 100;
				game.Do("tap Play", "wait 1");
				Sort(game, 8, 3);
				// No ends the round at once.
				Assert.Contains("view: Game/GameOverView", game.Do("tap SaveMePopup(Clone)/No", "wait 1", "show"));

				game.Do("tap Replay", "wait 1");
				// 70 points, 30 % short of 100, still draws the offer.
				Sort(game, 7, 3);
				// After 4.5 s the 4 s countdown is not yet over, and after 1.5 s more the round
				// has ended.
				Assert.Contains("popups: SaveMePopup(Clone)", game.Do("wait 4.5", "show"));
				Assert.Contains("view: Game/GameOverView", game.Do("wait 1.5", "show"));

				// 60 is 40 % short of the best: no offer.
				game.Do("tap Replay", "wait 1");
				Sort(game, 6, 3);
				Assert.Contains("popups: none", game.Do("show"));
				Assert.Contains("view: Game/GameOverView", game.Do("wait 2", "show"));

				// A used-up free save comes back once its cooldown has passed.
				PlayerPrefs.SetInt("RestoreLivesFreeTimesAtStart", 0);
				game.Do("tap Replay", "wait 1");
				// Puts the cooldown start a full restoreLivesFreeTimer back, so the cooldown
				// counts as over and the free offer returns.
				game.Scene.Controller.timeStartForRestoreSaveMe = DateTime.Now.AddSeconds(-GameSettings.Instance.restoreLivesFreeTimer);
				Sort(game, 8, 3);
				Assert.Contains("for free?", game.Do("show"));
			}
		}
	}
}
