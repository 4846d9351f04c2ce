/*
 * Keeps the loaded chunk columns centred on the player. Each frame, Update turns the player
 * position into a chunk position. When the column changes, RecycleChunks queues every loaded chunk
 * outside the range for removal and every column inside the range for generation.
 * ProcessChunkQueues then does one piece of queued work per call: it generates one column that is
 * not yet processed or, when nothing is waiting to be added, it removes one far chunk and puts the
 * object back into the pool that TryGetChunk draws from. Init has to run first, and
 * OnWorldGenerated sets the starting centre and enables the component.
 */
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;


namespace CraftingDead
{
    public class CChunkRecycler : CMonoBehaviour
    {
        /// <summary>
        /// PreinstantiateChunks and RecycleChunk fill this pool, and TryGetChunk takes from it.
        /// </summary>
        private Queue<CChunk> chunksQueue = new Queue<CChunk>(); // очередь для переработки чанков

        private Transform playerTransform;
        private CWorld world;
        private CGenerateChunk chunkGenerator;

        /// <summary>
        /// Holds column positions in block coordinates (multiples of the chunk size shifted by the
        /// centre), not column indices.
        /// </summary>
        private HashQueue<CPosition2> chunksToAdd;
        /// <summary>
        /// A position can be queued again on every column change, so each entry is checked again
        /// when it is dequeued.
        /// </summary>
        private Queue<CPosition3> chunksToRemove;

        /// <summary>
        /// Compared against in Update to detect a column change, and used by ProcessChunkQueues as
        /// the centre of the range test.
        /// </summary>
        private CPosition3 oldChunkPosition; // центр

        /// <summary>
        /// Distance in blocks past which IsOutOfRange treats a chunk as too far away.
        /// </summary>
        private int lastVisibleChunkPos;
        private int chunksVisibility;


        public void Init(CGenerateChunk pChunkGenerator, int pChunksVisibility, int pChunkLimit)
        {
            var game = MonoSingleton<CInGameController>.GetInstance();
            world = game.world;
            playerTransform = game.playerManager.transform;
            chunksToAdd = new HashQueue<CPosition2>();
            chunksToRemove = new Queue<CPosition3>();
            chunkGenerator = pChunkGenerator;

            SetChunkVisibility(pChunksVisibility);
        }

        public void PreinstantiateChunks(int pChunksCount)
        {
            for (int i = 0; i < pChunksCount; i++)
            {
                chunksQueue.Enqueue(world.CreateNewEmptyChunk());
            }
        }

        public void SetChunkVisibility(int pChunksVisibility)
        {
            chunksVisibility = pChunksVisibility;
            // Example: a visibility of 2 gives 3 chunk widths, so a chunk is removed only when its
            // x or z lies more than three chunk widths from the centre.
            lastVisibleChunkPos = (pChunksVisibility + 1) * CChunk.C_CHUNK_SIZE;
        }

        public void OnWorldGenerated()
        {
            Vector3 playerPosition = playerTransform.position;
            // The int casts truncate toward zero, so a player at x = -0.5 is treated as standing
            // at x = 0.
            oldChunkPosition = CWorld.GetClosestChunkPosition(new CPosition3((int)playerPosition.x, (int)playerPosition.y, (int)playerPosition.z));

            enabled = true;
        }

        public CChunk TryGetChunk()
        {
            // Returns null when the pool is empty, so callers must handle null.
            return (chunksQueue.Count > 0) ? chunksQueue.Dequeue() : null;
        }

        public int GetChunksCount(int pChunksVisibility)
        {
            // Side of the square of chunks reaching pChunksVisibility chunks each way from the
            // centre; for example, 2 gives 5.
            return 2 * pChunksVisibility + 1;
        }

