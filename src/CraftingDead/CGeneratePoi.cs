using SolvoTix;
using UnityEngine;
using System.Collections.Generic;

namespace CraftingDead
{
	public partial class CGeneratePoi
	{
		private const float RANDOM_GRASS_GENERATOR = 0.2f;

		private List<CPosition2> createdPoiPosition;
		private List<SPoiPosInfo> createdPoiLimits;
		private CWorld world;

		private Dictionary<string, CSerializedPoi> poiCache;

		public CGeneratePoi(CWorld pWorld)
		{
			string[] poiNames = CConfigTerrain.GetAllPoiNames();

			world = pWorld;
			createdPoiPosition = new List<CPosition2>();
			createdPoiLimits = new List<SPoiPosInfo>();
			poiCache = new Dictionary<string, CSerializedPoi>(poiNames.Length);

			foreach (string currentPoi in poiNames)
			{
				// Every POI listed by the config is read from storage once here.
				UpdatePoi(currentPoi);
			}
		}

		public void UpdatePoi(string pPoiName)
		{
			UpdatePoi(pPoiName, CStorage.LoadPoi(pPoiName));
		}

		public void UpdatePoi(string pPoiName, CSerializedPoi pPoiData)
		{
			// Overwrites any cached entry, so a reloaded template replaces the old one.
			poiCache[pPoiName] = pPoiData;
		}

		public SPoiPosInfo GeneratePoi(CWorld pWorld, CPosition3 pBlockPosition, int range, string pPoiName)
		{
			CSerializedPoi poi;
			// The POI editor reads from storage on every call, so saved edits show at once. Other
			// modes need the name in the cache, or the lookup throws.
			if (world.gameMode == CCraftingDead.EGameMode.EditorPoi)
			{
				poi = CStorage.LoadPoi(pPoiName);
			}
			else
			{
				poi = poiCache[pPoiName];
			}

			// for each generated block at chunk
			for (int i = 2; i < poi._k.Length; i++)
			{
				// set block
				CPosition3 position = poi._k[i] + pBlockPosition;
				SBlockInfo currentBlock = poi._v[i];
				SDirectionInfo direction = new SDirectionInfo(currentBlock.f, currentBlock.x, currentBlock.z);

				pWorld.CreateBlock(currentBlock.t, position, direction, ESource.PoiGenerator);
			}

			// The limits are returned in template coordinates, not moved by pBlockPosition.
			return new SPoiPosInfo(new CPosition2(poi._k[0].x, poi._k[0].z), new CPosition2(poi._k[1].x, poi._k[1].z));
		}

		public bool IsPoiNear(int x, int z, int radius)
		{
			Rect rect;
			return GetPoiRectInRect(new Rect(x - radius, z - radius, radius * 2, radius * 2), out rect);
		}

		#region Poi

		public bool SetPoi(CPosition3 pPosition, string poi, out SPoiPosInfo limits)
		{
			limits = GeneratePoi(world, pPosition, 1, poi);
			// Equal min and max limits count as an empty POI, so nothing is recorded.
			if (limits.limitMin.x == limits.limitMax.x && limits.limitMin.y == limits.limitMax.y) // Problem s prazdným POI
				return false;

			// Both lists grow together, so index i in one matches index i in the other.
			createdPoiPosition.Add(new CPosition2(pPosition.x, pPosition.z));
			createdPoiLimits.Add(limits);
			return true;
		}

		/// <summary>
		/// Vymazat aktualni přizpusobeny svet pro novy level (proces neni v coroutine)
		/// </summary>
		public void LoadMap(string pName)
		{
			CInGameController inGame = MonoSingleton<CInGameController>.Instance;

			foreach (KeyValuePair<CPosition3, CChunk> chunk in inGame.world.currentChunks)
			{
				// Existing chunks are emptied first so blocks of the previous level do not remain.
				chunk.Value.ClearAllBlocks();
			}

			MonoSingletonPersistent<CCraftingDead>.Instance.storage.LoadWorld(pName, false);
			// The map's columns are read from the maps folder.
			inGame.world.StartGenerate(true);

			int maxWidth = inGame.world.gMapSize.x;
			int maxDepth = inGame.world.gMapSize.z;
			int maxHeight = inGame.world.gMapSize.y;

			CPosition3 minPos = CWorld.GetClosestChunkPosition(-maxWidth, 0, -maxDepth);
			CPosition3 maxPos = CWorld.GetClosestChunkPosition(maxWidth, 0, maxDepth);
			for (int x = minPos.x; x <= maxPos.x; x += CChunk.C_CHUNK_SIZE)
			{
				for (int z = minPos.z; z <= maxPos.z; z += CChunk.C_CHUNK_SIZE)
				{
					inGame.levelGenerator.GeneratePlainVerticalChunks(x, z, maxHeight);
				}
			}

			// Runs after LoadWorld, so the helpers use the loaded map size.
			inGame.levelGenerator.SetEditorHelpers();
		}

