using System;
using System.Linq;
using CraftingDead.Example;
using SolvoTix;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
	/// <summary>
	/// The player is immortal (the debug switch) wherever zombies could end a test early.
	/// </summary>
	public class NpcTests : IDisposable
	{
		private static CConfigDebug debug
		{
			get { return AutoSerializedAsset<CConfigDebug>.Instance; }
		}

		public void Dispose()
		{
			debug.ResetDefaults();
		}

		private static bool StandsFree(CWorld pWorld, CNpcBase pNpc)
		{
			var cell = (CPosition3)pNpc.transform.position;
			CBlock below = pWorld.GetBlock(cell + CPosition3.down);
			return pWorld.GetBlock(cell) == null && below != null && (below.type == EBlockType.Grass || below.type == EBlockType.Ground);
		}

		[Fact]
		public void NpcsAppearWithTheChunksThenOverTimeWhileNotPausedUpToFifteenAndGoWithTheirChunk()
		{
			debug.immortality = true;
			debug.flyMode = true;
			CGameFixture.NewDataFolder();
			CInGameController game = CGameFixture.Load(CCraftingDead.EGameMode.SurvivalMode);
			// A spawn try every few frames instead of every 15 seconds, as set in the inspector.
			CScenes.Set(game.npcManager, "spawningTimer", 0.1f);
			CGameFixture.RunUntilGenerated(game);
			Assert.NotEmpty(CField.Npcs(game));
			Assert.All(CField.Npcs(game), npc => Assert.True(StandsFree(game.world, npc)));

			Assert.True(CInput.Click("HelpCloseButton"));
			Assert.True(CInput.Click("PauseButton"));
			int count = CField.Npcs(game).Count;
			Vector3 position = CField.Npcs(game)[0].transform.position;
			CInput.Wait(3f);
			Assert.Equal(count, CField.Npcs(game).Count);
			Assert.Equal(position, CField.Npcs(game)[0].transform.position);

			Assert.True(CInput.Click("ContinueButton"));
			Assert.True(EngineHost.RunUntil(() => CField.Npcs(game).Count == 15, 2000));
			CInput.Wait(2f);
			Assert.Equal(15, CField.Npcs(game).Count);
			Assert.Equal(3, CField.Npcs(game).Select(npc => npc.type).Distinct().Count());

			// Two chunks east (flying over the trees): the westmost column unloads with the NPCs resting in it.
			// Zombies leave the player alone, as one chasing it over the edge of the land falls into the void.
			game.npcManager.IgnorePlayerFor(10f);
			CNpcBase[] west = CField.Npcs(game).Where(npc => npc.transform.position.x < -2f && npc.movingState == CNpcBase.EMovingState.Standing).ToArray();
			Assert.NotEmpty(west);
			CInput.Walk(1f, 0f, 5.5f);
			CInput.Wait(1f);
			Assert.True(game.playerManager.transform.position.x > 20f);
			Assert.All(west, npc => Assert.True(npc == null));
			Assert.All(CField.Npcs(game), npc => Assert.Contains(game.world.currentChunks.Keys,
				key => key.x == Mathf.FloorToInt(npc.transform.position.x / 10f) && key.z == Mathf.FloorToInt(npc.transform.position.z / 10f)));
		}

		[Fact]
		public void NpcsSpawnOnlyInSurvivalOnGrassOrGroundWithRoomForTheirSizeAndAtMostFifteen()
		{
			debug.immortality = true;
			CInGameController game = CField.Start();
			// Side cells for a sheep, two cells up for a zombie, four up and the sides for a fat one.
			CGameFixture.Put(game.world, EBlockType.PlankOak, new CPosition3(4, 18, -5));
			Assert.Null(CField.Spawn(game, ENpcType.Sheep, new CPosition3(3, 18, -5)));
			Assert.NotNull(CField.Spawn(game, ENpcType.Zombie, new CPosition3(3, 18, -5)));
			CGameFixture.Put(game.world, EBlockType.PlankOak, new CPosition3(6, 19, -7));
			Assert.Null(CField.Spawn(game, ENpcType.Zombie, new CPosition3(6, 18, -7)));
			Assert.NotNull(CField.Spawn(game, ENpcType.Sheep, new CPosition3(6, 18, -7)));
			CGameFixture.Put(game.world, EBlockType.PlankOak, new CPosition3(4, 21, -8));
			Assert.Null(CField.Spawn(game, ENpcType.ZombieFatBoy, new CPosition3(4, 18, -7)));
			Assert.NotNull(CField.Spawn(game, ENpcType.Zombie, new CPosition3(4, 18, -7)));
			Assert.Null(CField.Spawn(game, ENpcType.Zombie, new CPosition3(4, 19, -5)));
			Assert.Null(CField.Spawn(game, ENpcType.Zombie, new CPosition3(5, 19, -6)));

			while (CField.Npcs(game).Count < 15)
			{
				Assert.NotNull(CField.Spawn(game, ENpcType.Zombie, new CPosition3(5, 18, -6)));
			}
			Assert.Null(CField.Spawn(game, ENpcType.Zombie, new CPosition3(5, 18, -6)));

			game = CField.Start(CCraftingDead.EGameMode.CreativeMode);
			Assert.Empty(CField.Npcs(game));
			Assert.Null(CField.Spawn(game, ENpcType.Zombie, new CPosition3(5, 18, -6)));
		}

		[Fact]
		public void ASheepKilledByTheAxeTiltsOverVanishesAndGivesItsReward()
		{
			CInGameController game = CField.Start();
			CPlayerManager player = game.playerManager;
			CNpcBase sheep = CField.Spawn(game, ENpcType.Sheep, new CPosition3(0, 18, -4));
			Assert.True(CInput.Click("Slot3"));
			// Looking down at the sheep two cells ahead, then one blow of the axe.
			CInput.Drag(0f, -220f);
			CInput.Tap(CInput.screenCentre.x, CInput.screenCentre.y);
			EngineHost.RunFrame();
			Assert.True(sheep.dead);
			// The prefab's reward: a bed, always.
			Assert.Equal(1, player.GetComponent<CInventoryManager>().GetItemAmount(EBlockType.Bed));
			CInput.Wait(0.3f);
			Assert.Equal(300f, sheep.transform.localEulerAngles.x, 1);
			Assert.True(sheep.transform.position.z > -4f);
			CInput.Wait(1f);
			Assert.True(sheep == null);
			Assert.DoesNotContain(sheep, CField.Npcs(game));
		}

		/// <summary>
		/// Frames from the seed until the sheep's random decisions take it into or out of eating.
		/// </summary>
		private static void Decides(int pSeed, CNpcBase pSheep, bool pEating)
		{
			UnityEngine.Random.InitState(pSeed);
			Assert.True(EngineHost.RunUntil(() => (pSheep.movingState == CNpcBase.EMovingState.Eating) == pEating, 200));
		}

		[Fact]
		public void AHitSheepFleesAwayAndOneThatFallsOntoGrassEatsItTillItGrowsBackAfterTenSeconds()
		{
			debug.immortality = true;
			CInGameController game = CField.Start();
			// Turned round to face -z: away from the player is on to -z.
			CInput.Drag(640f, 0f);
			CInput.Drag(640f, 0f);
			CNpcBase sheep = CField.Spawn(game, ENpcType.Sheep, new CPosition3(0, 18, -7));
			// A bare hand (the empty fourth slot) only lifts it, so it stays near enough to flee.
			Assert.True(CInput.Click("Slot4"));
			CInput.Drag(0f, -220f);
			CInput.Tap(CInput.screenCentre.x, CInput.screenCentre.y);
			EngineHost.RunFrame();
			Assert.Equal(7, sheep.damageHandler.health);
			CInput.Wait(0.1f);
			Assert.True(sheep.transform.position.y > 18f);
			Assert.True(EngineHost.RunUntil(() => sheep.movingState == CNpcBase.EMovingState.Running, 100));
			Vector3 fleeing = sheep.transform.position;
			CInput.Wait(0.5f);
			Assert.True(sheep.transform.position.z < fleeing.z - 0.5f);

			// A sheep on a block falls onto the grass below when the block goes.
			CGameFixture.Put(game.world, EBlockType.Grass, new CPosition3(5, 18, -6));
			CNpcBase eater = CField.Spawn(game, ENpcType.Sheep, new CPosition3(5, 19, -6));
			Assert.True(game.world.RemoveBlock(new CPosition3(5, 18, -6), ESource.PlayerOrNPC));
			CInput.Wait(0.6f);
			Assert.InRange(eater.transform.position.y, 18f, 18.01f);
			// Its random decisions, from seeds that come to it soon, make it eat the grass under it and walk on.
			Decides(10, eater, true);
			CBlock grass = game.world.GetBlock((CPosition3)eater.transform.position + CPosition3.down);
			Decides(36, eater, false);
			Assert.Equal(EBlockType.Dirt, grass.type);
			Assert.Same(CConfigBlocks.GetBlockData(EBlockType.Dirt), grass.blockData);
			CInput.Wait(9.5f);
			Assert.Equal(EBlockType.Dirt, grass.type);
			CInput.Wait(1f);
			Assert.Equal(EBlockType.Grass, grass.type);
			Assert.Same(CConfigBlocks.GetBlockData(EBlockType.Grass), grass.blockData);
		}

		[Fact]
		public void ASheepSavedWhileEatingComesBackEatingAndStopsWithoutItsGrass()
		{
			debug.immortality = true;
			CInGameController game = CField.Start();
			Decides(12, CField.Spawn(game, ENpcType.Sheep, new CPosition3(5, 18, -6)), true);
			Assert.True(CInput.Click("PauseButton"));
			Assert.True(CInput.Click("MainMenuButton"));
			SaveTests.WaitForSaves();
			game = CGameFixture.Load(CCraftingDead.EGameMode.SurvivalMode);
			CGameFixture.RunUntilGenerated(game);
			Decides(14, CField.Npcs(game).First(npc => npc.movingState == CNpcBase.EMovingState.Eating), false);
		}

		[Fact]
		public void TheClockRunsNightBringsAnNpcAndTheDayIsSavedWithTheWorld()
		{
			debug.immortality = true;
			// Thirty-second days: night at hour 21, 17.5 seconds after the first morning's hour 7.
			debug.quickDay = true;
			CInGameController game = CGameFixture.StartSurvival();
			CDayController day = game.dayController;
			Assert.Equal(8.75f, day.seconds, 1);
			Assert.True(CInput.Click("PauseButton"));
			CInput.Wait(1f);
			Assert.Equal(8.75f, day.seconds, 1);
			Assert.True(CInput.Click("ContinueButton"));

			Assert.True(EngineHost.RunUntil(() => day.seconds > 26.2f, 1000));
			int count = CField.Npcs(game).Count;
			// A seed whose random spot at nightfall has room: spots on leaves or by trees have none.
			UnityEngine.Random.InitState(7);
			Assert.True(EngineHost.RunUntil(() => !day.isDay, 1000));
			Assert.InRange(day.seconds, 26.25f, 26.28f);
			Assert.Equal(count + 1, CField.Npcs(game).Count);
			Assert.True(EngineHost.RunUntil(() => day.isDay, 1000));
			Assert.Equal(2, day.dayCount);
			CInput.Wait(1f);
			float seconds = day.seconds;

			Assert.True(CInput.Click("PauseButton"));
			Assert.True(CInput.Click("MainMenuButton"));
			SaveTests.WaitForSaves();
			game = CGameFixture.Load(CCraftingDead.EGameMode.SurvivalMode);
			CGameFixture.RunUntilGenerated(game);
			Assert.Equal(2, game.dayController.dayCount);
			Assert.True(game.dayController.isDay);
			Assert.InRange(game.dayController.seconds, seconds, seconds + 1f);
		}
	}
}
