using UnityEngine;
using Xunit;
using static Game.Tests.RoundTests;

namespace Game.Tests
{
	public class MoveTests
	{
		const string Board = "MainView/Game/GameView/";

		[Fact]
		public void FlicksSwipesAndHeapsSendTrashDownIntoTheBinUnderTheColumn()
		{
			using (TestGame game = Round())
			{
				Put(game, 1, 6, TrashType.Food);
				Put(game, 2, 5, TrashType.Glass);
				Put(game, 2, 6, TrashType.Glass);
				Put(game, 2, 7, TrashType.Paper);
				for (int k = 4; k <= 6; k++)
					Put(game, 3, k, TrashType.Paper);
				Put(game, 3, 7, TrashType.Metal);

				Assert.Contains("Food  Slide", game.Do("flick " + At(1, 6) + " 0 -200", "show"));
				// A swipe on the empty slot above sends the run of glass down as one stack; the paper stays.
				game.Do("flick " + Board + "Column2/Part1/Slot4 0 -200");
				// The paper dragged down gathers the paper under it; the metal where the run ends stays.
				game.Do("drag " + At(3, 4) + " " + At(3, 7));
				string after = game.Do("wait 0.5", "show");
				Assert.Contains("Food 1/10", after);
				Assert.Contains("Glass 2/10", after);
				Assert.Contains("Paper 3/10", after);
				Assert.Contains("ComboStaff/ComboName = Nice!", after);
				Assert.Contains("GameView/Score = " + (60 + 20 + 40), after);
				Assert.Matches(@"Column2/Part1/Slot7/TrashItem\(Clone\)  Paper  Idle", after);
				Assert.Matches(@"Column3/Part1/Slot7/TrashItem\(Clone\)  Metal  Idle", after);
				Assert.Contains("GameView/Lives = 3", after);

				// Dragged above a slot that holds only a tapped battery's effect, a piece moves on its own.
				Put(game, 5, 4, TrashType.Plastic);
				Put(game, 5, 6, TrashType.Toxic);
				string beside = game.Do("tap " + At(5, 6), "drag " + At(5, 4) + " " + Board + "Column5/Part1/Slot5", "wait 0.2", "show");
				Assert.Matches(@"Column5/Part1/Slot5/TrashItem\(Clone\)  Plastic  Idle", beside);
			}
		}

		[Fact]
		public void ASwipeSendsTheWholeRunDownWhenPart2HasComeDownAbovePart1()
		{
			using (TestGame game = Round())
			{
				// Part2 follows Part1 down: after 5 s its last slots are on screen, above Part1's first.
				game.Do("wait 5");
				Put(game, 3, 10, TrashType.Paper, "Part2");
				Put(game, 3, 11, TrashType.Paper, "Part2");
				Put(game, 3, 2, TrashType.Metal);
				string after = game.Do("flick " + Board + "Column3/Part2/Slot9 0 -200", "wait 0.5", "show");
				Assert.Contains("Paper 2/10", after);
				Assert.Matches(@"Column3/Part1/Slot2/TrashItem\(Clone\)  Metal  Idle", after);
			}
		}

		[Fact]
		public void ADroppedItemParksOnAFreeSlotAndSwapsWithAnother()
		{
			using (TestGame game = Round())
			{
				Put(game, 4, 5, TrashType.Plastic);
				Put(game, 5, 5, TrashType.Metal);
				string parked = game.Do("drag " + At(4, 5) + " " + Board + "Column4/Part1/Slot7", "wait 0.2", "show");
				Assert.Matches(@"Column4/Part1/Slot7/TrashItem\(Clone\)  Plastic  Idle", parked);
				string swapped = game.Do("drag " + At(4, 7) + " " + At(5, 5), "wait 0.2", "show");
				Assert.Matches(@"Column5/Part1/Slot5/TrashItem\(Clone\)  Plastic  Idle", swapped);
				Assert.Matches(@"Column4/Part1/Slot7/TrashItem\(Clone\)  Metal  Idle", swapped);
				// Let go over the HUD, where no slot takes it: it parks in the free slot nearest to it.
				string hud = game.Do("drag " + At(4, 7) + " " + Board + "Score", "wait 0.2", "show");
				Assert.Matches(@"Column1/Part2/Slot11/TrashItem\(Clone\)  Metal  Idle", hud);
				Assert.DoesNotMatch(@"Column4/Part1/Slot7/TrashItem\(Clone\)  ", hud);
			}
		}

		[Fact]
		public void BinsSwapSidewaysAndTheirOrderComesBackAtTheNextStart()
		{
			using (TestGame game = Round())
			{
				string bins = game.Do("drag " + Board + "BinRow/BinSlot1/Bin " + Board + "BinRow/BinSlot2/Bin",
					"drag " + Board + "BinRow/BinSlot3/Bin " + Board + "Column3/Part1/Slot5", "wait 0.2", "show");
				Assert.Matches(@"1\. #\d+ Glass .*\n  2\. #\d+ Food .*\n  3\. #\d+ Paper ", bins);
				Assert.Equal(-0.9f, game.Find<Bin>(Board + "BinRow/BinSlot3/Bin").transform.position.y, 3);
				game.Do("pause", "resume");
				game.Restart();
				Assert.Matches(@"1\. #\d+ Glass .*\n  2\. #\d+ Food ", game.Do("tap Play", "show"));
			}
		}

		[Fact]
		public void AGameOverInTheMiddleOfADragPutsTheItemBack()
		{
			using (TestGame game = Round())
			{
				for (int i = 0; i < 2; i++)
				{
					Put(game, 2, 6, TrashType.Metal);
					game.Do("drag " + At(2, 6) + " " + Bins + "1/Bin");
				}
				// A wrong item riding into a bin ends the game while the finger still holds the paper.
				Transform metal = Put(game, 1, 9, TrashType.Metal).transform;
				metal.position = new Vector3(metal.position.x, -0.76f, 0);
				Put(game, 4, 5, TrashType.Paper);
				string over = game.Do("drag " + At(4, 5) + " " + Board + "Column4/Part1/Slot8", "show");
				Assert.Contains("GameView/Lives = 0", over);
				Assert.Matches(@"Column4/Part1/Slot5/TrashItem\(Clone\)  Paper  Idle", over);
			}
		}
	}
}
