/*
 * Drives the hotbar and the inventory menu with the same clicks and taps a player would make, then
 * reads the results from scene objects, the hand picker, the bottom bar and CInventoryManager. The
 * first test steps through the rotate cycle for a held block and checks that a placed block keeps
 * the held orientation. The second swaps panel items into hotbar slots and then spends the last
 * flint. Counts and Item read the InventoryPanel buttons, so they only return results while the
 * cross menu is open.
 */
using System.Collections.Generic;
using System.Linq;
using CraftingDead.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
	public class InventoryTests
	{
		[Fact]
		public void AHotbarSlotPutsItsItemInTheHandAndTheAxisModeTurnsIt()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			CPlayerManager player = game.playerManager;
			Component preview = GameObject.Find("HandChunk").transform;
			Assert.True(CInput.Click("Slot1"));
			Assert.NotNull(GameObject.Find("StonePickAxe"));
			// With a tool in hand, the block preview mesh is empty.
			Assert.Empty(CHand.Vertices(preview));
			Assert.True(CInput.Click("Slot2"));
			Assert.Equal(EBlockType.GreyBrick, game.handPicker.getHandedBlock);
			Assert.Null(GameObject.Find("Weapons"));

			// Twelve steps visit twelve orientations and come back; the preview follows each.
			var seen = new HashSet<(EDirection, ERotation, ERotation)>();
			Vector3[] shown = CHand.Vertices(preview);
			for (int i = 0; i < 12; i++)
			{
				Assert.True(CInput.Click("RotateButton"));
				seen.Add((player.frontSide, player.rotationX, player.rotationZ));
				// Every step must change the preview mesh, so a rotation that leaves the preview
				// unchanged fails here rather than at the final count.
				Assert.NotEqual(shown, CHand.Vertices(preview));
				shown = CHand.Vertices(preview);
			}
			Assert.Equal(12, seen.Count);
			Assert.Equal((EDirection.Front, ERotation.R0, ERotation.R0), (player.frontSide, player.rotationX, player.rotationZ));
			// One step backwards from the start orientation lands on the last orientation of the
			// cycle.
			Assert.True(CInput.Click("RotateBackButton"));
			// The fixed screen point is expected to lie over the HUD.
			Assert.True(game.inGameManager.IntersectsWithUI(new Vector2(1220f, 410f)));
			Assert.Equal((EDirection.Back, ERotation.R180, ERotation.R90), (player.frontSide, player.rotationX, player.rotationZ));

			// Placed facing +z, the held block's Back side turns to Front; its tilts stay.
			CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 2));
			// The stone two cells ahead gives the tap a face to build on, so the block lands one
			// cell ahead, which is where the next line reads it.
			CHand.Tap();
			SDirectionInfo placed = CHand.At(game, 1).directions;
			Assert.Equal((EDirection.Front, ERotation.R180, ERotation.R90), (placed.blockDirection, placed.blockRotationX, placed.blockRotationZ));

			// A model block only turns about Y.
			CHand.Take(EBlockType.Bed);
			Transform model = preview.transform.GetChild(preview.transform.childCount - 1);
			// The last child of the preview holds the bed model; one axis step takes it from 180
			// to 270 degrees while rotationX stays R180.
			Assert.Equal(180f, model.localEulerAngles.y, 3);
			player.SwitchAxisMode(true);
			Assert.Equal((EDirection.Left, ERotation.R180), (player.frontSide, player.rotationX));
			Assert.Equal(270f, model.localEulerAngles.y, 3);
		}

		[Fact]
		public void TheInventoryMenuSwapsItsItemsWithTheSelectedSlot()
		{
			CInGameController game = CGameFixture.StartSurvival();
			CInventoryManager inventory = game.playerManager.GetComponent<CInventoryManager>();
			Assert.True(CInput.Click("CrossMenuButton"));
			// Sorting by string length makes the check independent of panel order; the panel
			// starts with two entries, showing counts 1 and 50.
			Assert.Equal(new[] { "1", "50" }, Counts().OrderBy(count => count.Length));

			Assert.True(CInput.Click("Slot4"));
			Item(EBlockType.PlankOak).onClick.Invoke();
			Assert.True(CInput.Click("Slot1"));
			Item(EBlockType.Flint).onClick.Invoke();
			EngineHost.RunFrame();
			Assert.Equal(new[] { EBlockType.Flint, EBlockType.Knife, EBlockType.StoneAxe, EBlockType.PlankOak, EBlockType.Default }, game.bottomBar.backpackItems);
			Assert.Equal(EBlockType.Flint, game.handPicker.getHandedBlock);
			// After both swaps the panel keeps a single entry showing 60, and slot 4 shows the oak
			// planks' 50.
			Assert.Equal(new[] { "60" }, Counts());
			Assert.Equal("50", GameObject.Find("Slot4").GetComponentInChildren<Text>().text);

			// With true, only PlankBirch comes back, the one owned block that is not in
			// itemsInBottomBarOnly; with false, the bottom bar items are included too.
			Assert.Equal(new[] { EBlockType.PlankBirch }, inventory.GetItemTypesByCategory(EBlockCategory.Block, true));
			Assert.Equal(new[] { EBlockType.StoneAxe }, inventory.GetItemTypesByCategory(EBlockCategory.Weapon, false));
			Assert.Equal(new[] { EBlockType.PlankBirch, EBlockType.Flint, EBlockType.PlankOak }, inventory.GetItemsByCategory(EBlockCategory.Block, false).Select(item => item.Key));
			Assert.Equal(new[] { EBlockType.PlankBirch }, inventory.GetAllItemsType(true));
			Assert.Equal(new[] { EBlockType.Flint, EBlockType.StoneAxe, EBlockType.PlankOak }, inventory.itemsInBottomBarOnly.Keys);

			// The last flint placed empties its slot and the hand.
			Assert.True(CInput.Click("CrossCloseButton"));
			CGameFixture.Put(game.world, EBlockType.Stones, CHand.Ahead(game, 2));
			CHand.Tap();
			Assert.Equal(EBlockType.Flint, CHand.At(game, 1).type);
			Assert.False(inventory.IsInInventory(EBlockType.Flint));
			Assert.Equal(EBlockType.Default, game.bottomBar.backpackItems[0]);
			Assert.Empty(CHand.Vertices(GameObject.Find("HandChunk").transform));
			Assert.Equal("", GameObject.Find("Slot1").GetComponentInChildren<Text>().text);
		}

		private static IEnumerable<string> Counts()
		{
			// ToArray takes a snapshot of the labels, so the result does not change if the panel
			// is rebuilt later.
			return CHand.Items("InventoryPanel").Select(item => item.gameObject.GetComponentInChildren<Text>().text).ToArray();
		}

		private static Button Item(EBlockType pType)
		{
			// Finds the panel button whose sprite is the block's configured sprite; Single throws
			// when no button matches or more than one does.
			return CHand.Items("InventoryPanel").Single(item => item.GetComponent<Image>().sprite == CConfigBlocks.GetBlockData(pType).sprite);
		}
	}
}
