/*
 * Tests the player's health, armour, respawn and movement by driving a running game through
 * CGameFixture, CInput and EngineHost, then reading HUD texts, transforms and the damage handler.
 * CField walks a new survival player off its starting tree onto a known patch of flat grass, so
 * the cell coordinates in the tests refer to that patch. CField also spawns or lists NPCs by
 * comparing the NPC manager's children. Several tests switch CConfigDebug flags, which live in a
 * shared asset that Dispose resets after every test.
 */
using System;
using System.Collections.Generic;
using CraftingDead.Example;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
	/// <summary>
	/// The new survival world starts the player on a tree at (0, 23, 0); walking back brings it to
	/// flat grass at (0, 18, -6), facing +z, with grass from x -3 to 7 and z -4 to -8.
	/// </summary>
	internal static class CField
	{
		public static CInGameController Start(CCraftingDead.EGameMode pMode = CCraftingDead.EGameMode.SurvivalMode)
		{
			CInGameController game = CGameFixture.Start(pMode);
			// The result of the click is not checked, so the walk goes ahead whether or not a help
			// menu was open.
			CInput.Click("HelpCloseButton");
			CInput.Walk(0f, -1f, 1.5f);
			CInput.Wait(0.5f);
			// A change to the world or to the walk speed shows up here as a start position failure
			// rather than in the test that uses the position.
			Assert.Equal(new CPosition3(0, 18, -6), (CPosition3)game.playerManager.transform.position);
			return game;
		}

		public static List<CNpcBase> Npcs(CInGameController pGame)
		{
			var npcs = new List<CNpcBase>();
			Transform parent = pGame.npcManager.transform;
			for (int i = 0; i < parent.childCount; i++)
			{
				// A child without a CNpcBase adds a null to the list.
				npcs.Add(parent.GetChild(i).GetComponent<CNpcBase>());
			}
			return npcs;
		}

		/// <summary>
		/// The NPC of the type the manager spawns in the cell, or null where it takes none.
		/// </summary>
		public static CNpcBase Spawn(CInGameController pGame, ENpcType pType, CPosition3 pCell)
		{
			int count = pGame.npcManager.transform.childCount;
			pGame.npcManager.GenerateRandomNPC(pType, pCell);
			// The new NPC is taken to be the child at the old count, the first index past the
			// children that were there before; if the manager added none, null is returned.
			return pGame.npcManager.transform.childCount > count ? pGame.npcManager.transform.GetChild(count).GetComponent<CNpcBase>() : null;
		}

		public static string Text(string pName)
		{
			return GameObject.Find(pName).GetComponent<Text>().text;
		}
	}

	public class PlayerTests : IDisposable
	{
		/// <summary>
		/// xUnit calls this after each test on that test's own instance, so debug flags set by one
		/// test do not carry into the next.
		/// </summary>
		public void Dispose()
		{
			AutoSerializedAsset<CConfigDebug>.Instance.ResetDefaults();
		}

		[Theory]
		[InlineData(CCraftingDead.EGameMode.SurvivalMode)]
		[InlineData(CCraftingDead.EGameMode.CreativeMode)]
		[InlineData(CCraftingDead.EGameMode.EditorPoi)]
		[InlineData(CCraftingDead.EGameMode.EditorMap)]
		public void EachModeStartsAtFullHealthWithoutArmourAndWithItsItemsAndOnlySurvivalHurts(CCraftingDead.EGameMode pMode)
		{
			// The player is set up as the game starts, before any land is made.
			CGameFixture.NewDataFolder();
			CInGameController game = CGameFixture.Load(pMode);
			EngineHost.RunFrames(2);
			Assert.Equal("100", CField.Text("HealthText"));
			Assert.Equal("0", CField.Text("ArmorText"));
			game.playerManager.GetDamage(new DamageInfo(10, EWeaponType.Hand));
			// Only survival takes the 10 damage; the other modes stay at 100.
			Assert.Equal(pMode == CCraftingDead.EGameMode.SurvivalMode ? 90 : 100, game.playerManager.damageHandler.health);
			var items = pMode == CCraftingDead.EGameMode.SurvivalMode ? CConfigGame.Player.SurvivalMode.inventoryItems
				: pMode == CCraftingDead.EGameMode.CreativeMode ? CConfigGame.Player.CreativeMode.inventoryItems
				: pMode == CCraftingDead.EGameMode.EditorPoi ? CConfigGame.Player.EditorPoi.inventoryItems : CConfigGame.Player.EditorMap.inventoryItems;
			EBlockType[] bar = pMode == CCraftingDead.EGameMode.SurvivalMode ? CConfigGame.Player.SurvivalMode.backpackItems
				: pMode == CCraftingDead.EGameMode.CreativeMode ? CConfigGame.Player.CreativeMode.backpackItems
				: pMode == CCraftingDead.EGameMode.EditorPoi ? CConfigGame.Player.EditorPoi.backpackItems : CConfigGame.Player.EditorMap.backpackItems;
			CInventoryManager inventory = game.playerManager.GetComponent<CInventoryManager>();
			Assert.Equal(items.Count, inventory.itemsAll.Count);
			foreach (KeyValuePair<EBlockType, SInventoryItem> item in items)
			{
				Assert.Equal(item.Value.amount, inventory.GetItemAmount(item.Key));
			}
			// Only the first bar.Length slots of the bottom bar are compared, so slots past the
			// configured list may hold anything.
			Assert.Equal(bar, game.bottomBar.backpackItems[..bar.Length]);
		}

		[Fact]
		public void AZombieComesToHitAndItsHitsShakeTheHeadFlashTheFilterAndKillThePlayer()
		{
			CInGameController game = CField.Start();
			CPlayerManager player = game.playerManager;
			Transform head = game.handPicker.transform;
			Image filter = GameObject.Find("Filter").GetComponent<Image>();
			// The zombie is spawned on the grass patch a few cells from the player and has to walk
			// over before it can hit.
			CNpcBase zombie = CField.Spawn(game, ENpcType.Zombie, new CPosition3(4, 18, -8));

			Assert.True(EngineHost.RunUntil(() => player.damageHandler.health < 100, 500));
			Assert.Equal(CNpcBase.EMovingState.Attacking, zombie.movingState);
			Assert.InRange(Vector3.Distance(zombie.transform.position, player.transform.position), 0f, 1.5f);
			Assert.Equal("90", CField.Text("HealthText"));
			Assert.True(filter.color.a > 0.4f);
			Assert.True(GameObject.Find("AdHealthButton").activeSelf);
			EngineHost.RunFrame();
			// One frame after the hit, the head is away from its rest position of (0, 1.2, 0); 0.6
			// later it is back and the filter is cleared.
			Assert.NotEqual(new Vector3(0f, 1.2f, 0f), head.localPosition);
			CInput.Wait(0.6f);
			Assert.Equal(new Vector3(0f, 1.2f, 0f), head.localPosition);
			Assert.Equal(0f, filter.color.a);

			Assert.True(EngineHost.RunUntil(() => player.dead, 1000));
			Assert.Equal("0", CField.Text("HealthText"));
			CInput.Wait(1f);
			// After death the filter fades to full opacity instead of clearing.
			Assert.Equal(1f, filter.color.a, 3);
		}

		[Fact]
		public void TheAdHealthButtonAsksForARewardedAdAndHealsOnlyOnItsReward()
		{
			// Enemies are off, so only the test's own damage changes health.
			AutoSerializedAsset<CConfigDebug>.Instance.noGenerateEnemies = true;
			CInGameController game = CGameFixture.StartSurvival();
			game.playerManager.GetDamage(new DamageInfo(50, EWeaponType.Hand));
			Assert.True(CInput.Click("AdHealthButton"));
			CInput.Wait(1f);
			// Clicking and waiting a second leave health at 50; only GrantReward heals, adding 20
			// to reach 70.
			Assert.Equal("50", CField.Text("HealthText"));
			Enhance.GrantReward();
			Assert.Equal("70", CField.Text("HealthText"));
		}

		[Fact]
		public void ArmourScalesHitsByWeaponAndHealthAndArmourStayInTheirBounds()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.SurvivalMode);
			CPlayerManager player = game.playerManager;
			player.GainArmor(30);
			Assert.Equal("30", CField.Text("ArmorText"));
			// Armour is capped: 30 plus 100 shows as 100.
			player.GainArmor(100);
			Assert.Equal("100", CField.Text("ArmorText"));
			// A fifth of a hit gets through full armour.
			player.GetDamage(new DamageInfo(10, EWeaponType.Hand));
			// The values fit a share of (125 − armour)/125 getting through, rounded down: 10 ×
			// 25/125 = 2 here, and below, 15 × 65/125 = 7.8 takes 7.
			Assert.Equal("98", CField.Text("HealthText"));
			player.LoseArmor(40);
			Assert.Equal("60", CField.Text("ArmorText"));
			// Sharp: 15 raw, 65/125 of it through.
			player.GetDamage(new DamageInfo(10, EWeaponType.Sharp));
			Assert.Equal(91, player.damageHandler.health);
			player.LoseArmor(100);
			Assert.Equal("0", CField.Text("ArmorText"));
			// A shovel halves, but a hit does at least 1.
			player.GetDamage(new DamageInfo(1, EWeaponType.Shovel));
			// The 0.5 left after halving is raised to 1, taking health from 91 to 90.
			Assert.Equal(90, player.damageHandler.health);
			player.GainHealth(50);
			// Healing is capped: 90 plus 50 shows as 100.
			Assert.Equal("100", CField.Text("HealthText"));

			AutoSerializedAsset<CConfigDebug>.Instance.immortality = true;
			// With immortality on, GetDamage still returns true but leaves health at 100.
			Assert.True(player.GetDamage(new DamageInfo(500, EWeaponType.Hand)));
			Assert.Equal(100, player.damageHandler.health);
			AutoSerializedAsset<CConfigDebug>.Instance.immortality = false;
			Assert.True(player.GetDamage(new DamageInfo(500, EWeaponType.Hand)));
			Assert.True(player.dead);
		}

		[Fact]
		public void RespawnRestoresHealthEmptiesTheInventoryAndPutsThePlayerAtTheFirstPointThenAtTheBed()
		{
			CInGameController game = CField.Start();
			CPlayerManager player = game.playerManager;
			Vector3 first = player.respawnPosition;
			// On the surface of a loaded column, as every random point is.
			Assert.Equal(game.world.GetHighestBlock((int)first.x, (int)first.z) + 1, (int)first.y);
			// Twenty samples of randomExistingPosition3D must each sit one cell above the highest
			// block in their column.
			for (int i = 0; i < 20; i++)
			{
				CPosition3 point = game.world.randomExistingPosition3D;
				Assert.Equal(game.world.GetHighestBlock(point.x, point.z) + 1, point.y);
			}
			// The axe in hand is put away with the rest.
			Assert.True(CInput.Click("Slot3"));
			Assert.NotNull(GameObject.Find("StoneAxe"));
			player.GetDamage(new DamageInfo(100, EWeaponType.Hand));
			CInput.Wait(1f);
			Assert.True(CInput.Click("RespawnButton"));
			Assert.Null(GameObject.Find("StoneAxe"));
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Assert.Equal("100", CField.Text("HealthText"));
			// Respawning empties the whole of itemsAll, not only the hand, and clears the filter.
			Assert.Empty(player.GetComponent<CInventoryManager>().itemsAll);
			Assert.Equal(0f, GameObject.Find("Filter").GetComponent<Image>().color.a);
			// With no bed set, the player returns to the first respawn point.
			Assert.Equal((CPosition3)first, (CPosition3)player.transform.position);

			// A tap with a block in hand on a bed in front of the head sets the cell above it.
			CPosition3 bed = (CPosition3)player.transform.position + new CPosition3(0, 1, 2);
			CGameFixture.Put(game.world, EBlockType.Bed, bed);
			Assert.True(CInput.Click("Slot1"));
			// Slot1 puts a block in hand, and the tap at the screen centre is aimed at the bed.
			CInput.Tap(CInput.screenCentre.x, CInput.screenCentre.y);
			EngineHost.RunFrame();
			// A model block in hand goes too: the empty hand turns (the HUD's RotateButton).
			player.SelectItem(EBlockType.Door01);
			player.GetDamage(new DamageInfo(100, EWeaponType.Hand));
			Assert.True(CInput.Click("RespawnButton"));
			// The respawn now lands one cell above the bed instead of at the first point.
			Assert.Equal(bed + CPosition3.up, (CPosition3)player.transform.position);
			EDirection front = player.frontSide;
			player.SwitchAxisMode(true);
			Assert.NotEqual(front, player.frontSide);
		}

		[Fact]
		public void TheJoystickWalksStepsOverOneBlockButNotTwoAndTheGroundFollows()
		{
			CInGameController game = CField.Start();
			Transform player = game.playerManager.transform;
			CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(2, 18, -6));
			CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(5, 18, -6));
			CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(5, 19, -6));

			// Half a second along +x climbs the single dirt block at x 2, leaving the player
			// standing on it at y 19.
			CInput.Walk(1f, 0f, 0.5f);
			Assert.Equal(new CPosition3(2, 19, -6), (CPosition3)player.position);
			CInput.Walk(1f, 0f, 1f);
			// Down the step and up against the wall, its radius away.
			Assert.Equal(18f, player.position.y);
			// The stack at x 5 is two cells high, so the player does not climb it.
			Assert.InRange(player.position.x, 4.1f, 4.2f);
			Vector3 ground = GameObject.Find("Ground").transform.position;
			// The Ground object follows the player's x and z and keeps a fixed y of -0.5.
			Assert.Equal(new Vector3(player.position.x, -0.5f, player.position.z), ground);
		}

		[Fact]
		public void ALadderAgainstAWallIsClimbedWithTheJoystickForwardOntoTheWall()
		{
			CInGameController game = CField.Start();
			for (int y = 18; y <= 20; y++)
			{
				// Each level has a ladder at z -5, backed by dirt at z -4 and -3, which makes a
				// column three cells high.
				CGameFixture.Put(game.world, EBlockType.WoodLadder, new CPosition3(0, y, -5));
				CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(0, y, -4));
				CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(0, y, -3));
			}
			CInput.Walk(0f, 1f, 1.5f);
			CInput.Wait(0.5f);
			Vector3 position = game.playerManager.transform.position;
			// The climb ends with the player standing on top of the dirt at y 21, with z over the
			// dirt cells rather than at the ladder.
			Assert.Equal(21f, position.y);
			Assert.InRange(position.z, -4.5f, -2.5f);
		}

		[Theory]
		[InlineData(CCraftingDead.EGameMode.SurvivalMode, 55)]
		[InlineData(CCraftingDead.EGameMode.CreativeMode, 100)]
		public void SpikesUnderfootHurtOnlyInSurvivalAndOnceASecond(CCraftingDead.EGameMode pMode, int pHealth)
		{
			// Enemies are off, so only the spikes can hurt the player.
			AutoSerializedAsset<CConfigDebug>.Instance.noGenerateEnemies = true;
			CInGameController game = CField.Start(pMode);
			CGameFixture.Put(game.world, EBlockType.WoodSpikes, new CPosition3(2, 18, -6));
			CInput.Walk(1f, 0f, 0.5f);
			// The spikes are stepped onto like a block, leaving the player at y 19.
			Assert.Equal(new CPosition3(2, 19, -6), (CPosition3)game.playerManager.transform.position);
			CInput.Wait(2.5f);
			// Creative keeps health at 100; survival ends at 55 after the walk and the 2.5 wait.
			Assert.Equal(pHealth, game.playerManager.damageHandler.health);
		}

		[Fact]
		public void TheDebugSwitchesGiveHighJumpsAndFlying()
		{
			AutoSerializedAsset<CConfigDebug>.Instance.highJumping = true;
			CInGameController game = CField.Start();
			CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(2, 18, -6));
			CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(2, 19, -6));
			CInput.Walk(1f, 0f, 0.5f);
			// High jumping clears the two-high stack that plain walking cannot, leaving the player
			// standing at y 20.
			Assert.Equal(new CPosition3(2, 20, -6), (CPosition3)game.playerManager.transform.position);

			AutoSerializedAsset<CConfigDebug>.Instance.flyMode = true;
			// flyMode is set before a fresh survival game starts, while highJumping is still on;
			// Dispose clears both.
			game = CGameFixture.StartSurvival();
			// A two-high wall is placed two cells ahead of the start on the tree top at (0, 23,
			// 0).
			CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(0, 23, 2));
			CGameFixture.Put(game.world, EBlockType.Dirt, new CPosition3(0, 24, 2));
			// From the tree top level through the wall and on over the drop without falling.
			CInput.Walk(0f, 1f, 1f);
			// The player ends four cells along +z, still at the starting height of 23.
			Assert.Equal(new CPosition3(0, 23, 4), (CPosition3)game.playerManager.transform.position);
		}
	}
}