		/// <summary>
		/// (BETA Version) Generator levlu na specificke velikosty bloku okolo POI (použitelsné pro editor POI)
		/// </summary>
		/// <param name="pName">With one POI</param>
		public void LoadPoi(string pName)
		{
			CInGameController inGame = MonoSingleton<CInGameController>.Instance;
			// In blocks, as the chunk positions it is compared with.
			int currentViewDistance = inGame.levelGenerator.chunksVisibility * CChunk.C_CHUNK_SIZE;

			// Vytvoreni chunku a bloku tak velkeho aby se POI nemuselo hnout
			foreach (KeyValuePair<CPosition3, CChunk> chunk in inGame.world.currentChunks)
			{
				CChunk currentChunk = chunk.Value;
				int minX = Mathf.Abs(currentChunk.position.x < -currentViewDistance ? currentChunk.position.x + currentViewDistance : 0);
				// A chunk past the distance gets a range that is empty, not turned positive.
				int maxX = currentChunk.position.x + CChunk.C_CHUNK_SIZE > currentViewDistance ? minX + (currentViewDistance - currentChunk.position.x) : CChunk.C_CHUNK_SIZE;

				int minZ = Mathf.Abs(currentChunk.position.z < -currentViewDistance ? currentChunk.position.z + currentViewDistance : 0);
				int maxZ = currentChunk.position.z + CChunk.C_CHUNK_SIZE > currentViewDistance ? minZ + (currentViewDistance - currentChunk.position.z) : CChunk.C_CHUNK_SIZE;

				for (int x = minX; x < maxX; x++)
				{
					for (int z = minZ; z < maxZ; z++)
					{
						CBlock block = currentChunk.GetBlock(x, 0, z, true);
						if (block == null || block.type != EBlockType.Grass)
						{
							inGame.world.CreateBlock(EBlockType.Ground, currentChunk.position + new CPosition3(x, 0, z), SDirectionInfo.defaultDirection, ESource.PoiGenerator);
						}
					}
				}

				for (int x = 0; x < CChunk.C_CHUNK_SIZE; x++)
				{
					for (int z = 0; z < CChunk.C_CHUNK_SIZE; z++)
					{
						for (int y = 0; y < CChunk.C_CHUNK_SIZE; y++)
						{
							// can delete first layer
							if (y == 0)
							{
								// In chunks at height 0 the bottom layer is kept as the floor.
								if ((int)currentChunk.transform.position.y == 0)
								{
									continue;
								}
							}

							CBlock blockOccurence = currentChunk.GetBlock(x, y, z, true);
							if (blockOccurence != null)
							{
								currentChunk.RemoveBlock(new CPosition3(x, y, z), ESource.PoiGenerator);
							}
						}
					}
				}
			}

			// The POI is placed at the world origin.
			GeneratePoi(inGame.world, CPosition3.zero, 0, pName);
		}

		/// <summary>
		/// Saves what stands on the POI editor's floor as the template pName, as GeneratePoi reads
		/// it from the origin: the two corners first, then the blocks.
		/// </summary>
		public void SavePoi(string pName)
		{
			List<CPosition3> keys = new List<CPosition3> { CPosition3.zero, CPosition3.zero };
			List<SBlockInfo> values = new List<SBlockInfo> { new SBlockInfo(), new SBlockInfo() };
			foreach (CChunk chunk in world.currentChunks.Values)
			{
				CSerializedChunk blocks = new CSerializedChunk(chunk.currentBlocks);
				for (int i = 0; i < blocks.k.Length; i++)
				{
					CPosition3 position = blocks.k[i] + chunk.position;
					// The floor is the layer at y 0, as LoadPoi keeps it.
					if (position.y > 0)
					{
						keys.Add(position);
						values.Add(blocks.v[i]);
						keys[0] = new CPosition3(Mathf.Min(keys[0].x, position.x), 0, Mathf.Min(keys[0].z, position.z));
						keys[1] = new CPosition3(Mathf.Max(keys[1].x, position.x), 0, Mathf.Max(keys[1].z, position.z));
					}
				}
			}

			// Equal limits are an empty POI, as in SetPoi.
			if (keys[0].x == keys[1].x && keys[0].z == keys[1].z)
				return;

			CSerializedPoi poi = new CSerializedPoi { _k = keys.ToArray(), _v = values.ToArray() };
			MonoSingletonPersistent<CCraftingDead>.Instance.storage.SavePoi(poi, pName);
			UpdatePoi(pName, poi);
		}
		#endregion
	}
}
