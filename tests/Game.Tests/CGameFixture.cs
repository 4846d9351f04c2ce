using System;
using System.IO;
using CraftingDead.Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is global static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CraftingDead.Tests
{
	/// <summary>
	/// Starts the game as the example does: a reset engine, a fresh save folder, the world and
	/// mode set as the main menu would, the "Game" scene built by the example's code. Input goes
	/// through the example's CInput.
	/// </summary>
	public static class CGameFixture
	{
		private static readonly string dataRoot = Path.Combine(Path.GetTempPath(), "CraftingDeadTests");

		static CGameFixture()
		{
			// Folders of earlier runs only: saves of this run may still be written by the pool.
			try
			{
				Directory.Delete(dataRoot, true);
			}
			catch (IOException)
			{
			}
			CScenes.Register();
		}

		/// <summary>
		/// The persistent data folder of the current test.
		/// </summary>
		public static string dataFolder { get; private set; }

		/// <summary>
		/// Resets the engine and points the persistent data folder at a new empty one.
		/// </summary>
		public static string NewDataFolder()
		{
			EngineHost.Reset();
			dataFolder = Path.Combine(dataRoot, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataFolder);
			Application.persistentDataPath = dataFolder;
			return dataFolder;
		}

		/// <summary>
		/// Sets the world and mode on CCraftingDead and loads "Game"; no frame runs yet (the map
		/// editor's size and blocks go to CWorld here). A small render distance keeps tests fast.
		/// </summary>
		public static CInGameController Load(CCraftingDead.EGameMode pMode, string pWorldName = "TestWorld", float pRenderDistance = 20f)
		{
			CCraftingDead game = CCraftingDead.Instance;
			game.worldName = pWorldName;
			game.gameMode = pMode;
			game.SetRenderDistance(pRenderDistance, false);
			SceneManager.LoadScene(CScenes.C_GAME);
			return CInGameController.Instance;
		}

		/// <summary>
		/// Runs frames until the world is generated: the player is switched on.
		/// </summary>
		public static void RunUntilGenerated(CInGameController pController)
		{
			Assert.True(EngineHost.RunUntil(() => pController.playerManager.gameObject.activeSelf, 3000), "The world was not generated.");
		}

		/// <summary>
		/// A new world in a new data folder, generated.
		/// </summary>
		public static CInGameController Start(CCraftingDead.EGameMode pMode, string pWorldName = "TestWorld", float pRenderDistance = 20f)
		{
			NewDataFolder();
			CInGameController controller = Load(pMode, pWorldName, pRenderDistance);
			RunUntilGenerated(controller);
			return controller;
		}

		/// <summary>
		/// A new survival world, generated, with the first-start help closed over the HUD.
		/// </summary>
		public static CInGameController StartSurvival(string pWorldName = "TestWorld", float pRenderDistance = 20f)
		{
			CInGameController controller = Start(CCraftingDead.EGameMode.SurvivalMode, pWorldName, pRenderDistance);
			Assert.True(CInput.Click("HelpCloseButton"));
			return controller;
		}

		/// <summary>
		/// Creates the block in the cell as the player or an NPC does.
		/// </summary>
		public static CBlock Put(CWorld pWorld, EBlockType pType, CPosition3 pCell, SDirectionInfo pDirection = default)
		{
			CBlock block = pWorld.CreateBlock(pType, pCell, pDirection, ESource.PlayerOrNPC);
			Assert.NotNull(block);
			return block;
		}
	}
}
