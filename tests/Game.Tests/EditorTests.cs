using System.IO;
using System.Linq;
using CraftingDead.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
	public class EditorTests
	{
		private const string C_BUTTON = "ButtonLoadWorldPoi_";

		[Fact]
		public void AMapLeftThroughItsMenuIsListedUnderItsNameAndComesBackBlockForBlock()
		{
			// A map 20 wide each way and 10 high, its helpers shown; its full chunks have a top.
			CInGameController game = StartMapEditor(new CPosition3(20, 10, 20), "Valley");
			Assert.NotNull(GameObject.Find("EditorHelpers"));
			RaycastHit hit = default;
			Assert.True(EngineHost.RunUntil(() => Physics.Raycast(new Vector3(5f, 30f, 5f), Vector3.down, out hit), 300));
			Assert.Equal(9.5f, hit.point.y);
			CPosition3 brick = new CPosition3(1, 10, 1), hole = new CPosition3(2, 9, 2);
			Assert.NotNull(game.world.CreateBlock(EBlockType.GreyBrick, brick, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC));
			Assert.True(game.world.RemoveBlock(hole, ESource.PlayerOrNPC));
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("EditorMainMenuButton"));
			SaveTests.WaitForSaves();
			Assert.Equal(new[] { "Valley" }, CStorage.GetSavedWorlds());

			game = StartMapEditor(new CPosition3(50, 1, 50), "Map", false);
			Assert.NotNull(game.world.GetBlock(new CPosition3(45, 0, 45)));
			Open(game);
			Assert.True(CInput.Click(C_BUTTON + "Valley"));
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Assert.Null(GameObject.Find(C_BUTTON + "Valley"));
			Assert.Equal("Valley", game.world.worldName);
			Assert.Equal(new CPosition3(20, 10, 20), game.world.gMapSize);
			Assert.Equal(EBlockType.Stones, game.world.GetBlock(new CPosition3(20, 8, -20)).type);
			Assert.Equal(EBlockType.Dirt, game.world.GetBlock(new CPosition3(20, 9, -20)).type);
			Assert.Equal(EBlockType.GreyBrick, game.world.GetBlock(brick).type);
			Assert.Null(game.world.GetBlock(hole));
			Assert.Null(game.world.GetBlock(new CPosition3(45, 0, 45)));
		}

		[Fact]
		public void TheLoadMenuPutsTwoButtonsARowScrollsPastFourAndDropsItsButtonsOnClose()
		{
			CInGameController game = StartMapEditor(new CPosition3(50, 1, 50));
			string[] maps = { "A", "B", "C", "D" };
			foreach (string map in maps)
			{
				Directory.CreateDirectory(Path.Combine(CStorage.mapFolderName, map));
			}
			Open(game);
			Scrollbar scrollBar = Object.FindObjectOfType<Scrollbar>();
			Assert.False(scrollBar.interactable);
			Assert.True(CInput.Click("PoiBackButton"));
			Assert.Equal("EditorMenu", game.inGameManager.GetActualMenu());
			Assert.All(maps, map => Assert.Null(GameObject.Find(C_BUTTON + map)));

			foreach (string map in new[] { "E", "F", "G" })
			{
				Directory.CreateDirectory(Path.Combine(CStorage.mapFolderName, map));
			}
			Assert.True(CInput.Click("EditorLoadButton"));
			Assert.True(scrollBar.interactable);
			Transform content = GameObject.Find("Content").transform;
			Assert.Equal(7, content.childCount);
			// Buttons fill rows left then right, 120 apart, in the order the maps are listed.
			Assert.Equal(Enumerable.Range(0, 7).Select(i => new Vector3(i % 2 == 0 ? -170f : 170f, -60f - i / 2 * 120f)),
				CCraftingDead.Instance.storage.GetSavedMaps().Select(map => GameObject.Find(C_BUTTON + map).transform.localPosition));
			// Scrolled to the end, the content moves up by its height past the view.
			scrollBar.onValueChanged.Invoke(1f);
			Assert.Equal(new Vector2(0f, 90f), ((RectTransform)content).anchoredPosition);
		}

		[Fact]
		public void ThePoiEditorStampsAListedTemplateAndSavesWhatStandsOnItsFloorAsOne()
		{
			CGameFixture.NewDataFolder();
			string shipped = Application.dataPath;
			// POI templates are written beside the game's data: a copy of it here.
			string copy = Path.Combine(CGameFixture.dataFolder, "Assets");
			foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(copy, Path.GetRelativePath(shipped, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			Application.dataPath = copy;
			try
			{
				// An empty floor is no template.
				CGameFixture.RunUntilGenerated(CGameFixture.Load(CCraftingDead.EGameMode.EditorPoi, "Empty"));
				CInput.Key(KeyCode.Escape);
				Assert.True(CInput.Click("EditorMainMenuButton"));

				CInGameController game = CGameFixture.Load(CCraftingDead.EGameMode.EditorPoi, "Hut");
				CGameFixture.RunUntilGenerated(game);
				Assert.NotNull(GameObject.Find("EditorHelpers"));
				Open(game);
				Assert.True(CInput.Click(C_BUTTON + "House01"));
				Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
				CSerializedPoi house = CStorage.LoadPoi("House01");
				for (int i = 2; i < house._k.Length; i++)
				{
					Assert.Equal(house._v[i].t, game.world.GetBlock(house._k[i]).type);
				}

				// Leaving saves the house above the floor as a template named after the world.
				CInput.Key(KeyCode.Escape);
				Assert.True(CInput.Click("EditorMainMenuButton"));
				SaveTests.WaitForSaves();
				Assert.Equal(house._k.Take(2), CStorage.LoadPoi("Hut")._k.Take(2));
				// Its world is no saved game: nothing of it is in the saves.
				Assert.False(Directory.Exists(CStorage.saveFolderName));

				game = CGameFixture.Load(CCraftingDead.EGameMode.EditorPoi, "Poi");
				CGameFixture.RunUntilGenerated(game);
				Open(game);
				Assert.Null(GameObject.Find(C_BUTTON + "Empty"));
				// A stamp fills the floor's holes within the view distance, and only those.
				game.world.RemoveBlock(new CPosition3(-5, 0, -5), ESource.PlayerOrNPC);
				Assert.True(CInput.Click(C_BUTTON + "Hut"));
				Assert.Equal(EBlockType.Ground, game.world.GetBlock(-5, 0, -5)?.type);
				Assert.Equal(EBlockType.Grass, game.world.GetBlock(25, 0, 25)?.type);
				for (int i = 2; i < house._k.Length; i++)
				{
					// The house's own floor at y 0 is the editor's floor, not part of the template.
					Assert.Equal(house._k[i].y > 0, house._v[i].t == game.world.GetBlock(house._k[i]).type);
				}
			}
			finally
			{
				Application.dataPath = shipped;
			}
		}

		[Fact]
		public void TheMapsWallsStopThePlayerAtItsEdge()
		{
			CInGameController game = StartMapEditor(new CPosition3(20, 3, 20));
			CInput.Walk(0f, 1f, 10f);
			Assert.InRange(game.playerManager.transform.position.z, 19.5f, 20.5f);
		}

		/// <summary>
		/// The map editor as the main menu starts it: the map's size and blocks go to the world
		/// before it generates.
		/// </summary>
		internal static CInGameController StartMapEditor(CPosition3 pSize, string pName = "Map", bool pNewDataFolder = true)
		{
			if (pNewDataFolder)
			{
				CGameFixture.NewDataFolder();
			}
			CInGameController game = CGameFixture.Load(CCraftingDead.EGameMode.EditorMap, pName);
			game.world.SetGeneratorInfo(pSize, EBlockType.Stones, EBlockType.Dirt);
			game.world.StartGenerate(false);
			CGameFixture.RunUntilGenerated(game);
			return game;
		}

		/// <summary>
		/// The editor menu's load button: the saved maps or POI templates, one button each.
		/// </summary>
		private static void Open(CInGameController pGame)
		{
			CInput.Key(KeyCode.Escape);
			Assert.Equal("EditorMenu", pGame.inGameManager.GetActualMenu());
			Assert.True(CInput.Click("EditorLoadButton"));
			Assert.Equal("LoadWorldPoiMenu", pGame.inGameManager.GetActualMenu());
		}
	}
}
