/*
 * Holds a 10×10×10 cube of blocks as a Unity component and turns it into render and collision
 * meshes. All 1000 CBlock cells are created once in Awake; SetBlock fills a cell and records it in
 * currentBlocks, which every lookup, fullness test and mesh pass treats as the set of filled
 * cells. Edits call UpdateNext and SaveNext, which register the chunk with the world at most once
 * until UpdateMesh or Save clears the flag. UpdateMesh fills a static CMeshData shared by every
 * chunk and copies it straight into the two MeshFilters and the MeshCollider. GetBlock and
 * RemoveBlock pass positions outside 0..9 on to the world in world coordinates.
 */
using UnityEngine;
using System.Collections.Generic;
using SolvoTix;

namespace CraftingDead
{
    public class CChunk : CMonoBehaviour
    {
        private const string C_COMMA = ",";
        private const string C_COMMA_WITH_SPACE = ", ";

        /// <summary>
        /// C_LAST_BLOCK is the highest local index (C_CHUNK_SIZE - 1).
        /// </summary>
        public const int C_CHUNK_SIZE = 10, C_CHUNK_SIZE_HALF = 5, C_LAST_BLOCK = 9;
        /// <summary>
        /// 10 × 10 × 10 = 1000, the count at which isChunkFull is true and the dictionary's initial
        /// capacity.
        /// </summary>
        private const int C_TOTAL_BLOCK_COUNT = C_CHUNK_SIZE * C_CHUNK_SIZE * C_CHUNK_SIZE;

        [SerializeField]
        protected MeshFilter meshFilter;
        [SerializeField]
        protected MeshFilter meshFilterTransparent;
        [SerializeField]
        protected MeshCollider meshCollider;

        /// <summary>
        /// saveAdditive picks SaveChunkAdditive over SaveChunk in Save; RemoveBlock clears it
        /// unless the removal came from the POI or tree generator. processed decides whether
        /// RemoveBlock schedules a save.
        /// </summary>
        public bool saveAdditive;
        public bool processed;
        public bool visible;

        public Dictionary<EDirection, bool> sideBlocksData { get; protected set; }
        /// <summary>
        /// Keys are local positions; only cells passed through SetBlock are added here, and
        /// RemoveBlock and ClearAllBlocks take them out.
        /// </summary>
        public Dictionary<CPosition3, CBlock> currentBlocks { get; protected set; }
        public CPosition3 position { get; protected set; }

        /// <summary>
        /// True from Init until the first mesh rebuild, which is when a pending NPC spawn is
        /// carried out.
        /// </summary>
        private bool firstUpdate;
        public bool registeredToUpdate { get; protected set; }
        public bool registeredToSave { get; protected set; }

        private SNeighboursInfo existNeighbours = new SNeighboursInfo(false);
        /// <summary>
        /// Indexed [x][y][z] in local coordinates 0..9; the cells are allocated once and emptied
        /// rather than replaced.
        /// </summary>
        private CBlock[][][] blocks;

        public CWorld world;
        private CStorage storage;
        public string saveFileName { get; private set; }

        /// <summary>
        /// Position recorded by SpawnNPC, used and cleared on the first UpdateMesh after Init.
        /// </summary>
        private CPosition3? npcToGenerate;

        /// <summary>
        /// Static, so every chunk's rebuild reuses one set of lists; its contents are valid only
        /// within a single UpdateMesh call, which fills it and copies it into the meshes before
        /// returning.
        /// </summary>
        private static CMeshData meshData = new CMeshData();

        public bool isChunkFull
        {
            // True only when all 1000 cells are in currentBlocks; FillGraphicData then draws just
            // the outer shell.
            get { return this.currentBlocks.Count == C_TOTAL_BLOCK_COUNT; }
        }

        public CPosition2 randomExistingPosition2D
        {
            get
            {
                // An empty chunk returns CPosition2.zero rather than a point in this chunk.
                if (this.currentBlocks.Count == 0)
                    return CPosition2.zero;

                CPosition3 v = this.currentBlocks.RandomKey();
                // Converts the picked local key to world x and z by adding the chunk origin.
                return new CPosition2(this.position.x + v.x, this.position.z + v.z);
            }
        }

        public Rect rect
        {
            // The chunk's footprint on the ground plane: the Rect's y is world z, and both sides
            // are 10 units.
            get { return new Rect(position.x, position.z, C_CHUNK_SIZE, C_CHUNK_SIZE); }
        }

