/*
 * Builds the blocks of chunk columns from the Perlin height generator. For a column given in block
 * coordinates, GenerateVerticalChunks does one of three things: it skips the column if it is
 * already current, loads it from storage if it was saved, or creates it. An InitLoader request
 * creates the whole column at once; other sources queue one chunk position per chunk height up to
 * the column's maximum terrain height. CreateRandomChunk fills a single chunk: a stone layer with
 * rare blocks at the bottom chunk, ground, and a grass or ground top. It can also place a
 * flattened point of interest, and it may add one NPC, trees, bushes or mushrooms.
 * currentProcessedChunks2D holds the columns in memory, and allProcessedChunks2D holds every
 * column generated so far.
 */
using System;
using System.Linq;
using SolvoTix;
using UnityEngine;
using Random = UnityEngine.Random;


namespace CraftingDead
{
    /// <summary>
    /// Класс для генерации чанков.
    /// </summary>
    public class CGenerateChunk
    {
        #region METHODS

        /// <summary>
        /// The constructor reads the terrain, tree and POI generators; levelGenerator is not read
        /// there.
        /// </summary>
        public struct GeneratorSettings
        {
            public CGenerateLevel levelGenerator;
            public CDynamicTerrainGenerator terrainGenerator;
            public CGeneratePoi poiGenerator;
            public CGenerateTrees treesGenerator;
        }


        /// <summary>
        /// These chances are rolled one after another with separate draws per surface column. When
        /// the NPC roll fails, a tree appears 1.5% of the time and a bush about 98.5% × 6% ≈ 5.9%.
        /// </summary>
        private const float C_TREES_PROBABILITY = 0.015f;
        private const float C_GRASS_PROBABILITY = 0.06f;
        private const float C_MUSHROOM_PROBABILITY = 0.0025f;

        /// <summary>
        /// With integer Random.Range the upper bound is excluded, so the stone layer in the bottom
        /// chunk is 7 to 9 blocks deep.
        /// </summary>
        private const int C_STONES_MIN_HEIGHT = 7;
        private const int C_STONES_MAX_HEIGHT = 10;

        private CWorld world;
        private CGenerateTrees treesGenerator;
        private CGeneratePoi poiGenerator;
        private CDynamicTerrainGenerator terrainGenerator;
        private CStorage storage;

        /// <summary>
        /// A Random.value below this sum picks a rare block through GetRareBlock; anything above it
        /// gives plain stones.
        /// </summary>
        private readonly float totalRareBlocksProbability;



        public CGenerateChunk(GeneratorSettings pGeneratorSettings)
        {
            var game = MonoSingleton<CInGameController>.Instance;
            storage = MonoSingletonPersistent<CCraftingDead>.Instance.storage;

            world = game.world;
            terrainGenerator = pGeneratorSettings.terrainGenerator;
            treesGenerator = pGeneratorSettings.treesGenerator;
            poiGenerator = pGeneratorSettings.poiGenerator;

            totalRareBlocksProbability = CConfigBlocks.blocksGeneratorData.Sum(x => x.Value);
        }