        private void Update()
        {
            Vector3 playerPosition = playerTransform.position;
            CPosition3 chunkPosition = CWorld.GetClosestChunkPosition(new CPosition3((int)playerPosition.x, (int)playerPosition.y, (int)playerPosition.z));

            // Only x and z are compared, so moving up or down between chunks never triggers
            // recycling.
            if (chunkPosition.x == oldChunkPosition.x && chunkPosition.z == oldChunkPosition.z)
            {
                ProcessChunkQueues();
                return;
            }

            CChunk chunk = world.GetChunkFromChunkPosition(chunkPosition);
            // The player stands where no chunk is loaded yet: the columns around its position are
            // queued all the same, and queued work continues.
            if (chunk.IsNull())
            {
                RecycleChunks(chunkPosition);
                oldChunkPosition = chunkPosition;
                ProcessChunkQueues();
                return;
            }

            // Unlike the branch above, this path does not process the queues in the same frame;
            // that work waits for a frame in which the column is unchanged.
            RecycleChunks(chunk.position);
            oldChunkPosition = chunkPosition;
        }

        private void RecycleChunks(CPosition3 chunkPosition)
        {
            // удалить далекие чанки в очередь для удаления
            Dictionary<CPosition3, CChunk> chunks = world.currentChunks;
            // Scans every loaded chunk on each column change. The same far position can be queued
            // many times, and the existence check in ProcessChunkQueues absorbs the duplicates.
            foreach (var item in chunks)
            {
                CPosition3 chunkPos3 = item.Value.position;
                
                if (IsOutOfRange(chunkPos3, chunkPosition))
                {
                    chunksToRemove.Enqueue(chunkPos3);
                }
            }

            CPosition2 newChunkPosition = new CPosition2(chunkPosition.x, chunkPosition.z);
            // The offsets are in chunk units around zero and are then scaled and shifted; offset
            // (1,-1) with centre (x,z) becomes (x+size, z-size).
            var nearPositions = CUtility.GetNearPositionsToRange(CPosition2.zero, chunksVisibility);
            foreach (var pos in nearPositions)
            {
                chunksToAdd.Enqueue((pos * CChunk.C_CHUNK_SIZE) + newChunkPosition);
            }
        }

        private void ProcessChunkQueues()
        {
            // добавить хотя бы один чанк, если нету новых для добавления - удалить чанк, за один update
            while (chunksToAdd.Count > 0)
            {
                CPosition2 position = chunksToAdd.Dequeue();
                // Columns that are already generated cost nothing and are skipped, so the loop
                // keeps going until it finds one to generate or the queue is empty. Dividing by
                // the size gives the column index used as the key.
                if (world.currentProcessedChunks2D.Contains(position / CChunk.C_CHUNK_SIZE)) continue;

                // One column per call, and returning here means no removal happens while additions
                // are still pending.
                chunkGenerator.GenerateVerticalChunks(position.x, position.y, ESource.ChunkRecycler);
                return;
            }

            while (chunksToRemove.Count > 0)
            {
                CPosition3 chunkPosition = chunksToRemove.Dequeue();
                CChunk chunk = world.GetChunkFromChunkPosition(chunkPosition);

                // Positions whose chunk is already gone, or near the player again, are skipped so
                // one real removal still happens this frame.
                if (chunk.IsNotNull() && IsOutOfRange(chunkPosition, oldChunkPosition))
                {
                    RecycleChunk(chunk);
                    return;
                }
            }
        }

        private bool IsOutOfRange(CPosition3 pChunkPosition, CPosition3 pCentre)
        {
            // Square test on x and z only, so a whole vertical column goes out of range together.
            return Mathf.Abs(pChunkPosition.x - pCentre.x) > lastVisibleChunkPos ||
                   Mathf.Abs(pChunkPosition.z - pCentre.z) > lastVisibleChunkPos;
        }

        private void RecycleChunk(CChunk pChunk)
        {
            // Removing the column index from currentProcessedChunks2D lets GenerateVerticalChunks
            // load or build this column again later.
            CPosition2 chunkPos2 = new CPosition2(pChunk.position.x / CChunk.C_CHUNK_SIZE, pChunk.position.z / CChunk.C_CHUNK_SIZE);
            if (world.currentProcessedChunks2D.Contains(chunkPos2))
            {
                world.currentProcessedChunks2D.Remove(chunkPos2);
            }

            world.RemoveChunk(pChunk);
            // The object is detached from the world first and only then pooled for reuse by
            // TryGetChunk.
            chunksQueue.Enqueue(pChunk);
        }
    }
}