        public CPosition3 randomExistingPosition3D
        {
            get
            {
                if (this.currentBlocks.Count == 0)
                    return CPosition3.zero;

                CPosition3 v = this.currentBlocks.RandomKey();
                // y is one above the world's highest block at that x and z, so the point sits on the
                // surface whichever chunk of the column was picked.
                v.x += this.position.x;
                v.z += this.position.z;
                v.y = this.world.GetHighestBlock(v.x, v.z) + 1;
                return v;
            }
        }

        private void Awake()
        {
            // Both come from singletons, so those instances must exist before a chunk wakes.
            this.world = MonoSingleton<CInGameController>.GetInstance().world;
            this.storage = MonoSingletonPersistent<CCraftingDead>.GetInstance().storage;
            this.blocks = new CBlock[C_CHUNK_SIZE][][];
            // CPosition3Comparer defines key equality for the local positions.
            this.currentBlocks = new Dictionary<CPosition3, CBlock>(C_TOTAL_BLOCK_COUNT, new CPosition3Comparer());
            this.sideBlocksData = new Dictionary<EDirection, bool>(C_TOTAL_BLOCK_COUNT, new EDirectionComparer());
            this.PrepareBlockArray();
        }

        private void PrepareBlockArray()
        {
            // Creates all 1000 CBlock objects, each given its owning chunk and its x, y, z
            // indices.
            for (short i = 0; i < C_CHUNK_SIZE; i++)
            {
                this.blocks[i] = new CBlock[C_CHUNK_SIZE][];
                for (short j = 0; j < C_CHUNK_SIZE; j++)
                {
                    this.blocks[i][j] = new CBlock[C_CHUNK_SIZE];
                    for (short k = 0; k < C_CHUNK_SIZE; k++)
                        this.blocks[i][j][k] = new CBlock(this, i, j, k);
                }
            }
        }

