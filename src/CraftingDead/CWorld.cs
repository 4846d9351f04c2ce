/*
 * Keeps the world's loaded chunks in a dictionary keyed by chunk index, creating them on demand
 * when a block lands in an empty area and taking them from a recycler when one is available. Each
 * frame, Update saves at most one queued chunk, then either rebuilds the mesh of the pending chunk
 * nearest the player or asks the level generator to build the nearest pending position, never
 * both. Block placement flows from CreateBlock to CreateOneBlock, which also handles torch tilt,
 * fence shapes, door state, saving and refreshing neighbour chunks. Fence shapes are kept
 * consistent by reshaping the four adjacent fences whenever one is placed or removed. Awake must
 * run before any other call, since it builds every collection and fetches the controller and
 * recycler.
 */
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using System;

namespace CraftingDead
{
	public class CWorld : CMonoBehaviour
	{
		#region PROPERTIES

		public string worldName { get; private set; }
		public int version { get; set; }
		public CCraftingDead.EGameMode gameMode { get; set; }
		public GameObject chunkPrefab { get {return chunkPrefabGO; } }

		/// <summary>
		/// Keys are the chunk origin divided by C_CHUNK_SIZE; with a size of 16, a chunk whose
		/// origin is (32,0,-16) is stored under (2,0,-1).
		/// </summary>
		public Dictionary<CPosition3, CChunk> currentChunks { get; private set; }	//currentChunks are stored with ChunkPosition
		public HashSet<CPosition2> currentProcessedChunks2D { get; private set; }
		/// <summary>
		/// Filled by SetWorld from the loaded map list; entries are added but not removed here.
		/// </summary>
		public HashSet<CPosition2> allProcessedChunks2D { get; private set; }		//allProcessedChunks2D have only processed ChunksPositions
		/// <summary>
		/// Added to by ReceiveNewChunk but not by RemoveChunk's removal, so it keeps every chunk
		/// index created this session.
		/// </summary>
		public HashSet<CPosition3> allChunks { get; private set; }					//allChunks stored as ChunkPosition
		/// <summary>
		/// Unlike currentChunks keys, these are chunk origins in block units (x, z), added whenever
		/// the POI generator places a block.
		/// </summary>
		public HashSet<CPosition2> poiChunks { get; private set; }					//PoiChunks stored as ChunkPosition

		/// <summary>
		/// Delegates to a randomly chosen loaded chunk, so it needs at least one chunk in
		/// currentChunks.
		/// </summary>
		public CPosition2 randomExistingPosition2D { get { return (currentChunks.RandomValue ()).randomExistingPosition2D; } }
		public CPosition3 randomExistingPosition3D { get { return (currentChunks.RandomValue ()).randomExistingPosition3D; } }
		#endregion

		/// <summary>
		/// A double copy of the chunk size makes the divisions below floating point, so Math.Floor
		/// rounds negatives down: -1 / 16.0 floors to -1, giving origin -16, whereas integer
		/// division would give 0.
		/// </summary>
		private const double C_CHUNK_SIZE_D = CChunk.C_CHUNK_SIZE;

		//utilities
		[SerializeField]private GameObject chunkPrefabGO;
		[SerializeField]private Transform chunkContainer;
		/// <summary>
		/// Keyed by world block position; a door starts closed (false) when created, is toggled by
		/// InverseDoorOpen and dropped by OnBlockRemoved.
		/// </summary>
		private Dictionary<CPosition3, bool> doorStateMap;
		private CChunkRecycler chunkRecycler;
		private CInGameController gameController;
		/// <summary>
		/// A set, so a chunk asked to rebuild several times before its turn is rebuilt once.
		/// </summary>
		private HashSet<CChunk> chunksToUpdate;
		/// <summary>
		/// A queue, so the same chunk can be enqueued and saved more than once.
		/// </summary>
		private Queue<CChunk> chunksToSave;
		/// <summary>
		/// The same position queued with two different sources gives two entries.
		/// </summary>
		private HashSet<Tuple<CPosition3, ESource>> chunksToGenerate;
		private Transform playerTransform;
		/// <summary>
		/// Highest chunk origin y, in block units, seen by CreateOneBlock; UpdateNeighbourChunks
		/// divides it by the chunk size to know how many layers of side neighbours to refresh.
		/// </summary>
		private int maxChunkHeight;

		//new generator stuffs
		public CPosition3 gMapSize { get; private set; }
		public EBlockType gInsideBlock { get; private set; }
		public EBlockType gTopBlock { get; private set; }
		public bool gCanGenerate  { get; private set; }
		public bool gLoadMap  { get; private set; }

		/// <summary>
		/// Positions use dedicated comparers for hashing; the controller singleton must already
		/// exist, since the recycler, player transform and game mode are read from it here.
		/// </summary>
		void Awake()
		{
			currentChunks = new Dictionary<CPosition3, CChunk>(new CPosition3Comparer());
			allChunks = new HashSet<CPosition3>(new CPosition3Comparer());
			doorStateMap = new Dictionary<CPosition3, bool> (new CPosition3Comparer());
			allProcessedChunks2D = new HashSet<CPosition2> (new CPosition2Comparer ());
			currentProcessedChunks2D = new HashSet<CPosition2> (new CPosition2Comparer ());
			chunksToGenerate = new HashSet<Tuple<CPosition3, ESource>> ();
			chunksToUpdate = new HashSet<CChunk>();
			chunksToSave = new Queue<CChunk>();

			gameController = MonoSingleton<CInGameController>.GetInstance();
			chunkRecycler = gameController.chunkRecycler;
			playerTransform = gameController.playerManager.transform;
			version = 3;
			gameMode = gameController.gameMode;

			//new generator stuffs
			gMapSize = new CPosition3 (CConfigGame.World.C_PLAIN_WORLD_SIZE, 1, CConfigGame.World.C_PLAIN_WORLD_SIZE);

			poiChunks = new HashSet<CPosition2> (new CPosition2Comparer ());
			SetName(MonoSingletonPersistent<CCraftingDead>.GetInstance().worldName);
		}

