using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CraftingDead.Example;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
	public class MenuTests
	{
		[Fact]
		public void MenusOpenOverTheHudPauseTheGameAndCloseWithEscape()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.SurvivalMode);
			List<string> hits = MonoSingletonPersistent<CGoogleAnalytics>.Instance.hits;
			Assert.Equal("FirstStartHelp", Menu(game));
			Assert.True(game.paused);
			Assert.Contains("screen InGameMenu", hits);
			Assert.Contains("screen FirstStartHelp", hits);

			CInput.Key(KeyCode.Escape);
			Assert.Equal("InGameMenu", Menu(game));
			Assert.False(game.paused);
			CInput.Key(KeyCode.Escape);
			Assert.Equal("PausaMenu", Menu(game));
			Assert.True(game.paused);
			Assert.Equal("screen PausaMenu", hits.Last());
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("CrossMenuButton"));
			Assert.Equal("CrossMenu", Menu(game));
			CInput.Key(KeyCode.Escape);
			Assert.Equal("InGameMenu", Menu(game));
			Assert.True(CInput.Click("PauseButton"));
			Assert.Equal("PausaMenu", Menu(game));
			Assert.True(CInput.Click("ContinueButton"));
			Assert.False(game.paused);

			CUIInGameMenu hud = game.inGameManager.GetComponent<CUIInGameMenu>();
			hud.SetHud(false);
			Assert.Null(GameObject.Find("Joystick"));
			Assert.False(CInput.Click("PauseButton"));
			hud.SetHud(true);
			Assert.True(CInput.Click("PauseButton"));

			// The help, once seen, stays closed in the next game of the same run.
			Assert.True(CInput.Click("MainMenuButton"));
			CGameFixture.RunUntilGenerated(CGameFixture.Load(CCraftingDead.EGameMode.SurvivalMode, "Second"));
			Assert.Equal("InGameMenu", Menu(CInGameController.Instance));
		}

		[Fact]
		public void TheEditorsOpenTheEditorMenuAndNoHelp()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.EditorPoi);
			Assert.Equal("InGameMenu", Menu(game));
			CInput.Key(KeyCode.Escape);
			Assert.Equal("EditorMenu", Menu(game));
			Assert.True(game.paused);
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("PauseButton"));
			Assert.Equal("EditorMenu", Menu(game));
		}

		[Fact]
		public void TheDeathMenuRespawnsOpensTheLoadListAndGoesBackToTheMainMenu()
		{
			// Only survival hurts.
			CInGameController game = CGameFixture.StartSurvival();
			string player = Path.Combine(CGameFixture.dataFolder, "Saves", "TestWorld", "player");
			Die(game);
			Assert.Equal("DeathMenu", Menu(game));
			Assert.True(game.paused);
			Assert.True(CInput.Click("LoadGameButton"));
			Assert.Equal("LoadGameDeathMenu", Menu(game));
			Assert.NotNull(GameObject.Find("DeathMenu"));
			Assert.True(CInput.Click("LoadGameBackButton"));
			Assert.True(CInput.Click("RespawnButton"));
			Assert.Equal("InGameMenu", Menu(game));
			Assert.Equal(100, game.playerManager.damageHandler.health);

			Die(game);
			Assert.False(File.Exists(player));
			Assert.True(CInput.Click("DeathMainMenuButton"));
			Assert.NotNull(CMainGameController.Instance);
			Assert.Null(Object.FindObjectOfType<CInGameController>());
			Assert.Equal(new[] { "first start", "screen MainMenu" }, MonoSingletonPersistent<CGoogleAnalytics>.Instance.hits.TakeLast(2));
			Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); return File.Exists(player); }, 5000));
		}

		[Fact]
		public void OptionsSlidersShowAndSetTheSettingsAndBackClosesThem()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			CCraftingDead settings = CCraftingDead.Instance;
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("OptionsButton"));
			Assert.Equal("OptionsMenu", Menu(game));
			Slider distance = GameObject.Find("RenderDistanceSlider").GetComponent<Slider>();
			Slider sensitivity = GameObject.Find("SensitivitySlider").GetComponent<Slider>();
			Assert.Equal(2f, distance.value);
			Assert.Equal(settings.sensitivity, sensitivity.value);

			distance.value = 4f;
			sensitivity.value = 120f;
			Assert.Equal(40f, settings.renderDistance);
			Assert.Equal(120f, settings.sensitivity);
			Assert.True(CInput.Click("OptionsBackButton"));
			Assert.Equal("PausaMenu", Menu(game));
			// Two chunks each way now stream around the player.
			Assert.True(CInput.Click("ContinueButton"));
			CInput.Walk(0f, -1f, 0.5f);
			Assert.True(EngineHost.RunUntil(() => game.world.currentChunks.Keys.Any(key => key.z == -3), 100));

			// The main menu's options set the settings alone and close back to the main menu.
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("MainMenuButton"));
			Assert.True(CInput.Click("OptionsButton"));
			distance = GameObject.Find("RenderDistanceSlider").GetComponent<Slider>();
			Assert.Equal(4f, distance.value);
			distance.value = 6f;
			Assert.Equal(60f, settings.renderDistance);
			Assert.True(CInput.Click("OptionsBackButton"));
			Assert.Equal("MainMenu", CMainGameController.Instance.menuManager.GetActualMenu());
		}

		[Fact]
		public void LabelsShowTheirKeysTextInTheCurrentLanguage()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "Translations", "Test.txt"), "{\"texts\":[{\"key\":\"PausaMenu\",\"text\":\"Pauza\"}]}");
			CTranslation translation = CTranslation.Instance;
			CInput.Key(KeyCode.Escape);
			Text title = GameObject.Find("Title").GetComponent<Text>();
			Text continueLabel = GameObject.Find("ContinueButton").GetComponentInChildren<Text>();
			Assert.Equal("Pause", title.text);
			Assert.Equal("Continue", continueLabel.text);

			translation.SetLanguage("Test");
			Assert.Equal("Pauza", title.text);
			Assert.Equal("Continue", continueLabel.text);
			// A label shown again after a switch made while it was hidden shows the new language.
			CInput.Key(KeyCode.Escape);
			translation.SetLanguage("English");
			CInput.Key(KeyCode.Escape);
			Assert.Equal("Pause", title.text);
		}

		[Fact]
		public void TheConsentDialogAndTheAdStripShowAtTheProgramsStart()
		{
			CGameFixture.NewDataFolder();
			Assert.NotNull(CCraftingDead.Instance);
			EngineHost.RunFrame();
			Image strip = GameObject.Find("Canvas11").GetComponentInChildren<Image>();
			RectTransform stripRect = (RectTransform)strip.transform;
			Assert.Equal(Color.black, strip.color);
			Assert.Equal(new Vector2(0f, 1f), stripRect.anchorMin);
			Assert.Equal(new Vector2(1f, 1f), stripRect.anchorMax);
			Assert.Equal(new Vector2(0f, 60f), stripRect.sizeDelta);

			var output = new StringWriter();
			TextWriter console = System.Console.Out;
			System.Console.SetOut(output);
			try
			{
				Assert.True(CInput.Click("myButton3"));
			}
			finally
			{
				System.Console.SetOut(console);
			}
			Assert.Contains("Application.OpenURL: https://", output.ToString());
			Assert.NotNull(GameObject.Find("Panel"));
			Assert.True(CInput.Click("myButton1"));
			Assert.True(Enhance.ServiceTermsOptedIn);
			Assert.Null(GameObject.Find("Panel"));

			CGameFixture.NewDataFolder();
			Assert.NotNull(CCraftingDead.Instance);
			EngineHost.RunFrame();
			Assert.True(CInput.Click("myButton2"));
			Assert.False(Enhance.ServiceTermsOptedIn);
			Assert.Null(GameObject.Find("Panel"));
		}

		[Fact]
		public void TheCraftingListShowsWhatTheStationInUseCanMake()
		{
			CInGameController game = CGameFixture.StartSurvival();
			Transform list = game.crossMenu.GetCraftManager().transform;
			Assert.True(CInput.Click("CrossMenuButton"));
			Assert.True(CInput.Click("CraftButton"));
			Assert.Equal(Makes(ECraftingSource.None), list.childCount);
			CInput.Key(KeyCode.Escape);

			// A crafting table before the player's eyes, tapped with a block in hand.
			CPosition3 table = (CPosition3)game.playerManager.transform.position + CPosition3.up + CPosition3.back;
			game.world.CreateBlock(EBlockType.CraftingTable, table, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
			EngineHost.RunFrames(3);
			CInput.Tap(CInput.screenCentre.x, CInput.screenCentre.y);
			EngineHost.RunFrame();
			Assert.Equal("CrossMenu", game.inGameManager.GetActualMenu());
			Assert.Equal(Makes(ECraftingSource.CraftingTable), list.childCount);
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("CrossMenuButton"));
			Assert.Equal(Makes(ECraftingSource.None), list.childCount);
		}

		[Fact]
		public void RecipesAreFoundByTabCategoryAndStationAndFavouritesAreKept()
		{
			var all = CConfigCrafting.GetAllItems();
			Assert.Equal(System.Enum.GetValues(typeof(ECraftingCombo)).Length, all.Count);
			all.Clear();
			Assert.NotEmpty(CConfigCrafting.GetAllItems());

			var weapons = new[] { ECraftingCombo.StoneShovel01, ECraftingCombo.StoneAxe01, ECraftingCombo.StonePickAxe01, ECraftingCombo.StoneHammer01, ECraftingCombo.WoodSpikes01 };
			Assert.Equal(weapons.OrderBy(c => c), CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.CraftingTable)).OrderBy(c => c));
			Assert.Empty(CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.Furnace)));
			Assert.Contains(ECraftingCombo.HalfStone01, CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Block, ECraftingSource.Furnace)));
			Assert.Contains(ECraftingCombo.PlankWood01, CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Block, ECraftingSource.Furnace)));
			Assert.DoesNotContain(ECraftingCombo.HalfStone01, CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Block, ECraftingSource.CraftingTable)));

			Assert.True(CConfigCrafting.CheckCraftComboTab(ECraftingCombo.StoneAxe01, ECraftingTab.Weapon));
			Assert.True(CConfigCrafting.CheckCraftComboTab(ECraftingCombo.StoneAxe01, ECraftingTab.Favorite));
			Assert.False(CConfigCrafting.CheckCraftComboTab(ECraftingCombo.Door01, ECraftingTab.Favorite));
			Assert.True(CConfigCrafting.CheckCraftComboSource(ECraftingCombo.Door01, ECraftingSource.Furnace));
			Assert.True(CConfigCrafting.CheckCraftComboSource(ECraftingCombo.HalfStone01, ECraftingSource.Furnace));
			Assert.False(CConfigCrafting.CheckCraftComboSource(ECraftingCombo.HalfStone01, ECraftingSource.None));
			Assert.Equal(ECraftingSource.Furnace, CConfigCrafting.GetComboSource(ECraftingCombo.HalfStone01));
			// Glass has no category: tab Other, no station, found by neither check.
			Assert.Equal(ECraftingTab.Other, CConfigCrafting.GetComboCategoryTab(ECraftingCombo.Glass01));
			Assert.False(CConfigCrafting.CheckCraftComboSource(ECraftingCombo.Glass01, ECraftingSource.None));
			Assert.False(CConfigCrafting.CheckCraftComboTab(ECraftingCombo.Glass01, ECraftingTab.Other));
			// Each wood's planks come from its own logs.
			Assert.Equal(EBlockType.LogBirch, CConfigCrafting.craftingCombosResources[ECraftingCombo.PlankBirch01][0].blockType);
			Assert.Equal(EBlockType.LogOak, CConfigCrafting.craftingCombosResources[ECraftingCombo.PlankOak01][0].blockType);

			try
			{
				CConfigCrafting.SetCraftComboFavorite(ECraftingCombo.Door01, true);
				CConfigCrafting.SetCraftComboFavorite(ECraftingCombo.Glass01, true);
				Assert.True(CConfigCrafting.GetComboFavoriteInfo(ECraftingCombo.Door01));
				Assert.True(CConfigCrafting.CheckCraftComboTab(ECraftingCombo.Door01, ECraftingTab.Favorite));
				Assert.False(CConfigCrafting.GetComboFavoriteInfo(ECraftingCombo.Glass01));
			}
			finally
			{
				CConfigCrafting.SetCraftComboFavorite(ECraftingCombo.Door01, false);
			}
		}

		private static void Die(CInGameController pGame)
		{
			pGame.playerManager.GetDamage(new DamageInfo(1000, EWeaponType.Hand));
			EngineHost.RunFrame();
		}

		private static string Menu(CInGameController pGame)
		{
			return pGame.inGameManager.GetActualMenu();
		}

		private static int Makes(ECraftingSource pSource)
		{
			return CConfigCrafting.GetAllItems().Count(combo => CConfigCrafting.CheckCraftComboSource(combo, pSource));
		}
	}
}
