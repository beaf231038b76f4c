using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RoundTests
	{
		public const string Bins = "MainView/Game/GameView/BinRow/BinSlot";

		// Play tapped, then the board emptied; the columns keep moving. Part1 is on screen at first: its
		// slot k lies at y = (576 - 128 (k - 1)) / 640 and comes down 0.15 a second.
		internal static TestGame Round()
		{
			TestGame game = new TestGame();
			UnityEngine.Random.seed = 7;
			game.Do("tap Play");
			Clear(game);
			return game;
		}

		internal static void Clear(TestGame game)
		{
			foreach (ColumnController c in game.Scene.Columns)
				foreach (TrashItem t in c.GetComponentsInChildren<TrashItem>())
					CacheManager.Instance.AddItem(t.gameObject);
		}

		internal static string At(int column, int slot)
		{
			return "MainView/Game/GameView/Column" + column + "/Part1/Slot" + slot + "/TrashItem(Clone)";
		}

		// A pooled item of the type, put in a slot of Part1 (or the part given) as the column would.
		internal static TrashItem Put(TestGame game, int column, int slot, TrashType type, string part = "Part1")
		{
			Transform t = CacheManager.Instance.NextItem();
			TrashItem item = t.GetComponent<TrashItem>();
			item.configurate = TrashItemManager.Instance.GetConfigTrashItem(type);
			item.configurate.score = GameSettings.Instance.GetItemScore(item.configurate.coins);
			t.parent = game.Scene.Columns[column - 1].transform.Find(part + "/Slot" + slot);
			t.localPosition = Vector3.zero;
			return item;
		}

		static float Lap(TestGame game, int column)
		{
			return game.Scene.Columns[column - 1].SecondPart.GetComponent<TweenPosition>().duration;
		}

		[Fact]
		public void ARoundRunsFromPlayToGameOverAndItsScoreIsKept()
		{
			using (TestGame game = new TestGame())
			{
				string hud = game.Do("tap Play", "show");
				Assert.Contains("view: Game/GameView", hud);
				Assert.Contains("GameView/Score = 0", hud);
				Assert.Contains("GameView/Lives = 3", hud);
				Assert.Contains("GameView/Coins = 0", hud);
				Assert.Matches(@"column 5: lap \d\d\.\d s, quantity 8", hud);

				Clear(game);
				Put(game, 1, 6, TrashType.Food);
				Put(game, 2, 6, TrashType.Food);
				Put(game, 3, 8, TrashType.Paper);
				string sorted = game.Do("drag " + At(1, 6) + " " + Bins + "1/Bin", "drag " + At(2, 6) + " " + Bins + "2/Bin", "show");
				Assert.Contains("GameView/Score = 10", sorted);
				Assert.Contains("GameView/Coins = 1", sorted);
				Assert.Contains("GameView/Lives = 2", sorted);
				Assert.Contains("red alert", sorted);
				Assert.Contains("Food 1/10", sorted);
				// The paper rides its column down into the paper bin.
				// The app sent to the background saves the round once more.
				Assert.Contains("Paper 1/10", game.Do("wait 2", "pause", "resume", "show"));

				Put(game, 1, 6, TrashType.Metal);
				Put(game, 2, 6, TrashType.Metal);
				string over = game.Do("drag " + At(1, 6) + " " + Bins + "3/Bin", "drag " + At(2, 6) + " " + Bins + "3/Bin", "wait 2", "show");
				Assert.Contains("view: Game/GameOverView", over);
				Assert.Contains("GameOverView/Score = 20", over);
				Assert.Contains("GameOverView/BestGroup/BestScore = 20", over);
				Assert.Contains("GameOverView/Coins = 2", over);
				Assert.Contains("GameOverView/Balance = 2", over);
				Assert.Contains("NewRecord/Text = New record!", over);
				Assert.Equal(2, PlayerInfo.Instance.BalanceInGames);

				string again = game.Do("tap Replay", "show");
				Assert.Contains("GameView/Score = 0", again);
				Assert.Contains("GameView/Lives = 3", again);
				Assert.Contains("GameView/Coins = 2", again);
				Assert.Contains("Food 0/10", again);
				for (int i = 0; i < 3; i++)
				{
					Put(game, 2, 6, TrashType.Metal);
					game.Do("drag " + At(2, 6) + " " + Bins + "2/Bin");
				}
				Assert.Contains("view: Menu/StartView", game.Do("wait 2", "tap Menu", "show"));

				game.Restart();
				string menu = game.Do("show");
				Assert.Contains("StartView/BestScore = 20", menu);
				Assert.Contains("MainView/Menu/Coins = 2", menu);
			}
		}

		[Fact]
		public void LevelsSpeedTheColumnsUpAndMistakesSlowThemFromTheSecondLevelOn()
		{
			using (TestGame game = Round())
			{
				float lap = Lap(game, 1);
				Put(game, 1, 6, TrashType.Metal);
				game.Do("drag " + At(1, 6) + " " + Bins + "1/Bin");
				Assert.Equal(lap, Lap(game, 1));

				// Fifteen catches in five stacks of three: the last stack passes catchCount 15 of level 2.
				for (int c = 1; c <= 5; c++)
					for (int k = 4; k <= 6; k++)
						Put(game, c, k, Example.Scene.BinTypes[c - 1]);
				for (int c = 1; c <= 5; c++)
					game.Do("flick MainView/Game/GameView/Column" + c + "/Part1/Slot3 0 -200");
				string level2 = game.Do("wait 1", "show");
				Assert.Contains("GameView/Score = " + (150 + 5 * 40), level2);
				Assert.Matches(@"column 1: lap 2[5-8]\.\d s, quantity 7", level2);

				lap = Lap(game, 1);
				Put(game, 1, 6, TrashType.Metal);
				game.Do("drag " + At(1, 6) + " " + Bins + "1/Bin");
				Assert.Equal(lap + 7, Lap(game, 1), 3);
				game.Do("wait 3.5");
				Assert.Equal(lap + 4, Lap(game, 1), 3);
				game.Do("wait 5");
				Assert.Equal(lap, Lap(game, 1), 3);

				// A slowdown of a second and a half is all taken back, and the next one counts.
				Messenger.Broadcast("ErrorSpeed", 1.5f);
				game.Do("wait 2.5");
				Assert.Equal(lap, Lap(game, 1), 3);
				Messenger.Broadcast("ErrorSpeed", 1.5f);
				Assert.Equal(lap + 1.5f, Lap(game, 1), 3);
			}
		}
	}
}