		/// <summary>
		/// Spreads work across frames: one save, then one mesh rebuild; generation only runs in
		/// frames where no chunk waits for a rebuild, because of the early returns.
		/// </summary>
		void Update()
		{
			if (chunksToSave.Count > 0) {
				chunksToSave.Dequeue ().Save ();
			}

			if (chunksToUpdate.Count > 0) {
				UpdateChunkInQueue ();
				return;
			}
			if (chunksToGenerate.Count > 0) {
				GenerateChunkInQueue ();
				return;
			}
		}

		/// <summary>
		/// Only called when chunksToUpdate is not empty, so a chunk is always chosen.
		/// </summary>
		private void UpdateChunkInQueue()
		{
			var playerPos = playerTransform.position;
			CChunk chunkToUpdate =null;
			float minDistance = float.MaxValue;

			foreach (var chunk in chunksToUpdate) {
				// chunk.position is the chunk origin; adding half the size measures distance to
				// the chunk centre.
				var chunkPos = new Vector3 (chunk.position.x + CChunk.C_CHUNK_SIZE_HALF, chunk.position.y+CChunk.C_CHUNK_SIZE_HALF, chunk.position.z + CChunk.C_CHUNK_SIZE_HALF);
				var tempDist = Vector3.Distance (playerPos, chunkPos);
				if (tempDist < minDistance) {
					minDistance = tempDist;
					chunkToUpdate = chunk;
				}
			}

			chunkToUpdate.UpdateMesh ();
			// Removal happens after the loop, since changing a HashSet inside its foreach would
			// throw.
			chunksToUpdate.Remove (chunkToUpdate);
		}
		/// <summary>
		/// Same nearest-to-player choice as UpdateChunkInQueue, treating the queued position as a
		/// chunk origin.
		/// </summary>
		private void GenerateChunkInQueue()
		{
			var playerPos = playerTransform.position;
			Tuple<CPosition3, ESource> chunkToUpdate =null;
			float minDistance = float.MaxValue;

			foreach (var chunk in chunksToGenerate) {
				var chunkPos = new Vector3 (chunk.Item1.x + CChunk.C_CHUNK_SIZE_HALF, chunk.Item1.y+CChunk.C_CHUNK_SIZE_HALF, chunk.Item1.z + CChunk.C_CHUNK_SIZE_HALF);
				var tempDist = Vector3.Distance (playerPos, chunkPos);
				if (tempDist < minDistance) {
					minDistance = tempDist;
					chunkToUpdate = chunk;
				}
			}

			gameController.levelGenerator.GenerateChunk (chunkToUpdate.Item1,chunkToUpdate.Item2);
			chunksToGenerate.Remove (chunkToUpdate);
		}
		public void AddPositionToQueue(CPosition3 pPos, ESource pSource)
		{
			chunksToGenerate.Add (new Tuple<CPosition3, ESource> (pPos, pSource));
		}

		public void UpdateChunk(CChunk pChunk)
		{
			chunksToUpdate.Add (pChunk);
		}
		public void SaveChunk(CChunk pChunk)
		{
			chunksToSave.Enqueue (pChunk);
		}

		/// <summary>
		/// Merges the given map into allProcessedChunks2D without clearing what is already there.
		/// </summary>
		public void SetWorld(string pWorldName, int pVersion, List<CPosition2> pMap2D, CPosition3 pMapSize)
		{
			SetName(pWorldName);
			version = pVersion;
			gMapSize = pMapSize;
			for (int i = 0, iMax = pMap2D.Count; i < iMax; i++) {
				allProcessedChunks2D.Add (pMap2D [i]);
			}
		}

		public void SetName(string pWorldName)
		{
			worldName = pWorldName;
			MonoSingletonPersistent<CCraftingDead>.Instance.storage.SetWorldName (pWorldName);
		}

		/// <summary>
		/// Sets worldName directly to empty, without passing it to storage as SetName does.
		/// </summary>
		public void SetGeneratorInfo(CPosition3 pMapSize, EBlockType pInsideBlock, EBlockType pTopBlock)
		{
			worldName = string.Empty;
			gMapSize = pMapSize;
			gInsideBlock = pInsideBlock;
			gTopBlock = pTopBlock;
		}

		/// <summary>
		/// Only sets the two flags; nothing in this class starts generating from them.
		/// </summary>
		public void StartGenerate(bool pLoadMap)
		{
			gCanGenerate = true;
			gLoadMap = pLoadMap;
		}

		/// <summary>
		/// True when the chunk containing the position is loaded, even if that cell holds no block.
		/// </summary>
		public bool IsPositionInWorld(CPosition3 pPosition)
		{
			return (GetChunkFromWorldPosition (pPosition)).IsNotNull ();
		}

		/// <summary>
		/// Rebuilds every loaded mesh at once in this frame, bypassing the one-per-frame queue.
		/// </summary>
		public void UpdateAllChunks()
		{
			foreach (var chunkPair in currentChunks) {
				var chunk = chunkPair.Value;
				chunk.UpdateNext ();
				chunk.UpdateMesh ();
			}
		}

		public CBlock CreateBlock(EBlockType pBlockType, CPosition3 pPosition, SDirectionInfo pDirectionInfo, ESource pSource)
		{
			return CreateBlock (pBlockType, pPosition.x, pPosition.y, pPosition.z, pDirectionInfo, pSource);
		}

