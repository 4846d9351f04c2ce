/*
 * Tests that play the game through simulated input and engine frames, then check what reaches disk
 * and what comes back on load: world blocks, the player, NPCs, chunk files, save-slot folders and
 * menus. Each test starts or loads a world through the fixture, acts through CInput, and leaves by
 * a menu or an engine reset. WaitForSaves then steps frames until the game's thread pool is idle,
 * so files are complete before they are read or reloaded. Player and Npcs turn live state into
 * snapshots that can be compared before leaving and after loading, and Folder fakes save or map
 * folders, marked finished or not by an "ok" file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CraftingDead.Example;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
	public class SaveTests
	{
		[Fact]
		public void ASavedGameContinuesWithItsWorldPlayerNpcsAndChunks()
		{
			CInGameController game = CGameFixture.StartSurvival("Saved");
			// A plank two blocks ahead, a zombie's hit, the third slot, then a walk that leaves the
			// start's columns behind (the recycler saves them as it drops them).
			CPosition3 plank = (CPosition3)game.playerManager.transform.position + CPosition3.back * 2;
			// Dragging the view and tapping the screen centre places a block; one frame applies
			// it, and the assertion checks it landed at plank.
			CInput.Drag(0f, -300f);
			CInput.Tap(CInput.screenCentre.x, CInput.screenCentre.y);
			EngineHost.RunFrame();
			Assert.Equal(EBlockType.PlankBirch, game.world.GetBlock(plank).type);
			game.playerManager.GetDamage(new DamageInfo(30, EWeaponType.Hand));
			Assert.True(CInput.Click("Slot3"));
			CInput.Walk(0f, -1f, 6f);
			// A null chunk proves the walk unloaded the plank's column, so after reloading it can
			// only come back from disk.
			Assert.Null(game.world.GetChunkFromWorldPosition(plank));

			// The snapshots are taken with the in-game menu open, before the main-menu click ends
			// the scene.
			CInput.Key(KeyCode.Escape);
			string player = Player(game);
			List<(string, CPosition3)> npcs = Npcs(game);
			Assert.True(CInput.Click("MainMenuButton"));
			WaitForSaves();

			// The same name is loaded in survival mode and generated fully, so the player's JSON
			// can be compared as a plain string.
			game = CGameFixture.Load(CCraftingDead.EGameMode.SurvivalMode, "Saved");
			CGameFixture.RunUntilGenerated(game);
			Assert.Equal(player, Player(game));
			// NPCs come back where their ground is loaded again (the start's 3 by 3 columns).
			List<(string, CPosition3)> kept = npcs.Where(npc => game.world.GetBlock(npc.Item2 + CPosition3.down) != null).ToList();
			// Without this check the equality below could pass on two empty lists.
			Assert.NotEmpty(kept);
			Assert.Equal(kept, Npcs(game));
			CInput.Click("HelpCloseButton");
			// Back at the start the recycler reads the columns from disk on storage threads; the
			// player waits for each second's way to be there.
			for (int i = 0; i < 4; i++)
			{
				CInput.Walk(0f, 1f, 1f);
				WaitForSaves();
			}
			// Each check sleeps first so the storage threads can run; it stops when the plank's
			// chunk is loaded again, or fails after 3000.
			Assert.True(EngineHost.RunUntil(() => Yield() && game.world.GetBlock(plank) != null, 3000));
			Assert.Equal(EBlockType.PlankBirch, game.world.GetBlock(plank).type);
		}

		[Fact]
		public void SaveSlotsListFinishedSavesAndMapsAndDeleteUnfinishedOnes()
		{
			CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode, "Done");
			Assert.True(File.Exists(Path.Combine(CStorage.saveFolderName, "Done/ok")));
			// A world left in its first frame has its folder but no "ok" mark yet.
			CGameFixture.Load(CCraftingDead.EGameMode.CreativeMode, "Half");
			EngineHost.RunFrame();
			Assert.True(CStorage.WorldExistOnDisk("Half"));
			Assert.False(File.Exists(Path.Combine(CStorage.saveFolderName, "Half/ok")));
			Folder(CStorage.mapFolderName, "Island", true);
			Folder(CStorage.mapFolderName, "Done", true);
			Folder(CStorage.mapFolderName, "Sketch", false);

			// "Done" appears once although it exists as both a save and a map; the unfinished
			// "Half" and "Sketch" are left out. The names are sorted so that listing order does
			// not matter.
			Assert.Equal(new[] { "Done", "Island" }, CStorage.GetSavedWorlds().OrderBy(name => name));
			// After the listing, "Half" no longer exists, so listing removed the unfinished save.
			Assert.False(CStorage.WorldExistOnDisk("Half"));
			// The second argument false checks the map folder: "Island" is a map but not a save.
			Assert.False(CStorage.WorldExistOnDisk("Sketch", false));
			Assert.True(CStorage.WorldExistOnDisk("Island", false));
			Assert.False(CStorage.WorldExistOnDisk("Island"));

			// Deleting, in a folder of saves and maps that nothing writes to.
			CGameFixture.NewDataFolder();
			Folder(CStorage.saveFolderName, "Done", true);
			Folder(CStorage.saveFolderName, "Old", true);
			Folder(CStorage.mapFolderName, "Done", true);
			Folder(CStorage.mapFolderName, "Island", true);
			// With false, only the map copy of "Done" is removed and its save stays.
			CStorage.DeleteSave("Done", false);
			Assert.True(CStorage.WorldExistOnDisk("Done"));
			Assert.False(CStorage.WorldExistOnDisk("Done", false));
			CStorage.DeleteSave("Done");
			Assert.False(CStorage.WorldExistOnDisk("Done"));
			Assert.True(CStorage.WorldExistOnDisk("Old"));
			// Saves are cleared but maps stay; only "Island" is left, because the "Done" map went
			// at 81.
			CStorage.DeleteAllSaves();
			Assert.Equal(new[] { "Island" }, CStorage.GetSavedWorlds());
		}

		[Fact]
		public void ChunksTouchedByGeneratorsFirstAreSavedAdditivelyAndKeepTheirBlocks()
		{
			// At render distance 50 trees reach into columns made after them: those chunks are
			// saved additively, and the scene is gone before the storage threads write them.
			CInGameController game = CGameFixture.StartSurvival("Trees", 50f);
			List<CChunk> additive = game.world.currentChunks.Values.Where(chunk => chunk.saveAdditive).ToList();
			Assert.NotEmpty(additive);
			// Block counts are captured now, keyed by file, because the chunks are gone once the
			// scene closes.
			var blocks = additive.ToDictionary(chunk => chunk.saveFileName, chunk => chunk.currentBlocks.Count);
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("MainMenuButton"));
			WaitForSaves();
			foreach (KeyValuePair<string, int> chunk in blocks)
			{
				// Each file's k array must hold as many entries as the chunk had blocks, so
				// additive saving kept every one.
				Assert.Equal(chunk.Value, JsonUtility.FromJson<CSerializedChunk>(File.ReadAllText(chunk.Key)).k.Length);
			}
		}

		[Fact]
		public void AWorldLeftBeforeItWasSavedContinuesWithANewPlayerOnItsGround()
		{
			CInGameController game = CGameFixture.StartSurvival("Left");
			WaitForSaves();
			// The program ends without the main menu: no world, player or NPC file.
			EngineHost.Reset();
			// The world is listed even though no world, player or NPC file was written.
			Assert.Equal(new[] { "Left" }, CStorage.GetSavedWorlds());

			game = CGameFixture.Load(CCraftingDead.EGameMode.SurvivalMode, "Left");
			CGameFixture.RunUntilGenerated(game);
			Assert.True(game.playerManager.alive);
			// The new player has the 60 birch planks it starts with.
			Assert.Equal(60, game.playerManager.GetComponent<CInventoryManager>().GetItemAmount(EBlockType.PlankBirch));
			CInput.Click("HelpCloseButton");
			CInput.Wait(3f);
			Assert.NotNull(game.world.GetBlock((CPosition3)game.playerManager.transform.position + CPosition3.down));
		}

		[Fact]
		public void TheLoadListsContinueASaveAndADeadPlayerComesBackToTheDeathMenu()
		{
			CGameFixture.StartSurvival("Other");
			CInGameController game = CGameFixture.Load(CCraftingDead.EGameMode.SurvivalMode, "Dead");
			CGameFixture.RunUntilGenerated(game);
			game.playerManager.GetDamage(new DamageInfo(1000, EWeaponType.Hand));
			Assert.True(CInput.Click("DeathMainMenuButton"));
			WaitForSaves();

			Assert.True(CInput.Click("LoadGameButton"));
			Assert.True(CInput.Click("ButtonLoadWorldPoi_Dead"));
			// Loading replaces the controller, so the new one is read from Instance.
			game = CInGameController.Instance;
			CGameFixture.RunUntilGenerated(game);
			Assert.Equal("DeathMenu", game.inGameManager.GetActualMenu());
			// A player saved dead comes back with health 0 in the death menu.
			Assert.Equal(0, game.playerManager.damageHandler.health);
			Assert.True(CInput.Click("LoadGameButton"));
			Assert.True(CInput.Click("ButtonLoadWorldPoi_Other"));
			game = CInGameController.Instance;
			CGameFixture.RunUntilGenerated(game);
			Assert.Equal("Other", game.world.worldName);
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
		}

		[Fact]
		public void TheMainMenusListOffersSavedGamesOnlyAndContinuesEachInItsOwnMode()
		{
			CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode, "Built");
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("MainMenuButton"));
			WaitForSaves();
			EditorTests.StartMapEditor(new CPosition3(20, 3, 20), "Valley", false);
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("EditorMainMenuButton"));
			WaitForSaves();

			Assert.True(CInput.Click("LoadGameButton"));
			// The map made in the editor gets no load button.
			Assert.Null(GameObject.Find("ButtonLoadWorldPoi_Valley"));
			Assert.True(CInput.Click("ButtonLoadWorldPoi_Built"));
			CInGameController game = CInGameController.Instance;
			CGameFixture.RunUntilGenerated(game);
			Assert.Equal(CCraftingDead.EGameMode.CreativeMode, game.world.gameMode);
			Assert.True(game.playerManager.damageHandler.immortal);
			// Creative mode shows up as immortality and 99 stones.
			Assert.Equal(99, game.playerManager.GetComponent<CInventoryManager>().GetItemAmount(EBlockType.Stones));
		}

		private static string Player(CInGameController pGame)
		{
			// Without pretty printing, two snapshots match only if every saved field is equal.
			return JsonUtility.ToJson(pGame.playerManager.Save(), false);
		}

		private static List<(string, CPosition3)> Npcs(CInGameController pGame)
		{
			Transform npcs = pGame.npcManager.transform;
			// Each child of the NPC manager's transform is one NPC. The key, e.g. "Zombie 70" plus
			// "3,4,5", sorts by type, health and position, so child order does not matter.
			return Enumerable.Range(0, npcs.childCount).Select(i => npcs.GetChild(i).GetComponent<CNpcBase>())
				.Select(npc => (npc.type + " " + npc.damageHandler.health, (CPosition3)npc.transform.position)).OrderBy(npc => npc.Item1 + Position(npc.Item2)).ToList();
		}

		private static string Position(CPosition3 pPosition)
		{
			return pPosition.x + "," + pPosition.y + "," + pPosition.z;
		}

		private static void Folder(string pParent, string pName, bool pFinished)
		{
			string folder = Path.Combine(pParent, pName);
			Directory.CreateDirectory(folder);
			if (pFinished)
			{
				// Closing the stream from File.Create leaves an empty "ok" file that is not held
				// open when the storage code lists or deletes it.
				File.Create(Path.Combine(folder, "ok")).Close();
			}
		}

		/// <summary>
		/// Frames until the game's storage threads have done all that is queued: saves and reads.
		/// </summary>
		internal static void WaitForSaves()
		{
			// Yield comes first in the condition, so every check also sleeps.
			Assert.True(EngineHost.RunUntil(() => Yield() && CCraftingDead.Instance.threadPool.idle, 3000), "The saves were not written.");
		}

		/// <summary>
		/// Lets the storage threads run between frames.
		/// </summary>
		public static bool Yield()
		{
			// Returning true lets the sleep be chained with && in a frame condition.
			Thread.Sleep(1);
			return true;
		}
	}
}