        public void GenerateVerticalChunks(int x, int z, ESource pSource)
        {
            // Turns block coordinates into the column index used as the key in both processed
            // sets.
            CPosition2 position = new CPosition2(x, z) / CChunk.C_CHUNK_SIZE;

            // регенерим только одну колонку чанков
            if (world.currentProcessedChunks2D.Contains(position))
            {
                return;
            }

            // возможно одна из вертикальных колонок была сохранена, правда за несколько колонок не заходя, они авто загружаться не будут
            // поэтому нужно узнать сохранилась ли хоть одна грань всех колонок
            bool storageExist = world.version < 3 
                ? storage.IsAnyVerticalChunkOnDisk(x, z, true)
                : world.allProcessedChunks2D.Contains(position);

            if (storageExist)
            {
                // Player data is loaded for disk, recycler and world-generator requests, but not
                // for InitLoader or other sources.
                bool includePlayerData = pSource == ESource.DiskLoader || pSource == ESource.ChunkRecycler || pSource == ESource.WorldGenerator;
                storage.LoadVerticalChunks(x, z, includePlayerData, true);
            }
            else
            {
                if (pSource == ESource.InitLoader)
                {
                    // An initial load builds the full column at once and saves it up to the
                    // configured maximum generation height.
                    CreateRandomVerticalChunks(x, z, pSource);
                    world.SaveUnsavedChunks(x, z, CConfigGame.World.C_GEN_MAX_HEIGHT);
                }
                else
                {
                    // Queues chunk origins from y = 0 in steps of the chunk size while y ≤ max;
                    // with size 10 and max 25 that is 0, 10 and 20.
                    int max = GetMax(x, z);
                    CPosition3 currentChunkPosition = new CPosition3(x, 0, z);
                    while (currentChunkPosition.y <= max)
                    {
                        world.AddPositionToQueue(currentChunkPosition, pSource);
                        currentChunkPosition.y += CChunk.C_CHUNK_SIZE;
                    }

                    world.SaveUnsavedChunks(x, z, max);
                }

                // Only newly created columns are added here, so a later visit finds them through
                // the storage check above.
                world.allProcessedChunks2D.Add(position);
            }

            // Loaded and created columns alike are marked as current, which makes repeated calls
            // for this column return early.
            world.currentProcessedChunks2D.Add(position);
        }

        private int GetMax(int pChunkPosX, int pChunkPosZ)
        {
            int max = 0;
            // Scans the 10 by 10 block area of the column.
            for (int x = pChunkPosX; x < pChunkPosX + CChunk.C_CHUNK_SIZE; x++)
                for (int z = pChunkPosZ; z < pChunkPosZ + CChunk.C_CHUNK_SIZE; z++)
                {
                    int randomHeight = terrainGenerator.GetRandomHeight(x, z);
                    if (randomHeight > max)
                        max = randomHeight;
                }

            // Returns 0 if no height in the area is positive.
            return max;
        }

        /// <summary>
        /// Computes both extremes in a single pass over the chunk's block area.
        /// </summary>
        private void GetMinMax(int pChunkPosX, int pChunkPosZ, out int minHeight, out int maxHeight)
        {
            minHeight = int.MaxValue;
            maxHeight = 0;
            for (int x = pChunkPosX; x < pChunkPosX + CChunk.C_CHUNK_SIZE; x++) for (int z = pChunkPosZ; z < pChunkPosZ + CChunk.C_CHUNK_SIZE; z++)
                {
                    int height = terrainGenerator.GetRandomHeight(x, z);
                    if (height < minHeight) minHeight = height;
                    if (height > maxHeight) maxHeight = height;
                }
        }