		/// <summary>
		/// Models with a GameObject may cover several cells: blockPositions[0] holds the real
		/// block, the others get Placeholder blocks at offsets rotated to the first block's
		/// direction.
		/// </summary>
		public CBlock CreateBlock(EBlockType pBlockType, int x, int y, int z, SDirectionInfo pDirectionInfo, ESource pSource)
		{
			if (CConfigBlocks.HasBlockGameobjectModel (pBlockType)) {
				var blockData = CConfigBlocks.GetBlockData (pBlockType) as CGameObjectBlockData;

				var pos0 = blockData.blockPositions [0];
				var blockChunk0 = CreateOneBlock (pBlockType, x + pos0.x, y + pos0.y, z + pos0.z, ref pDirectionInfo, pSource);
				var blockAmount = blockData.blockPositions.Length;
				// A first cell that could not be placed leaves nothing to chain: null is returned.
				if (blockAmount > 1 && blockChunk0 != null) {
					CBlock lastBlock = null;
					// Holds the placeholders placed so far, in order, so they can be removed if a
					// later cell fails.
					CBlock [] blocks = new CBlock[blockAmount - 1];
					SDirectionInfo rotateDirection = new SDirectionInfo(blockChunk0.directions.blockDirection, blockChunk0.directions.textureDirection,
						ERotation.R0, ERotation.R0 );

					// Builds a chain: for three cells, the first block gets (null, p1), p1 gets
					// (first, p2) and p2 gets (first, null), so every placeholder points back to
					// the first block.
					for (int i = 1; i < blockAmount; i++) {
						var newPos = CUtility.RotateModelOffset (blockData.blockPositions [i], ref rotateDirection);
						var blockI = CreateOneBlock (EBlockType.Placeholder, x + newPos.x, y + newPos.y, z + newPos.z, ref pDirectionInfo, pSource);

						//if can't place model, remove everything
						if (blockI == null) {
							// When cell i fails, placeholders 1..i-1 sit in blocks[0..i-2], so
							// this loop removes exactly those.
							for(int j = 0; j < i-1; j++) {
								blocks[j].Remove(pSource);
							}
							blockChunk0.Remove (pSource);
							blockChunk0 = null;
							break;
						} else {

							//set the multiobject pointer
							if(i == 1) {
								blockChunk0.SetMultiObject (null, blockI);
							} else {
								lastBlock.SetMultiObject(blockChunk0, blockI);
							}
							blocks[i-1] = blockI;

							lastBlock = blockI;
						}
					}
					if (lastBlock != null) {
						lastBlock.SetMultiObject (blockChunk0, null);
					}
				}
				return blockChunk0;
			} else {
				return CreateOneBlock (pBlockType, x, y, z, ref pDirectionInfo, pSource);
			}
		}

		/// <summary>
		/// Returns null when the chunk would be out of bounds or an existing block may not be
		/// overwritten; otherwise places the block and runs its type-specific follow-up.
		/// </summary>
		private CBlock CreateOneBlock(EBlockType pBlockType, int x, int y, int z, ref SDirectionInfo pDirectionInfo, ESource pSource)
		{
			var chunkPos = GetClosestChunkPosition(x, y, z);
			var chunk = GetChunkFromChunkPosition(chunkPos);
			// Updated before the bounds check, so a rejected placement can still raise it.
			if (chunkPos.y > maxChunkHeight) {
				maxChunkHeight = chunkPos.y;
			}
			if (chunk.IsNull ()) {
				// Bounds are compared against the chunk origin in block units: horizontal origins
				// beyond ±C_MAX_CHUNKS_SIZE or vertical ones outside 0..C_MAX_CHUNKS_HEIGHT are
				// rejected.
				if (chunkPos.x > CConfigGame.World.C_MAX_CHUNKS_SIZE || chunkPos.x < -CConfigGame.World.C_MAX_CHUNKS_SIZE || chunkPos.z > CConfigGame.World.C_MAX_CHUNKS_SIZE || chunkPos.z < -CConfigGame.World.C_MAX_CHUNKS_SIZE || chunkPos.y < 0 || chunkPos.y > CConfigGame.World.C_MAX_CHUNKS_HEIGHT) {
					return null;
				} else {
					chunk = ReceiveNewChunk (chunkPos);
					// Chunks first touched by POI or tree generation stay unprocessed, so they are
					// not saved until another source places a block in them.
					chunk.processed = (pSource != ESource.PoiGenerator) && (pSource != ESource.TreeGenerator);
				}
			} else {
				//if chunk already exists because of an update, set it processed to true and save it
				if (!chunk.processed && pSource != ESource.PoiGenerator && pSource != ESource.TreeGenerator) {
					chunk.processed = true;
					chunk.saveAdditive = true;
				}
			}

			var localPosition = chunk.GetLocalBlockPosition(x, y, z);
			if (chunk.HasBlockAt (localPosition)) {
				// Only POI, rare-block and disk-load sources may replace an existing block; any
				// other source fails here.
				if (CanRemoveActualBlock (pSource)) {
					chunk.RemoveBlock (localPosition, pSource);
				} else {
					return null;
				}
			}
				

			// For a fence, neighbours are reshaped first and their count picks the mesh below;
			// localPosition + chunkPos is the world position.
			int fenceMesh = 0;
			if (pBlockType == EBlockType.Fence01) {
				fenceMesh = ComputeFenceDirection (localPosition + chunkPos, ref pDirectionInfo, false);
			}
			var block = chunk.SetBlock (pBlockType, localPosition, ref pDirectionInfo);

			if (pSource == ESource.PoiGenerator) {
				poiChunks.Add (new CPosition2 (chunkPos.x, chunkPos.z));
			}

			if (pBlockType == EBlockType.Torch) {
				SetTorchDirection(ref block.directions, block.globalPosition);
			} else if (pBlockType == EBlockType.Fence01) {
				// 1 to 4 pick the mesh with that many connected sides, 5 is the corner shape; 0
				// keeps the mesh set by SetBlock.
				switch(fenceMesh) {
				case 1:
					block.gameObjectComponent = (block.blockData as CGameObjectFenceData).OneSide;
					break;
				case 2:
					block.gameObjectComponent = (block.blockData as CGameObjectFenceData).TwoSide;
					break;
				case 3:
					block.gameObjectComponent = (block.blockData as CGameObjectFenceData).ThreeSide;
					break;
				case 4:
					block.gameObjectComponent = (block.blockData as CGameObjectFenceData).FourSide;
					break;
				case 5:
					block.gameObjectComponent = (block.blockData as CGameObjectFenceData).TwoSide90;
					break;
				}
			}
			chunk.UpdateNext ();

			//save the chunk if needed
			if (pSource != ESource.DiskLoader && chunk.processed && gameController.gameMode !=  CCraftingDead.EGameMode.EditorMap)
				chunk.SaveNext ();

			switch (pBlockType) {
			case EBlockType.Door01:
			case EBlockType.Door02:
				doorStateMap [new CPosition3(x, y, z)] = false;
				break;
			case EBlockType.Water01:
				// Water only refreshes a neighbour chunk when it sits on a chunk border.
				UpdateNearNeighbourChunks (chunkPos, block.localPosition);
				break;
			default:
				break;
			}

			return block;
		}

