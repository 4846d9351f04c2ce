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
		public void AMapSavedInTheMapEditorIsListedAndLoadedFromTheEditorMenu()
		{
			// The map editor's menu saves a map 20 wide each way and 3 high under its name.
			CInGameController game = StartMapEditor(new CPosition3(20, 3, 20));
			CStorage storage = CCraftingDead.Instance.storage;
			game.world.SetName("Valley");
			storage.CheckMapFolder();
			storage.CreateWorldFolder("Valley", false);
			storage.SaveWorld(game.world, false);
			foreach (CChunk chunk in game.world.currentChunks.Values)
			{
				storage.SaveChunk(chunk.position, chunk, "Valley", false);
			}
			storage.OnWorldGenerated("Valley", false);
			SaveTests.WaitForSaves("Maps/Valley");
			Assert.Equal(new[] { "Valley" }, CStorage.GetSavedWorlds());

			game = StartMapEditor(new CPosition3(50, 1, 50), false);
			Assert.NotNull(game.world.GetBlock(new CPosition3(45, 0, 45)));
			Open(game);
			Assert.True(CInput.Click(C_BUTTON + "Valley"));
			Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
			Assert.Null(GameObject.Find(C_BUTTON + "Valley"));
			Assert.Equal("Valley", game.world.worldName);
			Assert.Equal(new CPosition3(20, 3, 20), game.world.gMapSize);
			Assert.Equal(EBlockType.Grass, game.world.GetBlock(new CPosition3(20, 2, -20)).type);
			Assert.Equal(EBlockType.Ground, game.world.GetBlock(new CPosition3(0, 1, 0)).type);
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
			scrollBar.value = 1f;
			Assert.Equal(new Vector2(0f, 90f), ((RectTransform)content).anchoredPosition);
		}

		[Fact]
		public void ThePoiEditorStampsAListedTemplateAndListsOneItSaves()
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
				CInGameController game = CGameFixture.Load(CCraftingDead.EGameMode.EditorPoi, "Poi");
				CGameFixture.RunUntilGenerated(game);
				Open(game);
				Assert.True(CInput.Click(C_BUTTON + "House01"));
				Assert.Equal("InGameMenu", game.inGameManager.GetActualMenu());
				CSerializedPoi house = CStorage.LoadPoi("House01");
				CPosition3 roof = house._k.Skip(2).OrderBy(position => position.y).Last();
				for (int i = 2; i < house._k.Length; i++)
				{
					Assert.Equal(house._v[i].t, game.world.GetBlock(house._k[i]).type);
				}

				// The editor's save menu writes a template that the list then offers.
				var hut = new CSerializedPoi
				{
					_k = new[] { new CPosition3(-1, 0, -1), new CPosition3(1, 0, 1), new CPosition3(0, 1, 0), new CPosition3(0, 2, 0) },
					_v = new[] { new SBlockInfo(), new SBlockInfo(), new SBlockInfo { t = EBlockType.Stones }, new SBlockInfo { t = EBlockType.GrayBrick } }
				};
				CCraftingDead.Instance.storage.SavePoi(hut, "Hut");
				Assert.True(EngineHost.RunUntil(() => SaveTests.Yield() && CCraftingDead.Instance.storage.GetSavedPOI().Contains("Hut")
					&& File.ReadAllText(Path.Combine(CStorage.savePOIFolderName, "Hut.txt")).EndsWith("}"), 3000));
				Open(game);
				Assert.True(CInput.Click(C_BUTTON + "Hut"));
				Assert.Equal(EBlockType.Stones, game.world.GetBlock(new CPosition3(0, 1, 0)).type);
				Assert.Equal(EBlockType.GrayBrick, game.world.GetBlock(new CPosition3(0, 2, 0)).type);
				Assert.Null(game.world.GetBlock(roof));
			}
			finally
			{
				Application.dataPath = shipped;
			}
		}

		/// <summary>
		/// The map editor as the main menu starts it: the map's size and blocks go to the world
		/// before it generates.
		/// </summary>
		private static CInGameController StartMapEditor(CPosition3 pSize, bool pNewDataFolder = true)
		{
			if (pNewDataFolder)
			{
				CGameFixture.NewDataFolder();
			}
			CInGameController game = CGameFixture.Load(CCraftingDead.EGameMode.EditorMap, "Map");
			game.world.SetGeneratorInfo(pSize, EBlockType.Ground, EBlockType.Grass);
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
