/*
 * Plays rounds on the board and checks the bins: how stacked items score and fill a bin, what a
 * full bin costs, how a tap empties it, how bought upgrades change capacities, and how toxic and
 * heap items behave when tapped. Round, Put, At and Bins come from RoundTests through the static
 * using. Stack is the shared step that loads a column and sends its items down with a flick.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.RoundTests;

namespace Game.Tests
{
	public class BinTests
	{
		const string Board = "MainView/Game/GameView/";

		/// <summary>
		/// Puts `size` items of one type into slots 4 onward of one column (size 5 fills slots 4 to
		/// 8), then flicks the column's Part1/Slot3 200 downward.
		/// </summary>
		static void Stack(TestGame game, int column, TrashType type, int size)
		{
			for (int k = 0; k < size; k++)
				Put(game, column, 4 + k, type);
			game.Do("flick " + Board + "Column" + column + "/Part1/Slot3 0 -200");
		}

		[Fact]
		public void AFullBinPulsesCostsALifeAndATapEmptiesIt()
		{
			using (TestGame game = Round())
			{
				Stack(game, 1, TrashType.Food, 5);
				// Five items of one type give the combo labelled Awesome! worth +150, and half a
				// second later the score reads 200.
				string combo = game.Do("wait 0.5", "show");
				Assert.Contains("ComboStaff/ComboName = Awesome!", combo);
				Assert.Contains("ComboStaff/ComboScore = +150", combo);
				Assert.Contains("BottomLeft/AddedScore = +150", combo);
				Assert.Contains("GameView/Score = 200", combo);

				// A second stack of five brings the Food bin to 10 of 10: it is marked FULL, its
				// cover pulses through an enabled TweenScale, and the Bin_full loop plays.
				Stack(game, 1, TrashType.Food, 5);
				string full = game.Do("wait 0.5", "show");
				Assert.Contains("Food 10/10 FULL", full);
				Assert.Contains("Bin_full (loop)", full);
				Assert.True(game.Find<Bin>(Bins + "1/Bin").coverSprite.GetComponent<TweenScale>().enabled);

				Put(game, 2, 6, TrashType.Food);
				// Dragging one more food item onto the full bin costs a life, leaving 2, while the
				// score still rises to 400 and the bin stays full.
				string more = game.Do("drag " + At(2, 6) + " " + Bins + "1/Bin", "show");
				Assert.Contains("GameView/Lives = 2", more);
				Assert.Contains("GameView/Score = 400", more);
				Assert.Contains("Food 10/10 FULL", more);

				// A tap on the bin empties it to 0 of 10 and ends the Bin_full loop.
				string emptied = game.Do("tap " + Bins + "1/Bin", "show");
				Assert.Contains("Food 0/10 (", emptied);
				Assert.DoesNotContain("Bin_full", emptied);

				// A toxic item dropped into the second bin ends the round: the game over view
				// shows, the combo staff is hidden, and BinSentToReload and GamesPlayed each read
				// 1.
				Stack(game, 1, TrashType.Food, 2);
				game.Do("wait 0.2");
				Put(game, 2, 6, TrashType.Toxic);
				Assert.Contains("view: Game/GameOverView", game.Do("drag " + At(2, 6) + " " + Bins + "2/Bin", "wait 2", "show"));
				Assert.False(game.Scene.Board.transform.Find("ComboStaff").gameObject.activeSelf);
				Assert.Equal(1, ParametrProcessor.BinSentToReload);
				Assert.Equal(1, PlayerInfo.Instance.GamesPlayed);
			}
		}

		[Fact]
		public void BoughtBinUpgradesRaiseTheCapacity()
		{
			using (TestGame game = new TestGame())
			{
				// 5000 coins cover both purchases, which are made before Play so that the round's
				// bins are built with them.
				PlayerInfo.Instance.Balance = 5000;
				foreach (string sku in new[] { "bin_food_02", "bin_glass_06" })
					ShopManager.Instance.Purchase(ShopManager.Instance.Find(sku, true));
				string bins = game.Do("tap Play", "show");
				// The food upgrade raises that bin to 15; the glass bin is listed with no limit
				// after its count.
				Assert.Contains("Food 0/15 (", bins);
				Assert.Contains("Glass 0 (", bins);
			}
		}

		/// <summary>
		/// Polls up to 80 times, 0.25 seconds apart (20 seconds of play), until an item of the type
		/// is below y 0.8, and gives null if none gets there. Only the first item of the type is
		/// looked at, so a second one is not seen while the first is still above 0.8.
		/// </summary>
		static TrashItem OnScreen(TestGame game, TrashType type)
		{
			for (int i = 0; i < 80; i++)
			{
				TrashItem item = game.Scene.Board.GetComponentsInChildren<TrashItem>().FirstOrDefault(t => t.TypeOfTrash == type);
				if (item != null && item.transform.position.y < 0.8f)
					return item;
				game.Do("wait 0.25");
			}
			return null;
		}

		[Fact]
		public void ToxicAndHeapItemsComeOnScheduleAndBreakOnATap()
		{
			using (TestGame game = Round())
			{
				// 25 catches: a toxic item is due from the 15th on, a heap from the 25th.
				for (int c = 1; c <= 5; c++)
					Stack(game, c, Example.Scene.BinTypes[c - 1], 5);
				// The heap breaks into two or three items that spring into the free slots nearest to it.
				TrashItem heap = OnScreen(game, TrashType.Heap);
				// The heap's position and slot are read before the tap, which sends the heap to
				// the cache.
				Vector3 at = heap.transform.position;
				Transform heapSlot = heap.transform.parent;
				// Items already on the board, so that the ones the tap creates can be picked out
				// with Except.
				TrashItem[] before = game.Scene.Board.GetComponentsInChildren<TrashItem>();
				Assert.Contains("Heap_tap", game.Do("tap " + game.Player.PathOf(heap.gameObject), "show"));
				TrashItem[] spawned = game.Scene.Board.GetComponentsInChildren<TrashItem>().Except(before).ToArray();
				Assert.InRange(spawned.Length, 2, 3);
				Assert.All(spawned, t => Assert.True(Vector3.Distance(t.transform.parent.position, at) < 0.5f));
				// The tapped heap itself goes back to the cache.
				Assert.Equal(ItemState.InCache, heap.CurrentState);

				// A tap sends the toxic item flying to the coin icon for its coins; the effects end and free the slots.
				TrashItem toxic = OnScreen(game, TrashType.Toxic);
				Transform toxicSlot = toxic.transform.parent;
				// Coins are read from the label before the tap, so the check can expect exactly 5
				// more.
				int coins = int.Parse(game.Scene.Controller.labelCoins.text);
				Assert.Contains("CoinIcon/TrashItem(Clone)  Toxic", game.Do("tap " + game.Player.PathOf(toxic.gameObject), "show"));
				Assert.Contains("GameView/Coins = " + (coins + 5), game.Do("wait 1.2", "show"));
				// The heap's slot and the toxic item's slot both end with no children.
				Assert.Equal(0, heapSlot.childCount + toxicSlot.childCount);
			}
		}
	}
}