		/// <summary>
		/// Tilts a torch toward a solid neighbour (one without a GameObject mesh) only when the
		/// player aims at that neighbour; front, right, back, left are checked in that order and
		/// the first match wins, otherwise it stays upright facing Front.
		/// </summary>
		private void SetTorchDirection(ref SDirectionInfo pRotation, CPosition3 pBlockPos)
		{
			pRotation.blockDirection = EDirection.Front;
			var aimedBlockPos = gameController.handPicker.aimedBlockPos;
			CBlock neighbour;
			if ((neighbour = GetBlock (pBlockPos + CPosition3.forward)) != null && neighbour.gameObjectComponent == null && aimedBlockPos == pBlockPos + CPosition3.forward) {
				pRotation.blockRotationX = ERotation.R45;
			} else if ((neighbour = GetBlock (pBlockPos + CPosition3.right)) != null && neighbour.gameObjectComponent == null && aimedBlockPos == pBlockPos + CPosition3.right) {
				pRotation.blockRotationZ = ERotation.R45;
			} else if ((neighbour = GetBlock (pBlockPos + CPosition3.back)) != null && neighbour.gameObjectComponent == null && aimedBlockPos == pBlockPos + CPosition3.back) {
				pRotation.blockRotationX = ERotation.R315;
			} else if ((neighbour = GetBlock (pBlockPos + CPosition3.left)) != null && neighbour.gameObjectComponent == null && aimedBlockPos == pBlockPos + CPosition3.left) {
				pRotation.blockRotationZ = ERotation.R315;
			}
		}
		/// <summary>
		/// Init receives the origin, while the dictionary gets the index; Dictionary.Add throws on
		/// a duplicate key, so callers only use this after finding no chunk there.
		/// </summary>
		private CChunk ReceiveNewChunk(CPosition3 pPosition)
		{
			var chunk = chunkRecycler.TryGetChunk ();
			if (chunk.IsNull()) {
				chunk = CreateNewEmptyChunk ();
			}
			chunk.Init (pPosition);

			pPosition /= CChunk.C_CHUNK_SIZE;
			currentChunks.Add (pPosition, chunk);
			allChunks.Add (pPosition);

			// Neighbours rebuild so their faces bordering the new chunk are recomputed.
			UpdateNeighbourChunks (pPosition);
			return chunk;
		}

		/// <summary>
		/// pPos is a chunk index; the chunks above and below refresh, then the four side columns
		/// from layer 0 up to the highest layer seen.
		/// </summary>
		public void UpdateNeighbourChunks(CPosition3 pPos)
		{
			CChunk chunk;

			currentChunks.TryGetValue(pPos + CPosition3.up, out chunk);
			if (chunk != null) { chunk.UpdateNext (); }
			currentChunks.TryGetValue(pPos + CPosition3.down, out chunk);
			if (chunk != null) { chunk.UpdateNext (); }

			//Get MaxHeight
			int chunkHeight = maxChunkHeight/CChunk.C_CHUNK_SIZE;
			pPos.y = 0;
			for (int i = 0; i <=chunkHeight; i++) {
				currentChunks.TryGetValue(pPos + CPosition3.right + (CPosition3.up * i), out chunk);
				if (chunk != null) { chunk.UpdateNext (); }

				currentChunks.TryGetValue(pPos + CPosition3.forward + (CPosition3.up * i), out chunk);
				if (chunk != null) { chunk.UpdateNext (); }

				currentChunks.TryGetValue(pPos + CPosition3.left + (CPosition3.up * i), out chunk);
				if (chunk != null) { chunk.UpdateNext (); }

				currentChunks.TryGetValue(pPos + CPosition3.back + (CPosition3.up * i), out chunk);
				if (chunk != null) { chunk.UpdateNext (); }
			}
		}
		/// <summary>
		/// Converts the origin to an index, then refreshes only neighbours sharing a face the block
		/// touches; a corner block can refresh three.
		/// </summary>
		private void UpdateNearNeighbourChunks (CPosition3 pChunkPos, CPosition3 pBlockPos)
		{
			pChunkPos /= CChunk.C_CHUNK_SIZE;
			CChunk chunk;

			if (pBlockPos.x == 0) {
				currentChunks.TryGetValue(pChunkPos + CPosition3.left, out chunk);
				if (chunk != null) { chunk.UpdateNext (); }
			}
			if (pBlockPos.x == CChunk.C_LAST_BLOCK) {
				currentChunks.TryGetValue(pChunkPos + CPosition3.right, out chunk);
				if (chunk != null) { chunk.UpdateNext (); }
			}

			if (pBlockPos.y == 0) {
				currentChunks.TryGetValue(pChunkPos + CPosition3.down, out chunk);
				if (chunk != null) { chunk.UpdateNext (); }
			}
			if (pBlockPos.y == CChunk.C_LAST_BLOCK) {
				currentChunks.TryGetValue(pChunkPos + CPosition3.up, out chunk);
				if (chunk != null) { chunk.UpdateNext (); }
			}

			if (pBlockPos.z == 0) {
				currentChunks.TryGetValue(pChunkPos + CPosition3.forward, out chunk);
				if (chunk != null) { chunk.UpdateNext (); }
			}
			if (pBlockPos.z == CChunk.C_LAST_BLOCK) {
				currentChunks.TryGetValue(pChunkPos + CPosition3.back, out chunk);
				if (chunk != null) { chunk.UpdateNext (); }
			}
		}

