/*
 * Tests the one-time tutorials: the round's first piece, the first toxic or heap piece and the
 * first full bin. Each test uses Only to leave one tutorial flag on in PlayerPrefs and seeds the
 * draws. It then starts a round and calls WaitForTutorial until the top popup carries a
 * TutorialPopup. The popup shows a copy of the piece or bin, whose name has a second "(Clone)",
 * and acting on that copy must do what acting on the original would. Assertions read the snapshot
 * text, Time.timeScale, PopupStack and the controller's state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TutorialTests
	{
		// Lets the round run until a tutorial opens (20 s at most) and returns `show`.
		internal static string WaitForTutorial(TestGame game)
		{
			// Polls in 0.1 s steps so the loop stops as soon as a tutorial is on top, and 200
			// steps bound the wait at 20 s. If none opens, the snapshot is still returned and the
			// caller's assertions fail.
			for (int i = 0; i < 200 && (PopupStack.CurrentPopup == null || PopupStack.CurrentPopup.GetComponent<TutorialPopup>() == null); i++)
				game.Do("wait 0.1");
			game.Do("wait 0.3");
			return game.Do("show");
		}

		// Seeds the round's draws, after the packing key that the first round of a process draws.
		internal static void Seed(int seed)
		{
			// Seeding after Pack keeps its draw out of the seeded sequence. Seeding first would
			// shift every draw the round makes.
			Utils.Pack(0);
			UnityEngine.Random.seed = seed;
		}

		static void Only(string flag)
		{
			// Writes all four flags: the named one to 1 and the rest to 0. An unknown name turns
			// every tutorial off.
			foreach (string f in new[] { "IsPlayLearnToPlay", "IsPlayToxicTutorial", "IsPlayHeapTutorial", "IsPlayBinTutorial" })
				PlayerPrefs.SetInt(f, f == flag ? 1 : 0);
		}

		[Fact]
		public void ANewPlayersFirstPiecePausesTheRoundWithTheHandOnACopyAndAFlickCarriesOn()
		{
			using (TestGame game = new TestGame(true))
			{
				Seed(1);
				game.Do("tap Play");
				string shown = WaitForTutorial(game);
				Assert.Contains("GameView/Lives = 3", shown);
				Assert.Contains("TutorialPopup(Clone)/Hand = hand", shown);
				Assert.Matches(@"elsewhere: #\d+ TutorialPopup\(Clone\)/TrashItem\(Clone\)\(Clone\)  \w+  Idle", shown);
				// A time scale of 0 shows the round is paused under the popup. The flag is already
				// false, so the tutorial counts as seen as soon as it opens.
				Assert.Equal(0f, Time.timeScale);
				Assert.False(GameSettings.Instance.IsPlayLearnToPlay);

				TrashItem copy = game.Find<TrashItem>("TutorialPopup(Clone)/TrashItem(Clone)(Clone)");
				TrashType type = copy.TypeOfTrash;
				float x = copy.transform.position.x, y = copy.transform.position.y;
				// It is the first piece of its column to come down.
				ColumnController column = game.Scene.Columns.OrderBy(c => Mathf.Abs(c.transform.position.x - x)).First();
				// Every piece in the nearest column lies higher than the copy, so the copy stands
				// at the column's bottom.
				Assert.All(column.GetComponentsInChildren<TrashItem>(), t => Assert.True(t.transform.position.y > y));
				// The bin whose slot is nearest in x is the one a straight downward flick lands
				// in.
				Bin below = game.Scene.BinSlots.OrderBy(s => Mathf.Abs(s.position.x - x)).First().GetComponentInChildren<Bin>();
				game.Do("flick TutorialPopup(Clone)/TrashItem(Clone)(Clone) 0 -200", "wait 1");
				Assert.Null(PopupStack.CurrentPopup);
				Assert.Equal(GameState.Play, game.Scene.Controller.currentStateGame);
				string after = game.Do("show");
				// The result depends on the drawn type: a match adds 10 to the score, a mismatch
				// takes lives from 3 to 2.
				Assert.Contains(below.trashType == type ? "GameView/Score = 10" : "GameView/Lives = 2", after);
				Assert.DoesNotContain("TrashItem(Clone)(Clone)", after);
			}
		}

		[Fact]
		public void AGameOverWhileTheFirstTutorialIsOpenKeepsItsPiece()
		{
			using (TestGame game = new TestGame(true))
			{
				Seed(1);
				game.Do("tap Play");
				WaitForTutorial(game);
				// The original piece, found by its single "(Clone)" name under the popup, is kept
				// so its place can be checked after the round ends.
				Transform piece = game.Find<Transform>("TutorialPopup(Clone)/TrashItem(Clone)");
				game.Scene.Controller.GameOver(true, 0.5f);
				game.Do("wait 1");
				Assert.Null(PopupStack.CurrentPopup);
				// It went back to its slot, and the round's end put it in the pool with the others.
				Assert.True(piece != null && piece.parent == CacheManager.Instance.transform);
			}
		}

		[Fact]
		public void TheToxicTutorialsCopyDraggedAwayIsALiveItem()
		{
			using (TestGame game = new TestGame(true))
			{
				Only("IsPlayToxicTutorial");
				Seed(3);
				TrashItemManager.Instance.isMakeToxic = true;
				game.Do("tap Play");
				WaitForTutorial(game);
				TrashItem copy = game.Find<TrashItem>("TutorialPopup(Clone)/TrashItem(Clone)(Clone)");
				// The copy is dropped on the score label rather than a bin, and the popup still
				// closes.
				Assert.Contains("popups: none", game.Do("drag TutorialPopup(Clone)/TrashItem(Clone)(Clone) MainView/Game/GameView/Score", "wait 1", "show"));
				// The copy ends up parented to a slot and enabled, so it plays on as a normal
				// piece in a column.
				Assert.NotNull(copy.transform.parent.GetComponent<SlotController>());
				Assert.True(copy.enabled);
			}
		}

		[Theory]
		[InlineData("Toxic")]
		[InlineData("Heap")]
		public void TheFirstToxicOrHeapPausesOnceAndATapOnTheCopyDoesWhatATapOnItDoes(string kind)
		{
			using (TestGame game = new TestGame(true))
			{
				bool toxic = kind == "Toxic";
				Only(toxic ? "IsPlayToxicTutorial" : "IsPlayHeapTutorial");
				Seed(3);
				if (toxic)
					TrashItemManager.Instance.isMakeToxic = true;
				else
					TrashItemManager.Instance.isMakeHeap = true;
				// The first rounds use up the seeded piece of the kind. The replays below show
				// that no popup opens on a reused pooled piece.
				game.Do("tap Play", "wait 1");
				// Replays put the recorded piece back in the pool and hand it out again as whatever comes:
				// no tutorial shows on it, and the next piece of the kind gets it.
				game.Do("tap Pause", "tap Replay", "wait 1", "tap Pause", "tap Replay", "wait 8");
				Assert.Null(PopupStack.CurrentPopup);
				// The flag is set again so the next round makes a piece of this kind, and that
				// piece is the one that opens the tutorial.
				if (toxic)
					TrashItemManager.Instance.isMakeToxic = true;
				else
					TrashItemManager.Instance.isMakeHeap = true;
				game.Do("tap Pause", "tap Replay");
				string shown = WaitForTutorial(game);
				Assert.Contains("TutorialPopup(Clone)/TrashItem(Clone)(Clone)  " + kind + "  Idle", shown);
				// Coins are read before the tap so the reward can be compared afterwards.
				int coins = int.Parse(Regex.Match(shown, @"GameView/Coins = (\d+)").Groups[1].Value);

				string tapped = game.Do("tap TutorialPopup(Clone)/TrashItem(Clone)(Clone)", "show");
				Assert.Contains("popups: none", tapped);
				// The tap line appears exactly once, so tapping the copy does not also fire on the
				// original.
				Assert.Single(Regex.Matches(tapped, toxic ? "Toxic_tap" : "Heap_tap"));
				string after = game.Do("wait 1", "show");
				Assert.DoesNotContain("  " + kind + "  ", after);
				// A toxic tap adds 5 coins and counts one battery. A heap tap adds no coins and
				// counts none.
				Assert.Contains("GameView/Coins = " + (coins + (toxic ? 5 : 0)), after);
				Assert.Equal(toxic ? 1 : 0, AchievementsManager.Instance.GetParameterValue(AchievementParameters.BATTERIES));
				Assert.Equal(GameState.Play, game.Scene.Controller.currentStateGame);

				game.Restart();
				// After a restart both flags stay false, so the shown tutorial is remembered
				// across sessions.
				Assert.False(GameSettings.Instance.IsPlayToxicTutorial || GameSettings.Instance.IsPlayHeapTutorial);
			}
		}

		[Fact]
		public void TheFirstFullBinPausesWithACopyAndATapOnTheCopyEmptiesTheBinOnce()
		{
			using (TestGame game = new TestGame(true))
			{
				Only("IsPlayBinTutorial");
				game.Do("tap Play", "wait 1");
				Bin food = game.Scene.BinSlots[0].GetComponentInChildren<Bin>();
				// Moves ten pooled items, each set to the Food config, straight into the first
				// bin. Ten items fill its capacity of 10 without any play.
				System.Action fill = () =>
				{
					for (int i = 0; i < 10; i++)
					{
						Transform t = CacheManager.Instance.NextItem();
						t.GetComponent<TrashItem>().configurate = TrashItemManager.Instance.GetConfigTrashItem(TrashType.Food);
						food.GoItemInBin(t.gameObject);
					}
				};
				fill();
				string shown = WaitForTutorial(game);
				Assert.Contains("TutorialPopup(Clone)/Bin(Clone)/Capacity = 10/10", shown);
				Assert.Contains("TutorialPopup(Clone)/BinFront = BinFood_1_Back", shown);
				Assert.Contains("TutorialPopup(Clone)/Hand = hand", shown);

				// Tapping the copy empties the real bin: after 0.6 s it reads 0/10 with its cover.
				string emptied = game.Do("tap TutorialPopup(Clone)/Bin(Clone)", "wait 0.6", "show");
				Assert.Contains("popups: none", emptied);
				Assert.Contains("Food 0/10 (cover", emptied);
				Assert.Equal(GameState.Play, game.Scene.Controller.currentStateGame);

				// A second fill shows the bin FULL but opens no popup, so the bin tutorial runs
				// only once.
				fill();
				Assert.Contains("Food 10/10 FULL", game.Do("wait 1", "show"));
				Assert.Null(PopupStack.CurrentPopup);
			}
		}
	}
}