        public void CreateRandomChunk(CPosition3 pChunkPos, ESource pSource)
        {
            SDirectionInfo defaultDirection = SDirectionInfo.defaultDirection;

            // A chunk covers y from chunkMinY up to but not including chunkMaxY; only the chunk at
            // y = 0 gets the stone layer.
            int chunkMinY = pChunkPos.y;
            int chunkMaxY = chunkMinY + CChunk.C_CHUNK_SIZE;
            bool isFirstVertically = pChunkPos.y == 0;

            int randomHeight;
            int plainHeight = 0;
            int heights = 0;

            bool createNpc = true;
            CPosition3 globalPoiPosition = new CPosition3();
            SPoiPosInfo globalPoiRect2D = new SPoiPosInfo();
            bool poiPositionInChunk = false;

            bool isPoiPosition;
            Rect poiRect2DInChunk = new Rect();

            // Checks whether a POI is already recorded for this chunk's x,z origin, in which case
            // no new one is tried.
            bool alreadyGenerated = world.poiChunks.Contains(new CPosition2(pChunkPos.x, pChunkPos.z));

            // если точки нету рядом- создать
            if (!alreadyGenerated)
            {
                // Picks a random point 2 to 7 blocks inside the chunk, since the integer Range
                // excludes 8.
                int random2DPoiX = pChunkPos.x + Random.Range(2, 8);
                int random2DPoiZ = pChunkPos.z + Random.Range(2, 8);
                int random2DPoiY = terrainGenerator.GetRandomHeight(random2DPoiX, random2DPoiZ);

                // A POI is tried only when the surface at that point lies below this chunk's top
                // block and the debug flag does not forbid POIs.
                if (random2DPoiY < chunkMaxY - 1 && !AutoSerializedAsset<CConfigDebug>.Instance.noGeneratePOI)
                {
                    string poiName = CConfigTerrain.GetRandomPoi(EBiomeType.Field);
                    globalPoiPosition = new CPosition3(random2DPoiX, random2DPoiY - 1, random2DPoiZ);

                    CPosition2 areaCorner = new CPosition2(pChunkPos.x - 2, pChunkPos.z - 2);
                    // The checked area reaches 2 blocks past each side of the chunk, and placement
                    // goes ahead only when GetPoiRectInRect returns false for it and SetPoi
                    // succeeds.
                    Rect checkedArea = new Rect(areaCorner.x, areaCorner.y, CChunk.C_CHUNK_SIZE + 4, CChunk.C_CHUNK_SIZE + 4);
                    if (poiName != null && 
                        !poiGenerator.GetPoiRectInRect(checkedArea, out poiRect2DInChunk) &&
                        poiGenerator.SetPoi(globalPoiPosition, poiName, out globalPoiRect2D))
                    {
                        plainHeight = random2DPoiY;
                        poiPositionInChunk = true;

                        // Turns the POI's relative limits into an absolute x,z rectangle; limits
                        // (-3,-2) to (4,2) give a rect starting 3 and 2 blocks before the POI, 7
                        // wide and 4 deep.
                        poiRect2DInChunk = new Rect(
                            globalPoiPosition.x + globalPoiRect2D.limitMin.x,
                            globalPoiPosition.z + globalPoiRect2D.limitMin.y,
                            Math.Abs(globalPoiRect2D.limitMax.x) + Math.Abs(globalPoiRect2D.limitMin.x),
                            Math.Abs(globalPoiRect2D.limitMax.y) + Math.Abs(globalPoiRect2D.limitMin.y));
                    }
                }
            }

            for (int x = pChunkPos.x; x < (pChunkPos.x + CChunk.C_CHUNK_SIZE); x++)
            {
                for (int z = pChunkPos.z; z < (pChunkPos.z + CChunk.C_CHUNK_SIZE); z++)
                {
                    randomHeight = terrainGenerator.GetRandomHeight(x, z);

                    // Columns whose surface lies below this chunk get nothing here.
                    if (randomHeight < chunkMinY)
                        continue;

                    int containsStartY = chunkMinY;

                    isPoiPosition = poiPositionInChunk && poiRect2DInChunk.Contains(new Vector2(x, z));
                    if (isPoiPosition)
                    {
                        // Inside the POI footprint the ground is flattened to the surface height
                        // at the POI point.
                        heights = plainHeight;
                    }
                    else
                    {
                        // Clamps the surface to this chunk's top so that filling stops at its
                        // boundary.
                        heights = randomHeight > chunkMaxY ? chunkMaxY : randomHeight;
                    }

                    if (isFirstVertically)
                    {
                        // Stones reach 7 to 9 blocks up but never past the surface; a surface of 5
                        // gives stones at y 0 to 4, and ground is then skipped because no layer
                        // lies between.
                        int heightMax = Mathf.Min(pChunkPos.y + Random.Range(C_STONES_MIN_HEIGHT, C_STONES_MAX_HEIGHT), heights);
                        for (int y = chunkMinY; y < heightMax; y++)
                        {
                            var random = Random.value;
                            EBlockType blockType = EBlockType.Stones;
                            if (random < totalRareBlocksProbability)
                            {
                                blockType = GetRareBlock(random);
                            }

                            world.CreateBlock(blockType, x, y, z, defaultDirection, pSource);
                        }

                        containsStartY = heightMax;
                    }

                    if (containsStartY < chunkMaxY)
                    {
                        // Ground fills from the top of the stone layer (or the chunk bottom) up to
                        // heights - 2, leaving heights - 1 for the top block.
                        for (int y = heights - 2; y >= containsStartY; y--)
                        {
                            world.CreateBlock(EBlockType.Ground, x, y, z, defaultDirection, pSource);
                        }

                        
                        // The top becomes grass only when that cell is still empty and the real
                        // surface does not continue into the chunk above; otherwise it is ground.
                        EBlockType blockType = world.GetBlock(x, heights - 1, z, true) == null && randomHeight <= chunkMaxY 
                            ? EBlockType.Grass 
                            : EBlockType.Ground;

                        world.CreateBlock(blockType, x, heights - 1, z, defaultDirection, pSource);
                    }

                    // Decoration goes only on columns whose surface ends inside this chunk and
                    // outside the POI footprint.
                    if (randomHeight < chunkMaxY && !isPoiPosition)
                    {
                        if (createNpc && Random.value < CConfigGame.NPC.C_CHUNK_NPC_PROBABILITY)
                        {
                            CChunk chunk = world.GetChunkFromChunkPosition(pChunkPos);
                            // If the chunk is not found, no NPC is spawned, createNpc stays true,
                            // and later columns can roll again; in that case no tree or plant is
                            // tried for this column.
                            if (chunk.IsNotNull())
                            {
                                chunk.SpawnNPC(new CPosition3(x, heights, z));
                                createNpc = false;
                            }
                        }
                        else if (Random.value < C_TREES_PROBABILITY)
                        {
                            treesGenerator.GenerateRandomTree(x, heights, z);
                        }
                        else if (Random.value < C_GRASS_PROBABILITY)
                        {
                            GenerateRandomPlant(x, heights, z);
                        }
                        else if (Random.value < C_MUSHROOM_PROBABILITY)
                        {
                            GenerateMushroom(x, heights, z);
                        }
                    }
                }
            }

            if (poiPositionInChunk)
            {
                // After the chunk is filled, terrain outside this chunk under the POI footprint,
                // plus a one-block margin, is raised to the POI base.
                SetTerrainUnderPoi(globalPoiPosition, new Rect(pChunkPos.x, pChunkPos.z, CChunk.C_CHUNK_SIZE, CChunk.C_CHUNK_SIZE),  globalPoiRect2D, 1);
            }

            // Neighbour chunks are updated only after every block of this chunk has been placed.
            world.UpdateNeighbourChunks(pChunkPos);
        }

