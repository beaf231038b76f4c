/*
 * Drives one game through the start menu, a five-second round and a restart, and checks the `show`
 * text: the menu starts at zero best score and coins, the round has five columns of idle pieces
 * and five empty bins of ten, and saved values reach the menu after the restart.
 */
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void TheStartShowsTheMenuThenARoundAndKeepsWhatWasSaved()
		{
			using (TestGame game = new TestGame())
			{
				string menu = game.Do("show");
				Assert.Contains("view: Menu/StartView", menu);
				Assert.Contains("MainView/Menu/StartView/BestScore = 0", menu);
				Assert.Contains("MainView/Menu/Coins = 0", menu);

				string round = game.Do("tap Play", "wait 5", "show");
				Assert.Contains("view: Game/GameView", round);
				for (int c = 1; c <= 5; c++)
					Assert.Contains("column " + c + ":", round);
				Assert.Matches(@"Column\d/Part\d/Slot\d+/TrashItem\(Clone\)  \w+  Idle", round);
				foreach (string bin in new[] { "Food 0/10", "Glass 0/10", "Paper 0/10", "Plastic 0/10", "Metal 0/10" })
					Assert.Contains(bin, round);

				// The values are saved before Restart and read back after it; the menu shows 40 as
				// best score and 120 as coins.
				PlayerInfo.Instance.SetData(120, 120, 40, 40, 120);
				game.Restart();
				Assert.Contains("MainView/Menu/StartView/BestScore = 40", game.Do("show"));
				Assert.Contains("MainView/Menu/Coins = 120", game.Do("show"));
			}
		}
	}
}
