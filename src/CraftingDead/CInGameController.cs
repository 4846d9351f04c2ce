using System.Collections;
using SolvoTix;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CraftingDead
{
	/// <summary>
	/// Runs the game scene: holds its parts, loads the saved world or starts a new one, generates
	/// the land around the player and pauses the game while a menu is open.
	/// </summary>
	public class CInGameController : MonoSingleton<CInGameController>
	{
		#region Scene references
		public CWorld world;
		public CChunkRecycler chunkRecycler;
		public CGenerateLevel levelGenerator;
		public CNpcManager npcManager;
		public CPlayerManager playerManager;
		public CHandPicker handPicker;
		public CInGameManager inGameManager;
		public CBottomBarManager bottomBar;
		public CDayController dayController;
		public CFPSTouchController fpsTouchController;
		public CFirstPersonController firstPersonController;
		public CUIItemPickedManager uItemPickedManager;
		public CCrossMenu crossMenu;
		public CTooltipController tooltipController;
		#endregion

		public CSpriteCache spriteCache { get; } = new CSpriteCache();
		public CMainThreadDispatcher mainThreadDispatcher { get; } = new CMainThreadDispatcher();
		public bool paused { get; private set; }

		/// <summary>
		/// A mode set in the debug asset wins over the one chosen in the menu. Read on each use, so
		/// it is ready for every Awake and follows a mode loaded with the world.
		/// </summary>
		public CCraftingDead.EGameMode gameMode
		{
			get
			{
				CCraftingDead.EGameMode debugMode = AutoSerializedAsset<CConfigDebug>.Instance.gameMode;
				return debugMode != CCraftingDead.EGameMode.None ? debugMode : MonoSingletonPersistent<CCraftingDead>.Instance.gameMode;
			}
		}

		private void Awake()
		{
			// The recycler streams only around a generated world, and the player waits switched
			// off until there is ground under it (its Awake picks a spot on a loaded chunk).
			this.chunkRecycler.enabled = false;
			this.playerManager.Freeze();
			// Before CGenerateLevel.Start hands the visibility to the recycler.
			this.levelGenerator.SetChunkVisibility(MonoSingletonPersistent<CCraftingDead>.Instance.renderDistance);
		}

		private void Start()
		{
			this.StartCoroutine(this.StartGame());
		}

		private void Update()
		{
			this.mainThreadDispatcher.RunActions();
		}

		private IEnumerator StartGame()
		{
			CStorage storage = MonoSingletonPersistent<CCraftingDead>.Instance.storage;
			string worldName = this.world.worldName;
			// Maps of the map editor live in their own folder.
			bool isSave = this.gameMode != CCraftingDead.EGameMode.EditorMap;
			bool loaded = !string.IsNullOrEmpty(worldName) && CStorage.WorldExistOnDisk(worldName, isSave);
			if (loaded)
			{
				// The world file comes first: its list of saved columns decides which columns are
				// loaded rather than generated. NPCs wait for the ground they stand on (below).
				storage.LoadWorld(worldName, isSave);
				storage.LoadPlayer(worldName, isSave);
			}
			else if (this.gameMode != CCraftingDead.EGameMode.EditorPoi)
			{
				storage.CreateWorldFolder(worldName, isSave);
			}
			// A world left before it was ever saved has no player file: its player starts anew.
			if (this.playerManager.damageHandler == null)
			{
				this.playerManager.Init();
			}

			// The map editor gives the map's size and blocks first and then starts generating.
			if (this.gameMode != CCraftingDead.EGameMode.EditorMap)
			{
				this.world.StartGenerate(false);
			}

			// At least one frame, so every Start has run (CGenerateLevel.Start makes the generators).
			do
			{
				yield return null;
			}
			while (!this.world.gCanGenerate);

			Vector3 position = this.playerManager.transform.position;
			IEnumerator generator = this.levelGenerator.GenerateLevel(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z), ESource.InitLoader);
			while (generator.MoveNext())
			{
				yield return null;
			}

			// An editor keeps its map or template when it is left: its world is no saved game.
			if (this.gameMode != CCraftingDead.EGameMode.EditorPoi && this.gameMode != CCraftingDead.EGameMode.EditorMap)
			{
				storage.OnWorldGenerated(this.world.worldName, isSave);
			}
			// Only dynamic terrain has a recycler set up by CGenerateLevel.Start.
			if (this.levelGenerator.generatorType == ETerrainType.Dynamic)
			{
				this.chunkRecycler.OnWorldGenerated();
			}
			this.playerManager.OnWorldGenerated(!loaded);
			if (loaded)
			{
				storage.LoadNPCs(worldName, isSave);
			}
			this.npcManager.OnWorldGenerated();
		}

		/// <summary>
		/// Called by the menu manager on every menu change; the NPCs are told only of a change.
		/// </summary>
		public void SetPause(bool pPause)
		{
			if (this.paused == pPause)
			{
				return;
			}

			this.paused = pPause;
			this.npcManager.OnPause(pPause);
		}

		public void GoToMainMenu()
		{
			CStorage storage = MonoSingletonPersistent<CCraftingDead>.Instance.storage;
			string name = MonoSingletonPersistent<CCraftingDead>.Instance.worldName;
			// A map is saved under the name it was started with, in the maps folder only; the POI
			// editor keeps a template, not a saved game.
			if (this.gameMode == CCraftingDead.EGameMode.EditorMap)
			{
				this.world.SetName(name);
				storage.CheckMapFolder();
				storage.CreateWorldFolder(name, false);
				storage.SaveWorld(this.world, false);
				storage.OnWorldGenerated(name, false);
			}
			else if (this.gameMode == CCraftingDead.EGameMode.EditorPoi)
			{
				this.levelGenerator.poiGenerator.SavePoi(name);
			}
			else
			{
				storage.SaveGame();
			}
			this.world.SaveAllChunks();
			SceneManager.LoadScene("MainMenu");
		}

		public void OnRespawned()
		{
			this.playerManager.transform.position = this.playerManager.respawnPosition;
		}

		public void OnGameLoaded(CCraftingDead.EGameMode pGameMode)
		{
			MonoSingletonPersistent<CCraftingDead>.Instance.gameMode = pGameMode;
			this.world.gameMode = pGameMode;
		}
	}
}