		/// <summary>
		/// Used when the recycler has no chunk to give; the new chunk is parented under
		/// chunkContainer.
		/// </summary>
		public CChunk CreateNewEmptyChunk()
		{
			var obj = Instantiate(chunkPrefab);
			obj.transform.SetParent(chunkContainer);
			return obj.GetComponent<CChunk>();
		}

		/// <summary>
		/// Removes the chunk's NPCs, hides it and drops it from currentChunks; allChunks still
		/// lists it.
		/// </summary>
		public void RemoveChunk(CChunk pChunk)
		{
			gameController.npcManager.RemoveNPCsAtCChunk (pChunk.position);
			pChunk.gameObject.SetActive(false);
			var key = pChunk.position / CChunk.C_CHUNK_SIZE;
			currentChunks.Remove (key);
		}

		/// <summary>
		/// An unloaded chunk reports true, treating nothing to remove as success; otherwise the
		/// world position is made local by subtracting the chunk origin.
		/// </summary>
		public bool RemoveBlock(CPosition3 pPosition, ESource pSource)
		{
			var _chunk = GetChunkFromWorldPosition(pPosition);
			if (_chunk.IsNotNull()) {
				return _chunk.RemoveBlock(pPosition - _chunk.position, pSource);
			}
			return true;
		}

		/// <summary>
		/// Forgetting door state is harmless for other blocks; for fences, removal mode only
		/// downgrades the neighbours and the direction result is discarded.
		/// </summary>
		public void OnBlockRemoved(CPosition3 pPosition, bool isFence)
		{
			doorStateMap.Remove(pPosition);
			if (isFence) {
				SDirectionInfo emptyDirection = new SDirectionInfo();
				ComputeFenceDirection (pPosition, ref emptyDirection, true);
			}
		}

		#region GetChunks

