/*
 * Starts a survival world through the fixture and checks that the player stands in air on a solid
 * block, with the 3 by 3 chunk columns around its own already loaded. It also runs the example's
 * Main on scripted console input and checks that Main returns 0, the thread pool is idle and every
 * file in the world's save folder is complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CraftingDead.Example;
using Xunit;

namespace CraftingDead.Tests
{
	public class StartTests
	{
		[Fact]
		public void NewSurvivalWorldStartsOnTheSurfaceAmongItsColumns()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.SurvivalMode, "MyWorld");
			CWorld world = game.world;

			// Render distance 20 is one chunk each way: 3 by 3 columns around the player's.
			CPosition3 feet = game.playerManager.transform.position;
			// Dividing the chunk origin by ten gives the key, so feet at x 13 give origin 10 and
			// column key 1.
			CPosition3 centre = CWorld.GetClosestChunkPosition(feet) / 10;
			for (int x = -1; x <= 1; x++)
			{
				for (int z = -1; z <= 1; z++)
				{
					Assert.Contains((centre.x + x, centre.z + z), Columns(world));
				}
			}
			Assert.NotNull(world.GetBlock(feet + CPosition3.down));
			Assert.Null(world.GetBlock(feet));
		}

		[Fact]
		public void TheExampleReturnsAtTheEndOfItsInputOnceItsSavesAreWritten()
		{
			string folder = CGameFixture.NewDataFolder();
			TextReader input = Console.In;
			// Main reads these lines from Console.In; closing help, pressing Escape and clicking
			// the main menu button then lead it to return once the input runs out.
			Console.SetIn(new StringReader("click HelpCloseButton\nkey Escape\nclick MainMenuButton\n"));
			try
			{
				Assert.Equal(0, Program.Main(new[] { "--world", "Ended", "--data", folder }));
			}
			finally
			{
				// Console.In is restored even if Main throws, so later tests read the real stream.
				Console.SetIn(input);
			}
			Assert.True(CCraftingDead.Instance.threadPool.idle);
			// A save file passes if its name ends in "ok" or its text ends with a closing brace.
			Assert.All(Directory.GetFiles(Path.Combine(folder, "Saves", "Ended")), file => Assert.True(file.EndsWith("ok") || File.ReadAllText(file).EndsWith("}")));
		}

		private static HashSet<(int, int)> Columns(CWorld pWorld)
		{
			// Dropping y counts chunks stacked in one column once.
			return pWorld.currentChunks.Keys.Select(key => (key.x, key.z)).ToHashSet();
		}
	}
}