        private void SetTerrainUnderPoi(CPosition3 pPoiPosition, Rect pChunkRect, SPoiPosInfo limits, int plusRadius)
        {
            SDirectionInfo direction = SDirectionInfo.defaultDirection;

            int minX = limits.limitMin.x - plusRadius;
            int minZ = limits.limitMin.y - plusRadius;
            int maxX = limits.limitMax.x + plusRadius;
            int maxZ = limits.limitMax.y + plusRadius;

            // Loops over the POI footprint in POI-relative offsets widened by plusRadius; limits
            // -3 to 4 with radius 1 give -4 to 5.
            for (int sx = minX; sx <= maxX; sx++)
            {
                int x = sx + pPoiPosition.x;
                for (int sz = minZ; sz <= maxZ; sz++)
                {
                    int z = sz + pPoiPosition.z;
                    // Cells inside the current chunk are skipped; only terrain in neighbouring
                    // chunks is filled here.
                    if (pChunkRect.Contains(new Vector2(x, z)))
                    {
                        continue;
                    }

                    int startChunkHeight = terrainGenerator.GetRandomHeight(x, z);
                    // Fills only where the natural surface lies below the POI base, adding ground
                    // from that surface up to one block under the base.
                    if (pPoiPosition.y <= startChunkHeight)
                    {
                        continue;
                    }

                    for (int y = startChunkHeight; y < pPoiPosition.y; y++)
                    {
                        world.CreateBlock(EBlockType.Ground, x, y, z, direction, ESource.PoiGenerator);
                    }
                }
            }
        }