		//given a float or int, return the closest chunk coord
		public static int GetClosestChunkCoord(float val)
		{
			// With a size of 16, -1 gives -16 and 17 gives 16.
			return (int)Math.Floor(val / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE;
		}

		public static int GetClosestChunkCoord(int val)
		{
			return (int)Math.Floor(val / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE;
		}
			
		//given a position return the closest chunk position
		public static CPosition3 GetClosestChunkPosition(int x, int y, int z)
		{
			return new CPosition3 {
				x = (int)Math.Floor(x / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE,
				y = (int)Math.Floor(y / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE,
				z = (int)Math.Floor(z / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE
			};
		}

		public static CPosition3 GetClosestChunkPosition(CPosition3 pPosition)
		{
			pPosition.x  = (int)Math.Floor(pPosition.x / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE;
			pPosition.y = (int)Math.Floor(pPosition.y / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE;
			pPosition.z = (int)Math.Floor(pPosition.z / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE;
			return pPosition;
		}

		public static CPosition3 GetClosestChunkPosition(Vector3 pPosition)
		{
			return new CPosition3 {
				x = (int)Math.Floor(pPosition.x / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE,
				y = (int)Math.Floor(pPosition.y / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE,
				z = (int)Math.Floor(pPosition.z / C_CHUNK_SIZE_D) * CChunk.C_CHUNK_SIZE
			};
		}
			
		//given any position return that chunk (can't return empty chunks)
		public CChunk GetChunkFromWorldPosition(CPosition3 pPos)
		{
			// Returns null when that chunk is not loaded.
			return GetChunkFromChunkPosition (GetClosestChunkPosition (pPos));
		}
			
		//given a chunk position, return that chunk (can't return empty chunks)
		public CChunk GetChunkFromChunkPosition(CPosition3 pPos)
		{
			CChunk chunk;
			currentChunks.TryGetValue (pPos / CChunk.C_CHUNK_SIZE, out chunk);
			return chunk;
		}
		/// <summary>
		/// pOffset is in chunk index units, added after the division.
		/// </summary>
		public CChunk GetChunkFromChunkPosition(CPosition3 pPos, CPosition3 pOffset)
		{
			CChunk chunk;
			currentChunks.TryGetValue (pPos / CChunk.C_CHUNK_SIZE +  pOffset, out chunk);
			return chunk;
		}
		#endregion GetChunks

		#region GetBlocks
		/// <summary>
		/// Scans y from 0 to C_MAX_BLOCKS_HEIGHT inclusive; a cell in an unloaded chunk counts as
		/// empty, and -1 means the column is full.
		/// </summary>
		public int GetLowestEmptyBlock(int x, int z)
		{
			const int yMax = CConfigGame.World.C_MAX_BLOCKS_HEIGHT;
			for (int i = 0; i <= yMax; i++) {
				if (GetBlock(x,i,z) == null) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Scans downward from the top; -1 means no block in the column or no loaded chunk there.
		/// </summary>
		public int GetHighestBlock(int x, int z)
		{
			const int yMax = CConfigGame.World.C_MAX_BLOCKS_HEIGHT;
			const int yMin = 0;
			for (int i = yMax; i >= yMin; i--) {
				if (GetBlock(x,i,z) != null) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Unknown positions count as closed.
		/// </summary>
		public bool IsDoorOpen(CPosition3 pPos)
		{
			bool isOpen;
			return doorStateMap.TryGetValue(pPos, out isOpen) && isOpen; 
		}

		/// <summary>
		/// A missing key reads as closed, so this stores true, adding an entry even for a position
		/// with no door.
		/// </summary>
		public void InverseDoorOpen(CPosition3 pPos)
		{
			bool isOpen;
			doorStateMap.TryGetValue (pPos, out isOpen);
			doorStateMap [pPos] = !isOpen;
		}
		/// <summary>
		/// pOnlyNonEmpty is passed through to the chunk; null means no loaded chunk or, by default,
		/// no block.
		/// </summary>
		public CBlock GetBlock(CPosition3 pPosition, bool pOnlyNonEmpty = true)
		{
			var chunk = GetChunkFromWorldPosition(pPosition);
			if (chunk.IsNull())
			{
				return null;
			}
			return chunk.GetBlock( chunk.GetLocalBlockPosition(pPosition), pOnlyNonEmpty);
		}

		public CBlock GetBlock(int x, int y, int z, bool pOnlyNonEmpty = true)
		{
			var chunk = GetChunkFromWorldPosition(new CPosition3(x,y,z));
			if (chunk.IsNull())
			{
				return null;
			}
			return chunk.GetBlock( chunk.GetLocalBlockPosition(x,y,z), pOnlyNonEmpty);
		}
		#endregion GetBlocks

		#region REMOVE_BLOCKS
		/// <summary>
		/// Lists the sources allowed to overwrite an existing block in CreateOneBlock.
		/// </summary>
		private static bool CanRemoveActualBlock(ESource pSource)
		{
			switch(pSource) {
				case ESource.PoiGenerator :
				case ESource.RareBlocksGenerator :
				case ESource.DiskLoader :
					return true;
				default :
					return false;
			}
		}
		#endregion REMOVE_BLOCKS

		#region SAVE_CHUNKS
		/// <summary>
		/// Asks each loaded chunk to save later, whereas SaveAllChunks below saves each one right
		/// away.
		/// </summary>
		public void SaveUnsavedChunks()
		{
			foreach (var chunk in currentChunks) {
				chunk.Value.SaveNext ();
			}
		}

		public void SaveAllChunks()
		{
			foreach (var chunk in currentChunks) {
				chunk.Value.Save ();
			}
		}

		/// <summary>
		/// x and z are a chunk origin in block units; chunks are visited from y 0 while below yMax,
		/// e.g. yMax 40 with size 16 visits 0, 16 and 32, and each is marked processed so it will
		/// be saved.
		/// </summary>
		public void SaveUnsavedChunks(int x, int z, int yMax)
		{
			CPosition3 chunkPos = new CPosition3(x,0,z);
			while (chunkPos.y < yMax) {
				var chunk = GetChunkFromChunkPosition (chunkPos);
				if (chunk.IsNotNull ()) {
					chunk.processed = true;
					chunk.SaveNext ();
				}
				chunkPos.y += CChunk.C_CHUNK_SIZE;
			}
		}
		#endregion SAVE_CHUNKS

		/// <summary>
		/// Each ActualizeFence call reshapes that neighbour as a side effect; when placing, the
		/// count and sides decide this fence's direction, and the return is the side count or 5 for
		/// a corner.
		/// </summary>
		public int ComputeFenceDirection(CPosition3 pPos, ref SDirectionInfo pDirection, bool pIsRemoving)
		{
			int nNearFences = 0;
			bool fenceL = false;
			bool fenceR = false;
			bool fenceF = false;
			bool fenceB = false;

			//REMOVING RIGHT
			if (ActualizeFence (pPos + new CPosition3 (1, 0, 0), EDirection.Right, pIsRemoving)) {
				fenceR = true;
				nNearFences++;
			}
			//REMOVING LEFT
			if (ActualizeFence (pPos + new CPosition3 (-1, 0, 0), EDirection.Left, pIsRemoving)) {
				fenceL = true;
				nNearFences++;
			}
			//REMOVING FORWARD
			if (ActualizeFence (pPos + new CPosition3 (0, 0, 1), EDirection.Front, pIsRemoving)) {
				fenceF = true;
				nNearFences++;
			}
			//REMOVING BACK
			if (ActualizeFence (pPos + new CPosition3 (0, 0, -1), EDirection.Back, pIsRemoving)) {
				fenceB = true;
				nNearFences++;
			}

			if (pIsRemoving == false) {
				// Four neighbours leave the direction unchanged.
				switch (nNearFences) {
				case 1:
					if (fenceR == true) {
						pDirection.blockDirection = EDirection.Right;
					} else if (fenceL == true) {
						pDirection.blockDirection = EDirection.Left;
					} else if(fenceF == true) {
						pDirection.blockDirection = EDirection.Front;
					} else {	//fenceB == true
						pDirection.blockDirection = EDirection.Back;
					}
					break;
				case 2:
					// Two perpendicular neighbours form a corner: for right and front the fence
					// faces Right and 5 is returned; two opposite neighbours return 2 for a
					// straight piece.
					if (fenceR == true && fenceF == true) {
						pDirection.blockDirection = EDirection.Right;
						return 5;
					} else if (fenceR == true && fenceL == true) {
						pDirection.blockDirection = EDirection.Left;
					} else if (fenceR == true && fenceB == true) {
						pDirection.blockDirection = EDirection.Back;
						return 5;
					} else if (fenceF == true && fenceL == true) {
						pDirection.blockDirection = EDirection.Front;
						return 5;
					} else if (fenceF == true && fenceB == true) {
						pDirection.blockDirection = EDirection.Back;
					} else if(fenceL == true && fenceB == true) {
						pDirection.blockDirection = EDirection.Left;
						return 5;
					}
					break;
				case 3:
					if (fenceR == true && fenceL == true && fenceF == true) {
						pDirection.blockDirection = EDirection.Right;
					} else if (fenceR == true && fenceL == true && fenceB == true) {
						pDirection.blockDirection = EDirection.Left;
					} else if (fenceR == true && fenceB == true && fenceF == true) {
						pDirection.blockDirection = EDirection.Back;
					} else if (fenceL == true && fenceB == true && fenceF == true) {
						pDirection.blockDirection = EDirection.Front;
					}
					break;
				}
			}
			return nNearFences;
		}

		/// <summary>
		/// pChangedBlock is the direction from the changed fence to this neighbour; returns true
		/// only when the neighbour is a fence, after moving its mesh one side up or down, fixing
		/// its direction and queueing its chunk for rebuild.
		/// </summary>
		private bool ActualizeFence(CPosition3 pPos, EDirection pChangedBlock, bool pIsRemoving)
		{
			var block = GetBlock (pPos);
			if(block != null && block.type == EBlockType.Fence01) {
				var blockData = block.blockData as CGameObjectFenceData;
				CGameObjectComponent mesh;
				if (pIsRemoving == false) {
					//ADD FENCE NEARBY
					mesh = GetFenceObjectAdd (block, blockData, pChangedBlock);
					switch (pChangedBlock) {
					case EDirection.Right:
						//FIX ISSUES WITH THE OLD BLOCK
						if (mesh == blockData.OneSide) {
							block.directions.blockDirection = EDirection.Left;
						} else {
							switch (block.directions.blockDirection) {
							case EDirection.Back:
								if (blockData.ThreeSide == mesh) {
									CBlock zBlockPos2;
									if ((zBlockPos2 = GetBlock (pPos + new CPosition3 (0, 0, 1))) != null && zBlockPos2.type == EBlockType.Fence01) {
										block.directions.blockDirection = EDirection.Front;
									} else {
										block.directions.blockDirection = EDirection.Left;
									}
								} else {
									block.directions.blockDirection = EDirection.Left;
								}					
								break;
							case EDirection.Right:
								if (blockData.ThreeSide == mesh) {
									block.directions.blockDirection = EDirection.Right;
								} else {
									block.directions.blockDirection = EDirection.Left;
								}
								break;
							}
						}
						break;
					case EDirection.Back:
						//FIX ISSUES WITH THE OLD BLOCK
						if (mesh == blockData.OneSide) {
							block.directions.blockDirection = EDirection.Front;
						} else {
							switch (block.directions.blockDirection) {
							case EDirection.Left:
								if (blockData.ThreeSide == mesh) {
									CBlock zBlockPos2;
									if ((zBlockPos2 = GetBlock (pPos + new CPosition3 (1, 0, 0))) != null && zBlockPos2.type == EBlockType.Fence01) {
										block.directions.blockDirection = EDirection.Right;
									} else {
										block.directions.blockDirection = EDirection.Front;
									}
								} else {
									block.directions.blockDirection = EDirection.Front;
								}
								break;
							}
						}
						break;
					case EDirection.Left:
						//FIX ISSUES WITH THE OLD BLOCK
						if (mesh == blockData.OneSide) {
							block.directions.blockDirection = EDirection.Right;
						} else {
							switch (block.directions.blockDirection) {
							case EDirection.Front:
								if (blockData.ThreeSide == mesh) {
									CBlock zBlockPos2;
									if ((zBlockPos2 = GetBlock (pPos + new CPosition3 (-1, 0, 0))) != null && zBlockPos2.type == EBlockType.Fence01) {
										block.directions.blockDirection = EDirection.Right;
									} else {
										block.directions.blockDirection = EDirection.Back;
									}
								} else {
									block.directions.blockDirection = EDirection.Right;
								}
								break;
							}
						}
						break;
					case EDirection.Front:
						//FIX ISSUES WITH THE OLD BLOCK
						if (mesh == blockData.OneSide) {
							block.directions.blockDirection = EDirection.Back;
						} else {
							switch (block.directions.blockDirection) {
							case EDirection.Right:
								block.directions.blockDirection = EDirection.Back;
								break;
							}
						}
						break;
					}
				} else {
					//REMOVE FENCE FROM NEARBY
					mesh = GetFenceObjectSub (block, blockData);
					switch (pChangedBlock) {
					case EDirection.Right:
						ComputeDirAndModelSub (ref pPos, ref mesh, ref blockData, ref block, new CPosition3 (0, 0, 1), EDirection.Right, EDirection.Back, EDirection.Back, EDirection.Back, EDirection.Front, EDirection.Right);
						break;
					case EDirection.Front:
						ComputeDirAndModelSub (ref pPos, ref mesh, ref blockData, ref block, new CPosition3 (1, 0, 0), EDirection.Right, EDirection.Front, EDirection.Right, EDirection.Right, EDirection.Right, EDirection.Front);
						break;
					case EDirection.Left:
						ComputeDirAndModelSub (ref pPos, ref mesh, ref blockData, ref block, new CPosition3 (0, 0, -1), EDirection.Left, EDirection.Front, EDirection.Back, EDirection.Front, EDirection.Back, EDirection.Left);
						break;
					case EDirection.Back:
						ComputeDirAndModelSub (ref pPos, ref mesh,  ref blockData, ref block, new CPosition3 (-1, 0, 0), EDirection.Left, EDirection.Back, EDirection.Right, EDirection.Left, EDirection.Left, EDirection.Back);
						break;
					}
				}
				//SAVE CHANGES
				block.SetGameObject(mesh);
				GetChunkFromWorldPosition (pPos).UpdateNext ();

				return true;
			} else {
				return false;
			}
		}
		/// <summary>
		/// Swapping x and z of pControlSides gives the perpendicular offset; the pD parameters are
		/// the direction chosen for each case.
		/// </summary>
		private void ComputeDirAndModelSub(ref CPosition3 pPos, ref CGameObjectComponent pNewMesh, ref CGameObjectFenceData pBlockData, ref CBlock pBlock, CPosition3 pControlSides, EDirection pD1, EDirection pD2, EDirection pD3, EDirection pD4, EDirection pD5, EDirection pD7)
		{
			// If the downgraded mesh still has sides and the fence was three-sided, a fence on the
			// perpendicular side turns it into a corner (TwoSide90) facing pD1 or pD2.
			if (pNewMesh != pBlockData.OneSide) {
				//FIX ISSUES WITH THE OLD BLOCK
				if (pBlock.gameObjectComponent == pBlockData.ThreeSide) {
					CBlock tBlock;
					if ((tBlock = GetBlock (pPos + new CPosition3 (pControlSides.z, pControlSides.y, pControlSides.x))) != null && tBlock.type == EBlockType.Fence01) {
						if ((tBlock = GetBlock (pPos + pControlSides)) != null && tBlock.type == EBlockType.Fence01) {
							pBlock.directions.blockDirection = pD1;
						} else {
							pBlock.directions.blockDirection = pD2;
						}
						pNewMesh = pBlockData.TwoSide90;
					} else {
						pBlock.directions.blockDirection = pD3;
					}
				} else {
					pBlock.directions.blockDirection = pD4;
				}
			} else {
				//FIX ISSUES WITH NEW BLOCK
				CBlock tBlock;
				// Downgraded to one side: a former corner faces pD5 when the control side still
				// holds a fence, otherwise the opposite way.
				if (pBlock.gameObjectComponent == pBlockData.TwoSide90) {
					if ((tBlock = GetBlock (pPos + pControlSides)) != null && tBlock.type == EBlockType.Fence01) {
						pBlock.directions.blockDirection = pD5;
					} else {
						pBlock.directions.blockDirection = CUtility.RotateEDirection (pD5, ERotation.R180);
					}
				} else {
					pBlock.directions.blockDirection = pD7;
				}
			}
		}
		/// <summary>
		/// Moves one connection up; a one-sided fence becomes straight when the new neighbour lies
		/// on its own axis, otherwise a corner.
		/// </summary>
		private CGameObjectComponent GetFenceObjectAdd(CBlock pBlock, CGameObjectFenceData pBlockData, EDirection pChangedBlock )
		{
			if (pBlock.gameObjectComponent == pBlockData.NoSide) {
				return pBlockData.OneSide;
			} else if (pBlock.gameObjectComponent == pBlockData.OneSide) {
				switch (pBlock.directions.blockDirection) {
				case EDirection.Front:
				case EDirection.Back:
					switch (pChangedBlock) {
					case EDirection.Front:
					case EDirection.Back:
						return pBlockData.TwoSide;
					case EDirection.Left:
					case EDirection.Right:
						return pBlockData.TwoSide90;
					}
					break;
				case EDirection.Right:
				case EDirection.Left:
					switch (pChangedBlock) {
					case EDirection.Front:
					case EDirection.Back:
						return pBlockData.TwoSide90;
					case EDirection.Left:
					case EDirection.Right:
						return pBlockData.TwoSide;
					}
					break;
				}
			} else if (pBlock.gameObjectComponent == pBlockData.TwoSide || pBlock.gameObjectComponent == pBlockData.TwoSide90) {
				return pBlockData.ThreeSide;
			} else if (pBlock.gameObjectComponent == pBlockData.ThreeSide) {
				return pBlockData.FourSide;
			}
			return pBlockData.NoSide;
		}

		/// <summary>
		/// Moves one connection down; straight and corner both drop to OneSide.
		/// </summary>
		private CGameObjectComponent GetFenceObjectSub(CBlock pBlock, CGameObjectFenceData pBlockData)
		{
			//REMOVE FENCE FROM NEARBY
			if (pBlock.gameObjectComponent == pBlockData.OneSide) {
				return pBlockData.NoSide;
			} else if (pBlock.gameObjectComponent == pBlockData.TwoSide || pBlock.gameObjectComponent == pBlockData.TwoSide90) {
				return pBlockData.OneSide;
			} else if (pBlock.gameObjectComponent == pBlockData.ThreeSide) {
				return pBlockData.TwoSide;
			} else if (pBlock.gameObjectComponent == pBlockData.FourSide) {
				return pBlockData.ThreeSide;
			}
			return pBlockData.NoSide;
		}

		/// <summary>
		/// Searches shells of growing distance d, starting at 0 around the point one block up, for
		/// a cell with an empty cell above it; it returns only once such a spot is found.
		/// </summary>
		public Vector3 GetNearestPosition3D(Vector3 pPos)
		{
			CPosition3 yOffset = new CPosition3 (0, 1, 0);
			int d = -1;
			while (true) {
				var possiblePositions = CUtility.GetNearPositionsInRange (((CPosition3)pPos + yOffset), ++d, true);
				foreach (var pos in possiblePositions) {
					if (GetBlock (pos) == null && GetBlock(pos + yOffset) == null) {
						return pos.ToVector3 ();
					}
				}
			}
		}
	}
}