        /// <summary>
        /// Resets the chunk for position pPos. Example: pPos (10, 0, -20) gives the name "Chunk
        /// [10, 0, -20]" and a save file name ending "chunk_10,0,-20". firstUpdate is set so the
        /// first rebuild can spawn a pending NPC.
        /// </summary>
        public void Init(CPosition3 pPos)
        {
            this.name = "Chunk [" + pPos.x + C_COMMA_WITH_SPACE + pPos.y + C_COMMA_WITH_SPACE + pPos.z + "]";
            this.saveFileName = MonoSingletonPersistent<CCraftingDead>.Instance.storage.actualWorldFolderName + "chunk" + "_" + pPos.x + C_COMMA + pPos.y + C_COMMA + pPos.z;

            this.position = pPos;
            this.transform.position = pPos.ToVector3();

            this.processed = false;
            this.saveAdditive = false;
            this.registeredToUpdate = false;
            this.registeredToSave = false;
            this.visible = false;
            this.firstUpdate = true;

            this.npcToGenerate = null;

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Only records the spot; the NPC is created by the first UpdateMesh after Init, and Init
        /// or ClearAllBlocks discard a pending one.
        /// </summary>
        public void SpawnNPC(CPosition3 pPosition)
        {
            this.npcToGenerate = pPosition;
        }

        /// <summary>
        /// Scans the column at local x, z from y = 9 down and returns one above the first non-empty
        /// cell: a topmost block at y = 4 gives 5, an empty column gives 0. x and z must be 0..9,
        /// as they index the array directly.
        /// </summary>
        public int GetMaxHeight(int x, int z)
        {
            for (int i = C_LAST_BLOCK; i >= 0; i--)
            {
                if (this.blocks[x][i][z].nonEmpty)
                    return i + 1;
            }
            return 0;
        }

        public void ClearAllBlocks()
        {
            // Every filled cell is emptied before the dictionaries are cleared, so the reused
            // CBlock objects start blank for the next Init.
            foreach (KeyValuePair<CPosition3, CBlock> pair in this.currentBlocks)
            {
                if (pair.Value.nonEmpty)
                    pair.Value.SetEmpty();
            }

            this.currentBlocks.Clear();
            this.sideBlocksData.Clear();
            this.npcToGenerate = null;

            // Passing null empties both render meshes and removes the collider mesh.
            this.SetMesh(null);
            this.SetColliders(null);
        }

        public virtual void UpdateMesh()
        {
            // Does nothing unless UpdateNext registered the chunk. The flag is cleared before
            // rebuilding, so an UpdateNext call during or after this rebuild registers the chunk
            // again.
            if (this.registeredToUpdate)
            {
                this.registeredToUpdate = false;
                
                meshData.Clear();
                this.FillGraphicData(meshData);
                this.SetMesh(meshData);
                this.SetColliders(meshData);

                // The NPC is generated only after the first rebuild has set the meshes and the
                // collider.
                if (this.firstUpdate)
                {
                    this.firstUpdate = false;

                    if (this.npcToGenerate.HasValue)
                    {
                        MonoSingleton<CInGameController>.GetInstance().npcManager.GenerateRandomNPC(this.npcToGenerate.Value);
                        this.npcToGenerate = null;
                    }
                }
            }
        }

        private void OnDisable()
        {
            // The in-hand chunk and the map editor mode skip this. Save runs before ClearAllBlocks
            // so storage still sees the blocks.
            if (!(this is CInHandChunk) && this.world.gameMode != CCraftingDead.EGameMode.EditorMap)
            {
                this.Save();
                this.ClearAllBlocks();
            }
        }

        public bool HasBlockAt(CPosition3 pPosition)
        {
            return this.HasBlockAt(pPosition.x, pPosition.y, pPosition.z);
        }

        /// <summary>
        /// Unlike GetBlock, positions outside 0..9 return false instead of being asked of the
        /// world.
        /// </summary>
        public bool HasBlockAt(int x, int y, int z)
        {
            return x >= 0 && x < C_CHUNK_SIZE && y >= 0 && y < C_CHUNK_SIZE && z >= 0 && z < C_CHUNK_SIZE && this.currentBlocks.ContainsKey(new CPosition3(x, y, z));
        }

        protected void FillGraphicData(CMeshData pMeshData)
        {
            // In a full chunk every interior block is enclosed, so only the 488 shell cells are
            // drawn; otherwise every non-empty block is drawn.
            if (this.isChunkFull)
                this.FillBlockOnSides(pMeshData);
            else
                this.FillAllBlocks(pMeshData);
        }

        private void FillAllBlocks(CMeshData pMeshData)
        {
            SNeighboursInfo defaultNeighbours = SNeighboursInfo.defaultValues;

            CInGameController controller = MonoSingleton<CInGameController>.GetInstance();
            // Offset of this chunk from the player's chunk in block units. Example:
            // chunksVisibility 3 gives visibleRange 30, so a chunk whose x offset is -30 is the
            // leftmost one in range.
            CPosition3 playerChunkPos = this.position - CWorld.GetClosestChunkPosition(controller.playerManager.transform.position);
            int visibleRange = controller.levelGenerator.chunksVisibility * CChunk.C_CHUNK_SIZE;
            // These flags mark a chunk on the edge of the visible range; only x and z are checked.
            bool isTooLeft = playerChunkPos.x == -visibleRange;
            bool isTooRight = playerChunkPos.x == visibleRange;
            bool isTooFront = playerChunkPos.z == -visibleRange;
            bool isTooBack = playerChunkPos.z == visibleRange;

            foreach (KeyValuePair<CPosition3, CBlock> pair in this.currentBlocks)
            {
                if (pair.Value.nonEmpty)
                {
                    // existNeighbours is reset with SetFlag(true) for each block, because the edge
                    // checks below change it block by block.
                    this.existNeighbours.SetFlag(true);
                    CPosition3 currentPos = pair.Key;
                    bool isLeft = currentPos.x == 0;
                    bool isRight = currentPos.x == C_CHUNK_SIZE - 1;
                    bool isFront = currentPos.z == 0;
                    bool isBack = currentPos.z == C_CHUNK_SIZE - 1;
                    if (isLeft && isTooLeft)
                        this.existNeighbours.left = false;
                    if (isRight && isTooRight)
                        this.existNeighbours.right = false;
                    if (isFront && isTooFront)
                        this.existNeighbours.forward = false;
                    if (isBack && isTooBack)
                        this.existNeighbours.back = false;
                    // Blocks on an x or z edge of the chunk get the adjusted flags; blocks inside
                    // use the default flags.
                    if (isLeft || isRight || isFront || isBack)
                        pair.Value.SetBlockData(pMeshData, this.existNeighbours);
                    else
                        pair.Value.SetBlockData(pMeshData, defaultNeighbours);
                }
            }
        }

        /// <summary>
        /// Neighbour flags mean only that a neighbouring chunk exists, not what it contains; up is
        /// always on, as a top under open sky shows. The three loops cover y = 0/9 (200 cells), z =
        /// 0/9 with y 1..8 (160), and x = 0/9 with y and z 1..8 (128). That visits each of the 488
        /// shell cells exactly once.
        /// </summary>
        private void FillBlockOnSides(CMeshData pMeshData)
        {
            // Each of the six directional flags is reassigned here, overwriting what FillAllBlocks
            // left in the shared field; a flag is true when the world returns a chunk in that
            // direction, up excepted.
            this.existNeighbours.down = this.world.GetChunkFromChunkPosition(this.position, CPosition3.down).IsNotNull();
            this.existNeighbours.up = true;
            this.existNeighbours.back = this.world.GetChunkFromChunkPosition(this.position, CPosition3.back).IsNotNull();
            this.existNeighbours.forward = this.world.GetChunkFromChunkPosition(this.position, CPosition3.forward).IsNotNull();
            this.existNeighbours.left = this.world.GetChunkFromChunkPosition(this.position, CPosition3.left).IsNotNull();
            this.existNeighbours.right = this.world.GetChunkFromChunkPosition(this.position, CPosition3.right).IsNotNull();

            for (int i = 0; i < C_CHUNK_SIZE; i++)
            {
                for (int j = 0; j < C_CHUNK_SIZE; j++)
                {
                    this.blocks[i][0][j].SetBlockData(pMeshData, this.existNeighbours);
                    this.blocks[i][C_LAST_BLOCK][j].SetBlockData(pMeshData, this.existNeighbours);
                }
            }
            for (int i = 0; i < C_CHUNK_SIZE; i++)
            {
                for (int j = 1; j < C_LAST_BLOCK; j++)
                {
                    this.blocks[i][j][0].SetBlockData(pMeshData, this.existNeighbours);
                    this.blocks[i][j][C_LAST_BLOCK].SetBlockData(pMeshData, this.existNeighbours);
                }
            }
            for (int i = 1; i < C_LAST_BLOCK; i++)
            {
                for (int j = 1; j < C_LAST_BLOCK; j++)
                {
                    this.blocks[0][i][j].SetBlockData(pMeshData, this.existNeighbours);
                    this.blocks[C_LAST_BLOCK][i][j].SetBlockData(pMeshData, this.existNeighbours);
                }
            }
        }

        protected void SetMesh(CMeshData pMeshData)
        {
            // Reading MeshFilter.mesh gives this object's own mesh instance; both meshes are
            // cleared even when pMeshData is null, which leaves them empty.
            Mesh mesh = this.meshFilter.mesh;
            mesh.Clear();
            Mesh transparentMesh = this.meshFilterTransparent.mesh;
            transparentMesh.Clear();

            if (pMeshData == null)
                return;

            // Vertices are set before triangles because Unity checks triangle indices against the
            // current vertex count.
            mesh.SetVertices(pMeshData.vertices);
            mesh.SetTriangles(pMeshData.triangles, 0);
            mesh.SetUVs(0, pMeshData.uv);
            mesh.RecalculateNormals();

            transparentMesh.SetVertices(pMeshData.verticesTransparent);
            transparentMesh.SetTriangles(pMeshData.trianglesTransparent, 0);
            transparentMesh.SetUVs(0, pMeshData.uvTransparent);
            transparentMesh.RecalculateNormals();
        }

        protected void SetColliders(CMeshData pMeshData)
        {
            // The collider is detached before the null check, and a new Mesh is built on every
            // call, so the previous one is freed.
            Destroy(this.meshCollider.sharedMesh);
            this.meshCollider.sharedMesh = null;

            if (pMeshData == null)
                return;

            Mesh mesh = new Mesh();
            mesh.SetVertices(pMeshData.colVertices);
            mesh.SetTriangles(pMeshData.colTriangles, 0);
            mesh.RecalculateNormals();
            this.meshCollider.sharedMesh = mesh;
        }

        public void UpdateNext()
        {
            // The flag stops the chunk being handed to world.UpdateChunk more than once before
            // UpdateMesh clears it.
            if (this.registeredToUpdate)
                return;

            this.registeredToUpdate = true;
            this.world.UpdateChunk(this);
        }

        public void SaveNext()
        {
            // Same guard for saving; Save clears registeredToSave.
            if (this.registeredToSave)
                return;

            this.registeredToSave = true;
            this.world.SaveChunk(this);
        }

        /// <summary>
        /// pLocalPos must be 0..9 on each axis and not already in currentBlocks: Dictionary.Add
        /// throws on a duplicate key, after the cell has already been changed.
        /// </summary>
        public CBlock SetBlock(EBlockType pBlockType, CPosition3 pLocalPos, ref SDirectionInfo pDirections)
        {
            CBlock result = this.blocks[pLocalPos.x][pLocalPos.y][pLocalPos.z];
            result.SetBlock(pBlockType, ref pDirections);
            this.currentBlocks.Add(pLocalPos, result);
            return result;
        }

        /// <summary>
        /// True when every cell of the named outer layer is filled: Left x = 0, Right x = 9, Down y
        /// = 0, Up y = 9, Front z = 0, Back z = 9. Any other direction gives false.
        /// </summary>
        public bool HasAllBlocks(EDirection pRotation)
        {
            switch (pRotation)
            {
                case EDirection.Left:
                    return this.HasAllBlocksX(0);
                case EDirection.Right:
                    return this.HasAllBlocksX(C_LAST_BLOCK);
                case EDirection.Down:
                    return this.HasAllBlocksY(0);
                case EDirection.Up:
                    return this.HasAllBlocksY(C_LAST_BLOCK);
                case EDirection.Front:
                    return this.HasAllBlocksZ(0);
                case EDirection.Back:
                    return this.HasAllBlocksZ(C_LAST_BLOCK);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Scans the 100 cells of the plane at this x and stops at the first empty one; the Y and Z
        /// versions do the same for their planes.
        /// </summary>
        private bool HasAllBlocksX(int x)
        {
            for (int i = 0; i < C_CHUNK_SIZE; i++)
            {
                for (int j = 0; j < C_CHUNK_SIZE; j++)
                {
                    if (this.blocks[x][i][j].empty)
                        return false;
                }
            }
            return true;
        }

        private bool HasAllBlocksY(int y)
        {
            for (int i = 0; i < C_CHUNK_SIZE; i++)
            {
                for (int j = 0; j < C_CHUNK_SIZE; j++)
                {
                    if (this.blocks[i][y][j].empty)
                        return false;
                }
            }
            return true;
        }

        private bool HasAllBlocksZ(int z)
        {
            for (int i = 0; i < C_CHUNK_SIZE; i++)
            {
                for (int j = 0; j < C_CHUNK_SIZE; j++)
                {
                    if (this.blocks[i][j][z].empty)
                        return false;
                }
            }
            return true;
        }

        public bool RemoveBlock(CPosition3 pPosition, ESource pSource)
        {
            // World position of the cell, used for neighbour rebuilds, the world notification and
            // the out-of-range fallback.
            CPosition3 blockWorldPos = pPosition + this.position;

            if (pPosition.x >= 0 && pPosition.x < C_CHUNK_SIZE && pPosition.y >= 0 && pPosition.y < C_CHUNK_SIZE && pPosition.z >= 0 && pPosition.z < C_CHUNK_SIZE)
            {
                CBlock blockToRemove = this.blocks[pPosition.x][pPosition.y][pPosition.z];
                // Read before the block is emptied, so OnBlockRemoved gets the removed block's
                // kind.
                bool isFence = blockToRemove.type == EBlockType.Fence01;

                if (blockToRemove.empty)
                    return false;

                blockToRemove.SetEmpty();
                this.currentBlocks.Remove(pPosition);

                // A removed block on a chunk face uncovers the neighbouring chunk's face, so that
                // chunk is rebuilt. sidePosition steps -1, +2, -1 on each axis, returning to the
                // block before the next axis. Example: local (0, 5, 3) in chunk (10, 0, 0) is
                // world (10, 5, 3); x is 0, so the chunk holding (9, 5, 3) gets UpdateNext.
                CPosition3 sidePosition = blockWorldPos;
                sidePosition.x--;
                this.UpdateIfEqual(pPosition.x, 0, sidePosition);
                sidePosition.x += 2;
                this.UpdateIfEqual(pPosition.x, C_LAST_BLOCK, sidePosition);
                sidePosition.x--;

                sidePosition.y--;
                this.UpdateIfEqual(pPosition.y, 0, sidePosition);
                sidePosition.y += 2;
                this.UpdateIfEqual(pPosition.y, C_LAST_BLOCK, sidePosition);
                sidePosition.y--;

                sidePosition.z--;
                this.UpdateIfEqual(pPosition.z, 0, sidePosition);
                sidePosition.z += 2;
                this.UpdateIfEqual(pPosition.z, C_LAST_BLOCK, sidePosition);
                sidePosition.z--;

                // Removals by the POI and tree generators keep additive saving; any other source
                // switches the chunk to a full save.
                if (this.saveAdditive && pSource != ESource.PoiGenerator && pSource != ESource.TreeGenerator)
                    this.saveAdditive = false;

                this.UpdateNext();
                // Saving is scheduled only for chunks marked processed.
                if (this.processed)
                    this.SaveNext();

                this.world.OnBlockRemoved(blockWorldPos, isFence);
                return true;
            }
            else
                return this.world.RemoveBlock(blockWorldPos, pSource);
        }

        /// <summary>
        /// Rebuilds the chunk containing pPos only when the block lies on the face being tested;
        /// the null check covers a neighbour that is not loaded.
        /// </summary>
        private void UpdateIfEqual(int pValue1, int pValue2, CPosition3 pPos)
        {
            if (pValue1 == pValue2)
            {
                CChunk chunk = this.world.GetChunkFromWorldPosition(pPos);
                if (chunk.IsNotNull())
                    chunk.UpdateNext();
            }
        }

        /// <summary>
        /// Inside 0..9, pOnlyNonEmpty looks in currentBlocks and returns null for an empty cell,
        /// while false returns the grid cell even if empty. Outside, the query goes to the world
        /// with the position made absolute.
        /// </summary>
        public CBlock GetBlock(CPosition3 pPosition, bool pOnlyNonEmpty = true)
        {
            if (pPosition.x >= 0 && pPosition.x < C_CHUNK_SIZE && pPosition.y >= 0 && pPosition.y < C_CHUNK_SIZE && pPosition.z >= 0 && pPosition.z < C_CHUNK_SIZE)
            {
                if (pOnlyNonEmpty)
                {
                    CBlock result;
                    this.currentBlocks.TryGetValue(pPosition, out result);
                    return result;
                }
                else
                    return this.blocks[pPosition.x][pPosition.y][pPosition.z];
            }

            return this.world.GetBlock(this.position + pPosition, pOnlyNonEmpty);
        }

        /// <summary>
        /// Same lookup as the CPosition3 overload, taking separate coordinates.
        /// </summary>
        public CBlock GetBlock(int x, int y, int z, bool pOnlyNonEmpty = true)
        {
            if (x >= 0 && x < C_CHUNK_SIZE && y >= 0 && y < C_CHUNK_SIZE && z >= 0 && z < C_CHUNK_SIZE)
            {
                if (pOnlyNonEmpty)
                {
                    CBlock result;
                    this.currentBlocks.TryGetValue(new CPosition3(x, y, z), out result);
                    return result;
                }
                else
                    return this.blocks[x][y][z];
            }

            return this.world.GetBlock(this.position.x + x, this.position.y + y, this.position.z + z, pOnlyNonEmpty);
        }

        /// <summary>
        /// Subtracts the chunk origin: world (13, 4, -7) in chunk (10, 0, -10) gives (3, 4, 3).
        /// There is no range check, so a position in another chunk gives values outside 0..9.
        /// </summary>
        public CPosition3 GetLocalBlockPosition(int x, int y, int z)
        {
            return new CPosition3(x - this.position.x, y - this.position.y, z - this.position.z);
        }

        public CPosition3 GetLocalBlockPosition(CPosition3 pPos)
        {
            return pPos - this.position;
        }

        public void Save()
        {
            // Cleared first, even when the POI editor returns early, so SaveNext can register the
            // chunk again.
            this.registeredToSave = false;
            // The POI editor keeps its work only as the template it saves when it is left.
            if (this.world.gameMode == CCraftingDead.EGameMode.EditorPoi)
                return;
            // The last argument is true in every mode except the map editor.
            if (this.saveAdditive)
                this.storage.SaveChunkAdditive(this.world.worldName, this, this.world.gameMode != CCraftingDead.EGameMode.EditorMap);
            else
                this.storage.SaveChunk(this.position, this, this.world.worldName, this.world.gameMode != CCraftingDead.EGameMode.EditorMap);
        }
    }
}
