/*
 * Builds the starting terrain of a level and sets chunk visibility and editor aids. Start takes
 * the world from the in-game controller, creates the tree and POI generators, forces plain terrain
 * in either editor mode, and for dynamic terrain connects a chunk generator to the chunk recycler.
 * GenerateLevel then runs as a coroutine. It passes on the progress values of GeneratePlainBlocks
 * or GenerateDynamicInitialChunks, and afterwards preinstantiates recycled chunks and sets up the
 * editor helpers. GeneratePlainVerticalChunks fills one clamped column with flat blocks, or loads
 * the column if it was already processed, and records it in allProcessedChunks2D.
 */
using SolvoTix;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
	public class CGenerateLevel : CMonoBehaviour
	{
		#region Editor
		[Tooltip("Kostka oznacujici center editoru")]
		[SerializeField]
		private GameObject editorHelpers;
		[Tooltip("Collider sveta")]
		[SerializeField]
		private GameObject worldBorders;
		#endregion

		#region Vars
		/// <summary>
		/// Set in Start from the in-game controller, and every generation method here reads it, so
		/// Start must run before any of them.
		/// </summary>
		private CWorld world;
		public CChunkRecycler chunkRecycler;
		public CGenerateChunk chunkGenerator;
		public CGenerateTrees treesGenerator;
		public CGeneratePoi poiGenerator;
		public CDynamicTerrainGenerator terrainGenerator;
		[Tooltip("Typ generovaneho sveta")]
		[SerializeField]
		private ETerrainType terrainType = ETerrainType.Dynamic;
		#endregion

		#region Properties
		/// <summary>
		/// Viditelnost chunku v jednom směru
		/// </summary>
		public int chunksVisibility { get; private set; }

		/// <summary>
		/// Typ generovaného terénu
		/// </summary>
		public ETerrainType generatorType { get { return terrainType; } }
		#endregion

		#region Methods
		private void Start()
		{
			CInGameController inGame = MonoSingleton<CInGameController>.GetInstance();
			world = inGame.world;
			treesGenerator = new CGenerateTrees(world);
			poiGenerator = new CGeneratePoi(world);

			// Uprava typu svetu pokud je zapnuty jeden z editoru
			if (inGame.gameMode == CCraftingDead.EGameMode.EditorPoi ||
				inGame.gameMode == CCraftingDead.EGameMode.EditorMap)
			{
				terrainType = ETerrainType.Plain;
			}

			// Nastaveni hlavni tridy generatoru chunku
			if (terrainType == ETerrainType.Dynamic)
			{
				// Only dynamic terrain gets a terrain generator and a chunk generator. Plain
				// worlds are filled block by block by GeneratePlainVerticalChunks, which needs
				// neither.
				terrainGenerator = new CDynamicTerrainGenerator(CConfigGame.World.C_GEN_MIN_HEIGHT, CConfigGame.World.C_GEN_MAX_HEIGHT);
				chunkGenerator = new CGenerateChunk(
					new CGenerateChunk.GeneratorSettings
					{
						levelGenerator = this,
						terrainGenerator = terrainGenerator,
						poiGenerator = poiGenerator,
						treesGenerator = treesGenerator
					}
				);
				// Passes chunksVisibility as it stands when Start runs, which is 0 unless
				// SetChunkVisibility was called earlier.
				chunkRecycler.Init(chunkGenerator, chunksVisibility, 10000);
			}
		}

		/// <summary>
		/// Nastavení viditelnosti chunků
		/// </summary>
		public void SetChunkVisibility(float pRenderDistance)
		{
			// The render distance is divided by 20 and truncated: 100 gives 5 chunks in each
			// direction, 39 gives 1, and anything below 20 gives 0.
			chunksVisibility = (int)(pRenderDistance / 20f);
			chunkRecycler.SetChunkVisibility(chunksVisibility);
		}

		/// <summary>
		/// Náhodné vygenerování chunku na pozici
		/// </summary>
		/// <param name="pPosition">Generovaný chunk pozice</param>
		public void GenerateChunk(CPosition3 pPosition, ESource pSource)
		{
			chunkGenerator.CreateRandomChunk(pPosition, pSource);
		}

		/// <summary>
		/// Zapnutí editor helperu pokud je aktivovaný nějaký model editoru
		/// </summary>
		public void SetEditorHelpers()
		{
			if (MonoSingleton<CInGameController>.GetInstance().gameMode == CCraftingDead.EGameMode.EditorPoi
				|| MonoSingleton<CInGameController>.GetInstance().gameMode == CCraftingDead.EGameMode.EditorMap)
			{
				if (AutoSerializedAsset<CConfigDebug>.Instance.noEditorModeHelpers == false)
				{
					// Zapnuti napoveden pro editor
					editorHelpers.SetActive(true);
					// The helper sits at the map's top block layer. Its second and third children
					// are stretched along x and z to a fifth of the map size, for example 10 for a
					// map 50 wide.
					editorHelpers.transform.position = new Vector3(0f, world.gMapSize.y - 1, 0f);
					float xOffset = world.gMapSize.x * 0.2f;
					float zOffset = world.gMapSize.z * 0.2f;
					editorHelpers.transform.GetChild(1).localScale = new Vector3(xOffset, 0.6f, 0.005f);
					editorHelpers.transform.GetChild(2).localScale = new Vector3(0.005f, 0.6f, zOffset);
				}

				// The map spans -size to size, which is 2 * size + 1 blocks per axis, so a map 50
				// wide gets an x scale of 101 / 10 = 10.1.
				if (MonoSingleton<CInGameController>.GetInstance().gameMode == CCraftingDead.EGameMode.EditorMap)
				{
					// Zapnuti collideru mapy
					worldBorders.transform.localScale = new Vector3((world.gMapSize.x * 2 + 1) / 10f, 1, (world.gMapSize.z * 2 + 1) / 10f);
				}
			}
		}

		/// <summary>
		/// Proces generovani ploche plosiny na urcitych souradnicich
		/// </summary>
		/// <param name="x">Pozice v souradnicich X</param>
		/// <param name="z">Pozice v souradnicich Z</param>
		public System.Collections.IEnumerator GenerateLevel(int x, int z, ESource pSource)
		{
			System.Collections.IEnumerator worldGenerator = null;

			switch (terrainType)
			{
				// Any terrain type other than Dynamic falls back to the plain generator.
				default:
				case ETerrainType.Plain:
					// Only the map editor uses the map size and the world's own inside and top
					// blocks. Other plain worlds get the default size with ground under grass.
					if (MonoSingleton<CInGameController>.GetInstance().gameMode == CCraftingDead.EGameMode.EditorMap)
					{
						// Registrace i AABB
						worldGenerator = GeneratePlainBlocks(true, world.gInsideBlock, world.gTopBlock);
					}
					else
					{
						worldGenerator = GeneratePlainBlocks();
					}
					break;

				case ETerrainType.Dynamic:
					// Dynamic worlds are marked as version 3 before generation. At that version
					// GeneratePlainVerticalChunks checks allProcessedChunks2D instead of the disk.
					world.version = 3;
					worldGenerator = GenerateDynamicInitialChunks(x, z, pSource);
					break;
			}

			// The inner enumerator is stepped here and each progress value it yields is passed on,
			// so the caller's coroutine sees the same per-column progress.
			while (worldGenerator.MoveNext())
			{
				yield return worldGenerator.Current;
			}

			if (terrainType == ETerrainType.Dynamic)
			{
				// Runs only after every initial column has been generated.
				chunkRecycler.PreinstantiateChunks(CConfigGame.World.C_PREINSTANTIATED_CHUNKS_COUNT);
			}
			// As LoadMap does after loading a map.
			SetEditorHelpers();
		}

		/// <summary>
		/// Vygeneruje chunky a terén okolo hráčovy pozice
		/// </summary>
		System.Collections.IEnumerator GenerateDynamicInitialChunks(int centerX, int centerZ, ESource pSource)
		{
			// Visibility is counted in chunks, so it is scaled to blocks and spread around the
			// centre snapped to its chunk position. Visibility 2 visits 5 columns per axis, 25 in
			// all.
			int maxVisibilityBlocks = chunksVisibility * CChunk.C_CHUNK_SIZE;
			CPosition3 centerPos = CWorld.GetClosestChunkPosition(centerX, 0, centerZ);
			int z;
			int minX = -maxVisibilityBlocks + centerPos.x;
			int maxX = maxVisibilityBlocks + centerPos.x;
			int minZ = -maxVisibilityBlocks + centerPos.z;
			int maxZ = maxVisibilityBlocks + centerPos.z;

			int totalChunksCount = chunkRecycler.GetChunksCount(chunksVisibility);
			// Progress is the visited count divided by totalChunksCount² / 100, so it reaches 100
			// when GetChunksCount returns the number of columns per side.
			float percentageConstant = (totalChunksCount * totalChunksCount) / 100f;
			int currentChunk = 0;

			for (int x = minX; x <= maxX; x += CChunk.C_CHUNK_SIZE)
			{
				for (z = minZ; z <= maxZ; z += CChunk.C_CHUNK_SIZE)
				{
					chunkGenerator.GenerateVerticalChunks(x, z, pSource);

					yield return ++currentChunk / percentageConstant; // Use as percentage
				}
			}
			// All chunks are updated once, after every column exists.
			world.UpdateAllChunks();
		}

		/// <summary>
		/// Generování plochého terénu na dané bloky
		/// </summary>
		/// <param name="pCustomSize">Jestli je velikost custom</param>
		/// <param name="pInsideBlock">Nasledneho block pod povrchem</param>
		/// <param name="pTopBlock">Block na povrchu</param>
		System.Collections.IEnumerator GeneratePlainBlocks(
			bool pCustomSize = false,
			EBlockType pInsideBlock = EBlockType.Ground,
			EBlockType pTopBlock = EBlockType.Grass)
		{
			int maxWidth;
			int maxDepth;
			// Without a custom size the height stays 1, which GeneratePlainVerticalChunks turns
			// into a single top layer at y 0.
			int maxHeight = 1;
			if (pCustomSize)
			{
				maxWidth = world.gMapSize.x;
				maxDepth = world.gMapSize.z;
				maxHeight = world.gMapSize.y;
			}
			else
			{
				// Default velikost levlu
				maxWidth = CConfigGame.World.C_PLAIN_WORLD_SIZE;
				maxDepth = CConfigGame.World.C_PLAIN_WORLD_SIZE;
			}

			// Progress assumes a square area: width 50 gives (5 * 2 + 1)² / 100 = 1.21, the 121
			// columns from -50 to 50.
			float percentageConstant = (Mathf.Pow(Mathf.Ceil(maxWidth / 10f) * 2 + 1, 2)) / 100f;
			int currentChunk = 0;

			// Both corners are snapped to chunk positions and the loops include the upper corner,
			// so the columns cover all of -size to size, and each column clamps itself to that
			// range.
			CPosition3 minPos = CWorld.GetClosestChunkPosition(-maxWidth, 0, -maxDepth);
			CPosition3 maxPos = CWorld.GetClosestChunkPosition(maxWidth, 0, maxDepth);

			for (int x = minPos.x; x <= maxPos.x; x += CChunk.C_CHUNK_SIZE)
			{
				for (int z = minPos.z; z <= maxPos.z; z += CChunk.C_CHUNK_SIZE)
				{
					GeneratePlainVerticalChunks(x, z, maxHeight, pCustomSize, pInsideBlock, pTopBlock);

					yield return ++currentChunk / percentageConstant; // Use as percentage
				}
			}
		}

		public void GeneratePlainVerticalChunks(
			int pChunkPosX,
			int pChunkPosZ,
			int pHeight,
			bool pCustomSize = false,
			EBlockType pInsideBlock = EBlockType.Ground,
			EBlockType pTopBlock = EBlockType.Grass)
		{
			CStorage storage = MonoSingletonPersistent<CCraftingDead>.Instance.storage;
			// Before version 3 an existing column is found on disk, and from version 3 on by its
			// entry in allProcessedChunks2D. Either way the column is loaded instead of generated
			// again.
			bool exists = world.version < 3
				? storage.IsAnyVerticalChunkOnDisk(pChunkPosX, pChunkPosZ, world.gLoadMap == false)
				: world.allProcessedChunks2D.Contains(new CPosition2(pChunkPosX / CChunk.C_CHUNK_SIZE, pChunkPosZ / CChunk.C_CHUNK_SIZE));
			if (exists)
			{
				storage.LoadVerticalChunks(pChunkPosX, pChunkPosZ, false, world.gLoadMap == false);
				return;
			}

			int maxWidth;
			int maxDepth;
			if (pCustomSize)
			{
				maxWidth = world.gMapSize.x;
				maxDepth = world.gMapSize.z;
			}
			else
			{
				// Default velikost levlu
				maxWidth = CConfigGame.World.C_PLAIN_WORLD_SIZE;
				maxDepth = CConfigGame.World.C_PLAIN_WORLD_SIZE;
			}

			// The column is clipped to -size..size inclusive. For maxWidth 50, a column starting
			// at 48 gets maxX of at most 51, so x runs from 48 to 50.
			int minX = pChunkPosX >= -maxWidth ? pChunkPosX : -maxWidth;
			int minZ = pChunkPosZ >= -maxDepth ? pChunkPosZ : -maxDepth;
			int maxX = Mathf.Min(pChunkPosX + CChunk.C_CHUNK_SIZE, maxWidth + 1);
			int maxZ = Mathf.Min(pChunkPosZ + CChunk.C_CHUNK_SIZE, maxDepth + 1);
			// After the decrement, inside blocks fill y 0 to pHeight - 2 and the top block goes at
			// pHeight - 1. A height of 1 gives only the top block at y 0.
			pHeight--;

			for (int x = minX; x < maxX; x++)
			{
				for (int z = minZ; z < maxZ; z++)
				{
					for (int y = 0; y < pHeight; y++)
					{
						world.CreateBlock(pInsideBlock, x, y, z, SDirectionInfo.defaultDirection, ESource.WorldGenerator);
					}
					world.CreateBlock(pTopBlock, x, pHeight, z, SDirectionInfo.defaultDirection, ESource.WorldGenerator);
				}
			}
			// Recorded as CGenerateChunk does, so a saved map loads this column back.
			world.allProcessedChunks2D.Add(new CPosition2(pChunkPosX / CChunk.C_CHUNK_SIZE, pChunkPosZ / CChunk.C_CHUNK_SIZE));
		}
		#endregion
	}
}