        private void CreateRandomVerticalChunks(int pChunkPosX, int pChunkPosZ, ESource pSource)
        {
            int chunkMaxX = pChunkPosX + CChunk.C_CHUNK_SIZE;
            int chunkMaxZ = pChunkPosZ + CChunk.C_CHUNK_SIZE;

            bool createNpc = true;

            for (int x = pChunkPosX; x < chunkMaxX; x++)
            {
                for (int z = pChunkPosZ; z < chunkMaxZ; z++)
                {
                    var randomHeight = terrainGenerator.GetRandomHeight(x, z);

                    // Stones reach a random depth from a fifth to below three quarters of the
                    // surface height; a height of 40 gives 8 to 29 stone blocks.
                    int max = UnityEngine.Random.Range(randomHeight / 5, randomHeight * 3 / 4);
                    for (int i = 0; i < max; i++)
                    {
                        var random = Random.value;
                        EBlockType blockType = EBlockType.Stones;
                        if (random < totalRareBlocksProbability)
                        {
                            blockType = GetRareBlock(random);
                        }
                            
                        world.CreateBlock(blockType, x, i, z, SDirectionInfo.defaultDirection, pSource);
                    }

                    // Ground fills up to randomHeight - 2 and grass goes at randomHeight - 1, so
                    // decorations are placed one block above the grass, at randomHeight.
                    for (int i = max; i < (randomHeight - 1); i++)
                    {
                        world.CreateBlock(EBlockType.Ground, x, i, z, SDirectionInfo.defaultDirection, pSource);
                    }

                    world.CreateBlock(EBlockType.Grass, x, randomHeight - 1, z, SDirectionInfo.defaultDirection, pSource);

                    if (createNpc && Random.value < CConfigGame.NPC.C_CHUNK_NPC_PROBABILITY)
                    {
                        // The chunk is looked up at the column origin at surface height, and at
                        // most one NPC is spawned per column.
                        CChunk chunk = world.GetChunkFromWorldPosition(new CPosition3(pChunkPosX, randomHeight - 1, pChunkPosZ));
                        chunk.SpawnNPC(new CPosition3(x, randomHeight, z));
                        createNpc = false;
                    }
                    else if (Random.value < C_TREES_PROBABILITY)
                    {
                        treesGenerator.GenerateRandomTree(x, randomHeight, z);
                    }
                    else if (Random.value < C_GRASS_PROBABILITY)
                    {
                        GenerateRandomPlant(x, randomHeight, z);
                    }
                    else if (Random.value < C_MUSHROOM_PROBABILITY)
                    {
                        GenerateMushroom(x, randomHeight, z);
                    }
                }
            }
        }

        private EBlockType GetRareBlock(float pRandomValue)
        {
            // Walks the cumulative weights; with weights 0.01 and 0.02, a value of 0.015 passes
            // the first sum (0.01) and stops at the second (0.03), picking the second block.
            float totalRare = 0;
            foreach (var rareBlock in CConfigBlocks.blocksGeneratorData)
            {
                totalRare += rareBlock.Value;
                if (pRandomValue <= totalRare)
                {
                    return rareBlock.Key;
                }
            }

            return EBlockType.Stones;
        }

        private void GenerateRandomPlant(int x, int y, int z)
        {
            // An integer Range(0, 1) excludes 1 and so yields 0, and the default case places a
            // bush.
            int i = Random.Range(0, 1);
            switch (i)
            {
                default:
                    world.CreateBlock(EBlockType.Bush, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator);
                    break;
            }
        }

        private void GenerateMushroom(int x, int y, int z)
        {
            // As in GenerateRandomPlant, Range(0, 1) yields 0, so the default case places a
            // mushroom.
            int i = Random.Range(0, 1);
            switch (i)
            {
                default:
                    world.CreateBlock(EBlockType.Mushroom, x, y, z, SDirectionInfo.defaultDirection, ESource.BushGenerator);
                    break;
            }
        }

        #endregion
    }
}
