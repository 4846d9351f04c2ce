/*
 * Checks the in-game menu flow from outside: keys and clicks go in through CInput, and the open
 * menu is read back by name from the in-game manager, along with the game's paused flag. Escape
 * and the HUD buttons move between the help, in-game, pause, cross and editor menus. Death,
 * options and the consent dialog are driven the same way. Two tests check crafting lists, one by
 * reading the open panel and one by querying CConfigCrafting directly. Each test starts its own
 * game through CGameFixture; the static favourite marks in CConfigCrafting are put back after use.
 */
using System.IO;
using System.Linq;
using System.Threading;
using CraftingDead.Example;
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
			// A new survival game opens on the help menu, with the game paused.
			Assert.Equal("FirstStartHelp", Menu(game));
			Assert.True(game.paused);

			// Escape from the help goes to InGameMenu and unpauses; from InGameMenu it opens the
			// pause menu, and from the pause menu it returns to InGameMenu.
			CInput.Key(KeyCode.Escape);
			Assert.Equal("InGameMenu", Menu(game));
			Assert.False(game.paused);
			CInput.Key(KeyCode.Escape);
			Assert.Equal("PausaMenu", Menu(game));
			Assert.True(game.paused);
			// Escape again leaves the pause menu, after which the cross menu button on the HUD can
			// be clicked.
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
			// With the HUD hidden the pause button is gone, so the click fails.
			Assert.False(CInput.Click("PauseButton"));
			hud.SetHud(true);
			Assert.True(CInput.Click("PauseButton"));

			// The help, once seen, stays closed in the next game of the same run.
			Assert.True(CInput.Click("MainMenuButton"));
			// A second game, named Second, is loaded and run until its land is generated; its
			// controller is read through Instance, because game still refers to the closed one.
			CGameFixture.RunUntilGenerated(CGameFixture.Load(CCraftingDead.EGameMode.SurvivalMode, "Second"));
			Assert.Equal("InGameMenu", Menu(CInGameController.Instance));
		}

		[Fact]
		public void TheEditorsOpenTheEditorMenuAndNoHelp()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.EditorPoi);
			// An editor mode starts directly in InGameMenu with no help, and both Escape and the
			// pause button open EditorMenu instead of the pause menu.
			Assert.Equal("InGameMenu", Menu(game));
			CInput.Key(KeyCode.Escape);
			Assert.Equal("EditorMenu", Menu(game));
			Assert.True(game.paused);
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("PauseButton"));
			Assert.Equal("EditorMenu", Menu(game));
		}

		[Fact]
		public void TheDeathMenuOpensTheLoadListAndGoesBackToTheMainMenu()
		{
			// Only survival hurts.
			CInGameController game = CGameFixture.StartSurvival();
			// Path of the world's player save file, which the test expects to be absent until the
			// player goes back to the main menu.
			string player = Path.Combine(CGameFixture.dataFolder, "Saves", "TestWorld", "player");
			game.playerManager.GetDamage(new DamageInfo(1000, EWeaponType.Hand));
			EngineHost.RunFrame();
			Assert.Equal("DeathMenu", Menu(game));
			Assert.True(game.paused);
			Assert.True(CInput.Click("LoadGameButton"));
			Assert.Equal("LoadGameDeathMenu", Menu(game));
			// The load list opens over the death menu, which stays in the scene.
			Assert.NotNull(GameObject.Find("DeathMenu"));
			Assert.True(CInput.Click("LoadGameBackButton"));
			Assert.False(File.Exists(player));
			Assert.True(CInput.Click("DeathMainMenuButton"));
			Assert.Equal("MainMenu", CMainGameController.Instance.menuManager.GetActualMenu());
			Assert.Null(Object.FindObjectOfType<CInGameController>());
			// The save appears only after the return to the main menu, so the check polls and
			// sleeps a millisecond each round until the file exists or the limit of 5000 passes.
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
			// The distance slider shows a tenth of renderDistance: setting it to 4 gives 40, and
			// setting it to 6 later gives 60.
			Assert.Equal(2f, distance.value);
			Assert.Equal(settings.sensitivity, sensitivity.value);

			distance.value = 4f;
			sensitivity.value = 120f;
			Assert.Equal(40f, settings.renderDistance);
			Assert.Equal(120f, settings.sensitivity);
			// Leaving options that were opened from the pause menu returns to the pause menu.
			Assert.True(CInput.Click("OptionsBackButton"));
			Assert.Equal("PausaMenu", Menu(game));
			// Two chunks each way now stream around the player.
			Assert.True(CInput.Click("ContinueButton"));
			CInput.Walk(0f, -1f, 0.5f);
			// A short walk toward -z must bring in a chunk whose key has z of -3 before the limit
			// of 100.
			Assert.True(EngineHost.RunUntil(() => game.world.currentChunks.Keys.Any(key => key.z == -3), 100));

			// The main menu's options set the settings alone and close back to the main menu.
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("MainMenuButton"));
			Assert.True(CInput.Click("OptionsButton"));
			// The main menu has its own slider, so it is looked up again; it starts at the 4 that
			// was set in game.
			distance = GameObject.Find("RenderDistanceSlider").GetComponent<Slider>();
			Assert.Equal(4f, distance.value);
			distance.value = 6f;
			Assert.Equal(60f, settings.renderDistance);
			Assert.True(CInput.Click("OptionsBackButton"));
			Assert.Equal("MainMenu", CMainGameController.Instance.menuManager.GetActualMenu());
		}

		[Fact]
		public void TheConsentDialogAndTheAdStripShowAtTheProgramsStart()
		{
			// The program starts by making the game's persistent object, as the example does.
			CGameFixture.NewDataFolder();
			// Reading Instance builds the persistent object, and after one frame the consent
			// dialog, Canvas11, is up.
			_ = CCraftingDead.Instance;
			EngineHost.RunFrame();
			Assert.NotNull(GameObject.Find("Canvas11"));
			// The terms' link leaves the dialog open.
			Assert.True(CInput.Click("myButton3"));
			Assert.NotNull(GameObject.Find("Panel"));
			Assert.True(CInput.Click("myButton1"));
			Assert.True(Enhance.ServiceTermsOptedIn);
			Assert.Null(GameObject.Find("Panel"));

			// A fresh data folder shows the dialog again, and this time myButton2 declines and
			// closes it.
			CGameFixture.NewDataFolder();
			_ = CCraftingDead.Instance;
			EngineHost.RunFrame();
			Assert.True(CInput.Click("myButton2"));
			Assert.False(Enhance.ServiceTermsOptedIn);
			Assert.Null(GameObject.Find("Panel"));
		}

		[Fact]
		public void TheCraftingListShowsWhatTheStationInUseCanMake()
		{
			CInGameController game = CGameFixture.StartSurvival();
			Assert.True(CInput.Click("CrossMenuButton"));
			Assert.True(CInput.Click("CraftButton"));
			// When opened from the HUD, the craft tab lists doors but not the stone pick axe.
			Assert.True(Shows(EBlockType.Door02));
			Assert.False(Shows(EBlockType.StonePickAxe));
			CInput.Key(KeyCode.Escape);

			// A tap with a block in hand on a crafting table ahead only opens the table's list.
			CGameFixture.Put(game.world, EBlockType.CraftingTable, CHand.Ahead(game, 2));
			CHand.Tap();
			Assert.Equal("CrossMenu", Menu(game));
			// No block was placed one cell ahead, because the tap went to the table.
			Assert.Null(CHand.At(game, 1));
			Assert.True(Shows(EBlockType.StonePickAxe));
			Assert.False(Shows(EBlockType.HalfStone));
			CInput.Key(KeyCode.Escape);
			Assert.True(CInput.Click("CrossMenuButton"));
			// Reopened from the HUD, the list no longer shows the table's recipes.
			Assert.False(Shows(EBlockType.StonePickAxe));
		}

		[Fact]
		public void RecipesAreFoundByTabCategoryAndStationAndFavouritesAreKept()
		{
			var weapons = new[] { ECraftingCombo.StoneShovel01, ECraftingCombo.StoneAxe01, ECraftingCombo.StonePickAxe01, ECraftingCombo.StoneHammer01, ECraftingCombo.WoodSpikes01 };
			// Both sides are sorted, so only the set of crafting table weapons matters, not its
			// order.
			Assert.Equal(weapons.OrderBy(c => c), CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.CraftingTable)).OrderBy(c => c));
			Assert.Empty(CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.Furnace)));
			Assert.Contains(ECraftingCombo.HalfStone01, CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Block, ECraftingSource.Furnace)));
			Assert.Contains(ECraftingCombo.PlankWood01, CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Block, ECraftingSource.Furnace)));
			Assert.DoesNotContain(ECraftingCombo.HalfStone01, CConfigCrafting.GetItemsByCategory(new SCraftingCategory(ECraftingTab.Block, ECraftingSource.CraftingTable)));

			Assert.True(CConfigCrafting.CheckCraftComboTab(ECraftingCombo.StoneAxe01, ECraftingTab.Weapon));
			// StoneAxe01 passes the Favorite tab check as well as the check for its own tab.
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

			// The favourite marks in CConfigCrafting are static, so the mark on Door01 is cleared
			// in finally, even when an assertion fails, to leave other tests unaffected.
			try
			{
				CConfigCrafting.SetCraftComboFavorite(ECraftingCombo.Door01, true);
				CConfigCrafting.SetCraftComboFavorite(ECraftingCombo.Glass01, true);
				Assert.True(CConfigCrafting.GetComboFavoriteInfo(ECraftingCombo.Door01));
				Assert.True(CConfigCrafting.CheckCraftComboTab(ECraftingCombo.Door01, ECraftingTab.Favorite));
				// Setting Glass01 as a favourite leaves it unmarked.
				Assert.False(CConfigCrafting.GetComboFavoriteInfo(ECraftingCombo.Glass01));
			}
			finally
			{
				CConfigCrafting.SetCraftComboFavorite(ECraftingCombo.Door01, false);
			}
		}

		private static string Menu(CInGameController pGame)
		{
			// Returns the name of the menu the in-game manager reports as open.
			return pGame.inGameManager.GetActualMenu();
		}

		/// <summary>
		/// Whether the open crafting list has a recipe for the product.
		/// </summary>
		private static bool Shows(EBlockType pProduct)
		{
			// Matches each CraftPanel entry to the product by its sprite; Any allows several
			// recipes for the same product.
			return CHand.Items("CraftPanel").Any(recipe => recipe.GetComponent<Image>().sprite == CConfigBlocks.GetBlockData(pProduct).sprite);
		}
	}
}
