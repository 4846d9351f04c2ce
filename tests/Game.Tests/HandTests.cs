/*
 * Drives whole games through simulated input. Each test starts its own game with CGameFixture,
 * puts blocks ahead of the player, then taps, holds, clicks buttons or waits with CInput. It then
 * checks the world's blocks, the inventory counts and the on-screen text. CHand turns a distance
 * ahead of the player into a cell and wraps the input steps the tests repeat, so every check after
 * a tap reads the state only after a 0.3 s wait. Where a test changes shared block data, such as a
 * door mesh or the stone's isIndestructible flag, it restores it in a finally block so a failed
 * assertion cannot leak the change into later tests.
 */
using System.Linq;
using CraftingDead.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
	/// <summary>
	/// The player faces +z from (0, y, 0); the camera looks level through the screen's centre at
	/// head height, one cell above the feet.
	/// </summary>
	internal static class CHand
	{
		/// <summary>
		/// The cell pZ ahead at head height (pY 1) or its offset.
		/// </summary>
		public static CPosition3 Ahead(CInGameController pGame, int pZ, int pY = 1)
		{
			// The player's position is cast to a cell and then offset. If the cast gives (0, 5,
			// 0), then Ahead(game, 2) is (0, 6, 2) and Ahead(game, 2, 0) is (0, 5, 2).
			return (CPosition3)pGame.playerManager.transform.position + new CPosition3(0, pY, pZ);
		}

		/// <summary>
		/// A tap on the screen's centre, then time for the hand to be ready and the meshes to follow.
		/// </summary>
		public static void Tap()
		{
			CInput.Tap(CInput.screenCentre.x, CInput.screenCentre.y);
			CInput.Wait(0.3f);
		}

		public static CBlock At(CInGameController pGame, int pZ, int pY = 1)
		{
			// Gives null for an empty cell; the Assert.Null checks on CHand.At depend on that.
			return pGame.world.GetBlock(Ahead(pGame, pZ, pY));
		}

		/// <summary>
		/// Puts the item in the selected slot through the cross menu's inventory panel.
		/// </summary>
		public static void Take(EBlockType pType)
		{
			// The cross menu must open and close through real clicks; Assert.True fails the test
			// if either button cannot be clicked.
			Assert.True(CInput.Click("CrossMenuButton"));
			// The item is found by comparing its sprite with the block's configured sprite. First
			// throws if no inventory button shows that sprite, so the type must already be in the
			// inventory.
			Button item = Items("InventoryPanel").First(button => button.GetComponent<Image>().sprite == CConfigBlocks.GetBlockData(pType).sprite);
			item.onClick.Invoke();
			Assert.True(CInput.Click("CrossCloseButton"));
		}

		public static Button[] Items(string pPanel)
		{
			Transform panel = GameObject.Find(pPanel).transform;
			return Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponent<Button>()).Where(button => button != null).ToArray();
		}

		public static Vector3[] Vertices(Component pObject)
		{
			// Mesh.vertices returns a copy, so a saved array keeps the old shape after the mesh is
			// rebuilt; the door test compares such snapshots.
			return pObject.GetComponent<MeshFilter>().sharedMesh.vertices;
		}
	}

	public class HandTests
	{
		[Fact]
		public void TapOnAFacePlacesTheHeldBlockInFrontOfItUnlessThePlayerStandsThere()
		{
			CInGameController game = CGameFixture.StartSurvival();
			CInventoryManager inventory = game.playerManager.GetComponent<CInventoryManager>();
			// The stone two cells ahead gives the tap a face to place onto: the face toward the
			// player, whose front cell is one ahead.
			CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 2));
			// Gives the hand picker time to aim before the aimed cell is checked.
			CInput.Wait(0.1f);
			Assert.Equal(CHand.Ahead(game, 2), game.handPicker.aimedBlockPos);

			CHand.Tap();
			CBlock placed = CHand.At(game, 1);
			// The survival start holds birch planks in the selected slot, so the placed block is a
			// birch plank.
			Assert.Equal(EBlockType.PlankBirch, placed.type);
			// Facing +z the held block's front turns to Back.
			Assert.Equal(EDirection.Back, placed.directions.blockDirection);
			// One plank was used: 60 becomes 59, and the slot label shows the same count.
			Assert.Equal(59, inventory.GetItemAmount(EBlockType.PlankBirch));
			Assert.Equal("59", GameObject.Find("Slot1").GetComponentInChildren<Text>().text);

			// The next cell is the player's own.
			CHand.Tap();
			// The tap now aims at the new plank one ahead, and its front cell is the player's own.
			// Nothing is placed there and no plank is used.
			Assert.Null(CHand.At(game, 0));
			Assert.Equal(59, inventory.GetItemAmount(EBlockType.PlankBirch));
		}

		[Fact]
		public void HoldingAWeaponOrAnEmptyHandBreaksTheAimedBlockIntoTheInventory()
		{
			CInGameController game = CGameFixture.StartSurvival();
			CInventoryManager inventory = game.playerManager.GetComponent<CInventoryManager>();
			CBlock plank = CGameFixture.Put(game.world, EBlockType.PlankOak, CHand.Ahead(game, 2));
			// Slot3 holds the stone axe; the StoneAxe object appearing shows the hand model
			// switched.
			Assert.True(CInput.Click("Slot3"));
			Assert.NotNull(GameObject.Find("StoneAxe"));

			// An axe hits wood in full: 8 of 10.
			CHand.Tap();
			// Wood starts at 10 health here, so one axe hit of 8 leaves 2, which the health slider
			// shows as 2 / 10 = 0.2 (checked to 3 decimals).
			Assert.Equal(2, plank.damageHandler.health);
			Assert.Equal(0.2f, GameObject.Find("HealthSlider").GetComponent<Slider>().value, 3);
			// A second hit of 8 is more than the 2 left, so the plank breaks.
			CHand.Tap();
			Assert.Null(CHand.At(game, 2));
			// The inventory had 50 oak planks, so picking up one gives 51. The pickup popup shows
			// "+1" with the plank's own sprite.
			Assert.Equal(51, inventory.GetItemAmount(EBlockType.PlankOak));
			Assert.Equal("+1", GameObject.Find("ItemPicked").GetComponentInChildren<Text>().text);
			Assert.Same(CConfigBlocks.GetBlockData(EBlockType.PlankOak).sprite, GameObject.Find("ItemPicked").transform.GetChild(0).GetComponent<Image>().sprite);

			// A hand hits once per handSpeed (0.25 s) from the moment the touch is a hold (0.3 s).
			Assert.True(CInput.Click("Slot4"));
			CBlock stone = CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 2));
			// Slot4 is the empty hand. A fresh stone has 20 health and an empty hand takes 1 from
			// hard blocks. Hits at 0.3, 0.55 and 0.8 s fit in the 1 s hold, and the next would
			// come at 1.05 s, so three hits leave 17.
			CInput.Hold(CInput.screenCentre.x, CInput.screenCentre.y, 1f);
			Assert.Equal(17, stone.damageHandler.health);
		}

		[Fact]
		public void ModelBlocksTakeTheirCellsAndAnswerTaps()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			// The stone three ahead gives the bed a face to place against, so the bed lands at
			// cell 2.
			CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 3));

			CHand.Take(EBlockType.Bed);
			CHand.Tap();
			CBlock bed = CHand.At(game, 2);
			Assert.Equal(EBlockType.Bed, bed.type);
			// A bed fills two cells: its anchor at 2 and a cell at 1 whose parentBlock is the bed.
			Assert.Same(bed, CHand.At(game, 1).parentBlock);
			// Placing the bed sets the respawn point to the cell one above its anchor.
			Assert.Equal(CHand.Ahead(game, 2, 2), (CPosition3)game.playerManager.respawnPosition);
			game.playerManager.respawnPosition = Vector3.zero;
			// With the respawn point cleared, a tap on the bed sets it again instead of placing
			// anything.
			CHand.Tap();
			Assert.Equal(CHand.Ahead(game, 2, 2), (CPosition3)game.playerManager.respawnPosition);
			// One knife hit removes the whole bed, both its anchor and its child cell.
			CHand.Take(EBlockType.Knife);
			CHand.Tap();
			Assert.Null(CHand.At(game, 1));
			Assert.Null(CHand.At(game, 2));
			CBlock reused = CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 1));
			// A block put in the bed's former child cell has no parent and full health (20 for
			// stone), so nothing of the bed is left in that cell.
			Assert.Null(reused.parentBlock);
			Assert.Equal(20, reused.damageHandler.health);
			game.world.RemoveBlock(CHand.Ahead(game, 1), ESource.PlayerOrNPC);

			// The door's art is blank: a small hinged plate shows its swing.
			Mesh art = ((CGameObjectBlockData)CConfigBlocks.GetBlockData(EBlockType.Door01)).gameObject.GetComponent<MeshFilter>().sharedMesh;
			// The mesh belongs to the shared door data, so it is always cleared in finally, even
			// if an assertion fails.
			try
			{
				// One triangle on the x = 0.5 plane gives the door a shape whose vertices move
				// when it swings.
				art.vertices = new[] { new Vector3(0.5f, 0f, 0f), new Vector3(0.5f, 1f, 0f), new Vector3(0.5f, 0f, 0.1f) };
				art.triangles = new[] { 0, 1, 2 };
				art.uv = new Vector2[3];
				CHand.Take(EBlockType.Door01);
				CHand.Tap();
				CBlock door = CHand.At(game, 2);
				Assert.Equal(EBlockType.Door01, door.type);
				// A door is two cells high: the cell above the anchor has the door as its
				// parentBlock.
				Assert.Same(door, CHand.At(game, 2, 2).parentBlock);
				Vector3[] closed = CHand.Vertices(door.chunk);
				CHand.Tap();
				Assert.True(game.world.IsDoorOpen(CHand.Ahead(game, 2)));
				// Opening the door changes the chunk's mesh, and closing it restores exactly the
				// closed vertices.
				Assert.NotEqual(closed, CHand.Vertices(door.chunk));
				CHand.Tap();
				Assert.False(game.world.IsDoorOpen(CHand.Ahead(game, 2)));
				Assert.Equal(closed, CHand.Vertices(door.chunk));
			}
			finally
			{
				art.Clear();
			}

			// Removing the door also empties its upper cell.
			CHand.Take(EBlockType.Knife);
			CHand.Tap();
			Assert.Null(CHand.At(game, 2, 2));

			// A torch placed on the stone's face leans onto it.
			CHand.Take(EBlockType.Torch);
			CHand.Tap();
			CBlock torch = CHand.At(game, 2);
			Assert.Equal(EBlockType.Torch, torch.type);
			// A torch placed against a face is tilted toward it; its X rotation is R315.
			Assert.Equal(ERotation.R315, torch.directions.blockRotationX);
		}

		[Fact]
		public void ACraftedDoorTakesItsPlanksComesAfterItsTimeAndIsTheDoorThatOpens()
		{
			CInGameController game = CGameFixture.StartSurvival();
			CInventoryManager inventory = game.playerManager.GetComponent<CInventoryManager>();
			// The stone three ahead lets the crafted door be placed at cell 2 later.
			CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 3));
			Assert.True(CInput.Click("CrossMenuButton"));
			Assert.True(CInput.Click("CraftButton"));
			// Two: the last one placed would leave the hand empty, and an empty hand hits.
			Button door = CHand.Items("CraftPanel").First(recipe => recipe.GetComponent<Image>().sprite == CConfigBlocks.GetBlockData(EBlockType.Door02).sprite);
			// Each recipe click starts one craft.
			door.onClick.Invoke();
			door.onClick.Invoke();
			// Five oak planks each at once, the door five seconds later.
			Assert.Equal(40, inventory.GetItemAmount(EBlockType.PlankOak));
			// Two doors at five oak planks each take the inventory from 50 to 40. At 4.9 s no door
			// has arrived; by 5.1 s both have, so the two crafts run side by side rather than one
			// after the other.
			CInput.Wait(4.9f);
			Assert.False(inventory.IsInInventory(EBlockType.Door02));
			CInput.Wait(0.2f);
			Assert.Equal(2, inventory.GetItemAmount(EBlockType.Door02));
			// Opening the inventory and closing it with Escape must leave the hand usable for the
			// next steps.
			Assert.True(CInput.Click("InventoryButton"));
			CInput.Key(KeyCode.Escape);
			CHand.Take(EBlockType.Door02);
			// The first tap places a door and the second opens it. Because a second door is still
			// held, the hand is not empty and does not hit the door.
			CHand.Tap();
			CHand.Tap();
			Assert.True(game.world.IsDoorOpen(CHand.Ahead(game, 2)));
		}

		[Fact]
		public void EachMaterialTakesFullDamageFromItsToolAndAtLeastOneFromAnyHit()
		{
			// Columns follow this order; None is the empty hand. Each row gives the damage one hit
			// does to that material.
			EBlockType[] tools = { EBlockType.Knife, EBlockType.StoneAxe, EBlockType.StonePickAxe, EBlockType.StoneShovel, EBlockType.StoneHammer, EBlockType.None };
			// Each tool does 8 to its own material, such as the axe on wood, the pickaxe on hard
			// and the shovel on soft. The weakest hits still do 1.
			int[] wood = { 2, 8, 2, 1, 5, 1 };
			int[] hard = { 1, 1, 8, 2, 5, 1 };
			int[] soft = { 1, 1, 4, 8, 2, 1 };
			for (int i = 0; i < tools.Length; i++)
			{
				DamageInfo hit = CConfigBlocks.GetWeaponDamageInfo(tools[i]);
				// A fresh 100-health handler for each check keeps hits from adding up between
				// tools.
				Assert.Equal(wood[i], Taken(new CDamageWoodHandler(100), hit));
				Assert.Equal(hard[i], Taken(new CDamageHardHandler(100), hit));
				Assert.Equal(soft[i], Taken(new CDamageSoftHandler(100), hit));
			}
		}

		private static int Taken(CDamageHandlerBase pHandler, DamageInfo pHit)
		{
			pHandler.Damage(pHit);
			// The damage taken is the drop from 100; for example, the axe on wood leaves 92,
			// giving 8.
			return 100 - pHandler.health;
		}

		[Fact]
		public void IndestructibleBlocksStandAndWoodSpikesGiveNoPiece()
		{
			CInGameController game = CGameFixture.StartSurvival();
			CInventoryManager inventory = game.playerManager.GetComponent<CInventoryManager>();
			Assert.True(CInput.Click("Slot3"));
			CBlock stone = CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 2));
			// Stone uses the hard handler, so the axe in Slot3 does only 1 to it when it can be
			// hit.
			Assert.IsType<CDamageHardHandler>(stone.damageHandler);
			// This changes the shared block data, so it is reset in finally whatever happens.
			CConfigBlocks.GetBlockData(EBlockType.Stones).isIndestructible = true;
			try
			{
				CHand.Tap();
				// An indestructible block keeps its full 20 health after a hit.
				Assert.Equal(20, stone.damageHandler.health);
			}
			finally
			{
				CConfigBlocks.GetBlockData(EBlockType.Stones).isIndestructible = false;
			}

			// The stone is removed first so the spikes can take its cell.
			game.world.RemoveBlock(CHand.Ahead(game, 2), ESource.PlayerOrNPC);
			CGameFixture.Put(game.world, EBlockType.WoodSpikes, CHand.Ahead(game, 2));
			// Two axe hits break the spikes; the cell is then empty.
			CHand.Tap();
			CHand.Tap();
			Assert.Null(CHand.At(game, 2));
			// Breaking spikes gives nothing: no item enters the inventory and no pickup popup
			// appears.
			Assert.False(inventory.IsInInventory(EBlockType.WoodSpikes));
			Assert.Null(GameObject.Find("ItemPicked"));
		}

		[Fact]
		public void OutsideSurvivalOneHitBreaksAndCountsStay()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			CInventoryManager inventory = game.playerManager.GetComponent<CInventoryManager>();
			CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 2));
			// Slot2 holds grey bricks in creative mode.
			Assert.True(CInput.Click("Slot2"));
			CHand.Tap();
			Assert.Equal(EBlockType.GreyBrick, CHand.At(game, 1).type);
			// Creative placing uses no item, so the count stays 99.
			Assert.Equal(99, inventory.GetItemAmount(EBlockType.GreyBrick));

			// A pickaxe takes 8 of a brick's 25 in survival.
			Assert.True(CInput.Click("Slot1"));
			// One pickaxe hit breaks the brick here. In survival 8 a hit against 25 health would
			// take four hits (24 after three). No brick is picked up, so the count stays 99.
			CHand.Tap();
			Assert.Null(CHand.At(game, 1));
			Assert.Equal(99, inventory.GetItemAmount(EBlockType.GreyBrick));
		}

		[Fact]
		public void FencesChangeShapeAsNeighbouringFencesComeAndGo()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			var fence = (CGameObjectFenceData)CConfigBlocks.GetBlockData(EBlockType.Fence01);
			// The fence cells sit three to the right of the cells the other tests use, at foot
			// height.
			CPosition3 centre = CHand.Ahead(game, 3, 0) + new CPosition3(3, 0, 0);
			// The four sides are two cells apart from each other, so each side fence touches only
			// the centre and stays OneSide.
			CPosition3[] sides = { new CPosition3(1, 0, 0), new CPosition3(-1, 0, 0), new CPosition3(0, 0, 1), new CPosition3(0, 0, -1) };
			CGameObjectComponent[] more = { fence.OneSide, fence.TwoSide, fence.ThreeSide, fence.FourSide };
			Assert.Same(fence.NoSide, CGameFixture.Put(game.world, EBlockType.Fence01, centre).gameObjectComponent);
			for (int i = 0; i < sides.Length; i++)
			{
				// The sides are added in the order +x, -x, +z, -z. The centre goes from OneSide to
				// TwoSide, ThreeSide and FourSide.
				Assert.Same(fence.OneSide, CGameFixture.Put(game.world, EBlockType.Fence01, centre + sides[i]).gameObjectComponent);
				Assert.Same(more[i], game.world.GetBlock(centre).gameObjectComponent);
			}

			// Without +x and +z the two left meet at a right angle.
			int[] order = { 0, 2, 1, 3 };
			CGameObjectComponent[] fewer = { fence.ThreeSide, fence.TwoSide90, fence.OneSide, fence.NoSide };
			// The sides are removed in the order +x, +z, -x, -z. After +z goes, only -x and -z are
			// left, so the centre becomes TwoSide90.
			for (int i = 0; i < order.Length; i++)
			{
				game.world.RemoveBlock(centre + sides[order[i]], ESource.PlayerOrNPC);
				Assert.Same(fewer[i], game.world.GetBlock(centre).gameObjectComponent);
			}
		}

		[Fact]
		public void AModelIsPlacedWholeOrNotAtAll()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			// As the hand places it facing +z: the bed's foot lies toward the player.
			var facing = new SDirectionInfo(EDirection.Back, EDirection.Front, ERotation.R0, ERotation.R0);
			// The stone takes the cell where the bed's second cell would go.
			CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 1));
			// CreateBlock gives null and leaves even the bed's anchor cell empty.
			Assert.Null(game.world.CreateBlock(EBlockType.Bed, CHand.Ahead(game, 2), facing, ESource.PlayerOrNPC));
			Assert.Null(CHand.At(game, 2));
			// Nor where its first cell is taken.
			Assert.Null(game.world.CreateBlock(EBlockType.Bed, CHand.Ahead(game, 1), facing, ESource.PlayerOrNPC));
			// Here the bed's first cell is the stone's cell, so cell 0, where the second cell
			// would go, stays empty.
			Assert.Null(CHand.At(game, 0));

			game.world.RemoveBlock(CHand.Ahead(game, 1), ESource.PlayerOrNPC);
			// With the stone gone the bed fits: its next cell is a Placeholder whose parentBlock
			// is the bed.
			CBlock bed = game.world.CreateBlock(EBlockType.Bed, CHand.Ahead(game, 2), facing, ESource.PlayerOrNPC);
			Assert.Equal(EBlockType.Placeholder, bed.nextBlock.type);
			Assert.Same(bed, CHand.At(game, 1).parentBlock);
		}
	}
}
