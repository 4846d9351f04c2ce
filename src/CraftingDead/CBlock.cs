/*
 * Holds one cell of a chunk and turns it into geometry, colliders and damage state. SetBlock looks
 * up the per-type data, picks a damage handler and, for model types, the model component.
 * SetMultiObject then links the extra cells of a multi-cell model to a parent, whose damage
 * handler, texture and empty-space flag they report. SetBlockData appends this cell's triangles to
 * the chunk's CMeshData, either as cube faces culled against neighbours or from the model mesh,
 * and adds a box collider to the chunk object. GetDamage and Remove hand a destroyed cell back to
 * the chunk.
 */
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CBlock : IDamageable {
        /// <summary>
        /// Model component taken from the type's prefab in SetBlock or given through SetGameObject;
        /// when set on a cell with no parent, SetBlockData uses its mesh instead of cube faces.
        /// </summary>
        public CGameObjectComponent gameObjectComponent;
        /// <summary>
        /// Collider added to the chunk's GameObject by CreateBoxCollider; kept so SetEmpty can
        /// destroy it and SetBlockData does not add a second one on a rebuild.
        /// </summary>
        protected BoxCollider boxCollider;
        /// <summary>
        /// Links to the parent and next cell when this cell belongs to a multi-cell model; null for
        /// a standalone block.
        /// </summary>
        protected CMultipleBlocksData multipleBlocks;
        public readonly CChunk chunk;
        /// <summary>
        /// Coordinates inside the chunk; they give localPosition and, with the chunk transform,
        /// globalPosition.
        /// </summary>
        public readonly short x;
        public readonly short y;
        public readonly short z;
        /// <summary>
        /// EBlockType.None marks an empty cell, which is what empty and nonEmpty test.
        /// </summary>
        public EBlockType type;
        public CBlockDataBase blockData;
        /// <summary>
        /// Rotation used for neighbour offsets, face corners and model vertices; CreateGraphicsData
        /// overwrites its textureDirection with each face it emits, so after a cube rebuild it
        /// holds the side of the last face emitted.
        /// </summary>
        public SDirectionInfo directions;

        public CBlock(CChunk pChunk, short x, short y, short z) {
            this.chunk = pChunk;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        #region Getters
        public SBlockInfo blockInfo {
            get {
                // Builds a new value on each read.
                return new SBlockInfo(this);
            }
        }

        public Vector3 localPosition {
            get {
                return new Vector3(x, y, z);
            }
        }

        public Vector3 globalPosition {
            get {
                // Adds the cell coordinates to the chunk's world position, so cell (1,2,3) in a
                // chunk at (16,0,32) is at (17,2,35).
                return chunk.transform.position + new Vector3(x, y, z);
            }
        }

        public CBlock parentBlock {
            get {
                return multipleBlocks == null ? null : multipleBlocks.parentBlock;
            }
        }

        public CBlock nextBlock {
            get {
                return multipleBlocks == null ? null : multipleBlocks.nextBlock;
            }
        }

        private CDamageHandlerBase _damageHandler;
        /// <summary>
        /// Cells of a multi-cell model defer to their parent's handler, walking up if that parent
        /// has its own parent, so a hit on any cell counts against one shared handler; the setter
        /// writes only this cell's own field.
        /// </summary>
        public CDamageHandlerBase damageHandler {
            get {
                if (parentBlock != null) {
                    return parentBlock.damageHandler;
                }
                return _damageHandler;
            }
            private set {
                _damageHandler = value;
            }
        }

        public bool dead {
            get {
                return this.damageHandler.dead;
            }
        }

        /* Get whether this block does not contain data */
        public bool empty {
            get {
                return type == EBlockType.None;
            }
        }

        /* Get whether this block contains data */
        public bool nonEmpty {
            get {
                return type != EBlockType.None;
            }
        }

        /* get whether this block has any marked empty spaces */
        public bool hasEmptySpaces {
            get {
                // A model part answers with its parent's flag, so a neighbour check against any
                // cell of a model sees the model's own flag.
                if (parentBlock != null) {
                    return parentBlock.blockData.hasEmptySpaces;
                }
                return blockData.hasEmptySpaces;
            }
        }

        public Texture texture {
            get {
                // Same delegation as hasEmptySpaces: each cell of a model reports its parent's
                // texture.
                if (parentBlock != null) {
                    return parentBlock.texture;
                }
                return blockData.texture;
            }
        }
        #endregion

        // Description:
        // Set as empty block.
        public void SetEmpty() {
            // Only the collider component is destroyed; the model component is just no longer
            // referenced by this cell.
            if (boxCollider.IsNotNull()) {
                GameObject.Destroy(boxCollider);
                boxCollider = null;
            }
            if (gameObjectComponent.IsNotNull()) {
                gameObjectComponent = null;
            }
            type = EBlockType.None;
            blockData = null;
            damageHandler = null;
        }

        // Description:
        // Set block.
        public void SetBlock(EBlockType pBlockType, ref SDirectionInfo pDirections) {
            // The type overload below never reads directions, so the value stored here is what
            // later geometry builds use.
            directions = pDirections;
            SetBlock(pBlockType);
        }

        /// <summary>
        /// Because this clears multipleBlocks, SetMultiObject has to run after SetBlock for each
        /// cell of a multi-cell model or the links are lost.
        /// </summary>
        public void SetBlock(EBlockType pBlockType) {
            type = pBlockType;
            // A removed model leaves its links on the cell; the new block is not part of it.
            multipleBlocks = null;
            blockData = CConfigBlocks.GetBlockData(pBlockType);

            if (CConfigBlocks.HasBlockGameobjectModel(pBlockType)) {
                // Types with a prefab model are expected to carry CGameObjectBlockData; the
                // component is read from that prefab.
                GameObject modelGO = (blockData as CGameObjectBlockData).gameObject;
                gameObjectComponent = modelGO.GetComponent<CGameObjectComponent>();
            }

            // A new handler starts from the type's endurance, so setting a cell again resets its
            // damage; any damage type other than wood or hard gets the soft handler.
            switch (CConfigBlocks.GetDamageType(pBlockType)) {
            case EDamageType.DamageWood:
                damageHandler = new CDamageWoodHandler(blockData.endurance);
                break;
            case EDamageType.DamageHard:
                damageHandler = new CDamageHardHandler(blockData.endurance);
                break;
            default:    // EDamageType.DamageSoft
                damageHandler = new CDamageSoftHandler(blockData.endurance);
                break;
            }
        }

        // Description:
        // Set game object component.
        // Input:
        // * pGameObject -> Game object component.
        public void SetGameObject(CGameObjectComponent pGameObject) {
            gameObjectComponent = pGameObject;
        }


        #region Multi Blocks
        // Description:
        // Set multi object
        // Input:
        // * pParent -> Parent block.
        public void SetMultiObject(CBlock pParent, CBlock pNext) {
            // Each call makes a new link object; pParent is the cell whose handler, texture and
            // empty-space flag this cell will report, pNext the next cell of the same model.
            multipleBlocks = new CMultipleBlocksData(pParent, pNext);
        }
        #endregion


        #region Interactions
        // Description:
        // Get damage.
        // Input:
        // * pDamageInfo -> Damage info.
        // Output:
        // Return TRUE when the block dead else return FALSE.
        public bool GetDamage(DamageInfo pDamageInfo) {
            // Indestructible types ignore the hit; this reads this cell's own data, not the
            // parent's.
            if (this.blockData.isIndestructible) {
                return false;
            }
            // Outside survival mode any hit kills at once; in survival the handler accumulates
            // damage until it reports dead.
            if (MonoSingleton<CInGameController>.Instance.gameMode != CCraftingDead.EGameMode.SurvivalMode) {
                this.damageHandler.Die();
            } else {
                this.damageHandler.Damage(pDamageInfo);
            }
            // For a model part the handler is the parent's, so the hit that finishes the shared
            // handler removes this cell's position, with PlayerOrNPC as the source.
            if (this.damageHandler.dead) {
                Remove(ESource.PlayerOrNPC);
                return true;
            }
            return false;
        }

        // Description:
        // Remove block.
        public void Remove(ESource pSource) {
            // The cell does not clear itself; it asks its chunk to remove the block at its local
            // position.
            this.chunk.RemoveBlock(localPosition, pSource);
        }
        #endregion


        // Description:
        // Set block data.
        // Input:
        // * pMeshData -> Mesh data reference
        // * pExistNeighbours -> If true, neighbour id exist
        public void SetBlockData(CMeshData pMeshData, SNeighboursInfo pExistNeighbours) {
            // Three paths: a model part adds no geometry, only a trigger box when the parent's
            // type wants one; a model cell places or imports its model; a plain cell builds cube
            // faces.
            if (this.parentBlock != null) {
                if (this.parentBlock.blockData.hasBoxCollider && boxCollider.IsNull()) {
                    CreateBoxCollider(true);
                }
            } else if (gameObjectComponent.IsNotNull()) {
                if (this.blockData.category == EBlockCategory.Weapon) {
                    // Weapons keep their own GameObject, moved under the chunk on the chunk's
                    // layer; worldPositionStays false keeps the local position set next relative
                    // to the chunk, and nothing is merged into the mesh.
                    gameObjectComponent.gameObject.layer = chunk.gameObject.layer;
                    gameObjectComponent.transform.SetParent(chunk.transform, false);
                    gameObjectComponent.transform.localPosition = localPosition;
                } else {
                    // Other models are merged into the chunk mesh; their box collider is a trigger
                    // when the model also feeds the mesh collider and a solid box otherwise.
                    bool hasMeshCollider = this.blockData.hasMeshCollider;
                    ImportDataFromModel(pMeshData, hasMeshCollider);
                    // Creating Box Collider
                    if (this.blockData.hasBoxCollider && boxCollider.IsNull()) {
                        CreateBoxCollider(hasMeshCollider);
                    }
                }
            } else { // No gameobject component, compute geometry.
                CreateGraphicsData(pMeshData, pExistNeighbours);
                // Creating Box Collider
                if (this.blockData.hasBoxCollider && boxCollider.IsNull()) {
                    CreateBoxCollider(true);
                }
            }
        }

        // Description:
        // Set block geometry data
        // Input:
        // * pMeshData -> Mesh data reference
        // * pExistNeighbours -> If true, neighbour id exist
        void CreateGraphicsData(CMeshData pMeshData, SNeighboursInfo pExistNeighbours) {
            bool hasMeshCollider = this.blockData.hasMeshCollider;
            CBlockDataBase blockData = this.blockData;
            if (blockData == null) {
                return;
            }
            // Each face is skipped when this block has no empty spaces and the neighbour one step
            // along the rotated offset exists, is not empty, has no empty spaces and is not water
            // unless this block is water too. Stone under dirt hides its up face, stone under
            // water still draws it, water under water hides it. A face that is not hidden is drawn
            // only when its pExistNeighbours flag is true.
            bool hasEmptySpaces = this.hasEmptySpaces;
            bool isWater = (this.type == EBlockType.Water01);
            CPosition3 position = localPosition;
            // pos is the centre handed to the emitters; position is the same cell as a CPosition3
            // for neighbour lookups.
            Vector3 pos = new Vector3(x, y, z);
            CBlock b;
            if (!hasEmptySpaces && (b = chunk.GetBlock(position + CUtility.Rotate(0, 1, 0, ref directions), true)) != null && !b.empty && !b.hasEmptySpaces && (isWater || b.type != EBlockType.Water01)) {
            } else if (pExistNeighbours.up) {
                // textureDirection is set before each call so the emitter knows its side; with
                // same collider geometry one call writes collider data too, otherwise the visual
                // call gets false and the matching Collider method adds the collider face.
                directions.textureDirection = EDirection.Up;
                if (blockData.hasSameColliderGeometry) {
                    blockData.FaceDataUp(pos, pMeshData, ref directions, hasMeshCollider);
                } else {
                    blockData.FaceDataUp(pos, pMeshData, ref directions, false);
                    blockData.FaceDataUpCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }

            // 2) Check down face
            if (!hasEmptySpaces && (b = chunk.GetBlock(position + CUtility.Rotate(0, -1, 0, ref directions), true)) != null && !b.empty && !b.hasEmptySpaces && (isWater || b.type != EBlockType.Water01)) {
            } else if (pExistNeighbours.down) {
                directions.textureDirection = EDirection.Down;
                if (blockData.hasSameColliderGeometry) {
                    blockData.FaceDataDown(pos, pMeshData, ref directions, hasMeshCollider);
                } else {
                    blockData.FaceDataDown(pos, pMeshData, ref directions, false);
                    blockData.FaceDataDownCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }

            // 3) Check north face
            if (!hasEmptySpaces && (b = chunk.GetBlock(position + CUtility.Rotate(0, 0, -1, ref directions), true)) != null && !b.empty && !b.hasEmptySpaces && (isWater || b.type != EBlockType.Water01)) {
            } else if (pExistNeighbours.forward) {
                // North is the -z side with the forward flag and Front side; south is +z with
                // back, east +x with right, west -x with left.
                directions.textureDirection = EDirection.Front;
                if (blockData.hasSameColliderGeometry) {
                    blockData.FaceDataNorth(pos, pMeshData, ref directions, hasMeshCollider);
                } else {
                    blockData.FaceDataNorth(pos, pMeshData, ref directions, false);
                    blockData.FaceDataNorthCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }

            // 4) Check south face
            if (!hasEmptySpaces && (b = chunk.GetBlock(position + CUtility.Rotate(0, 0, 1, ref directions), true)) != null && !b.empty && !b.hasEmptySpaces && (isWater || b.type != EBlockType.Water01)) {
            } else if (pExistNeighbours.back) {
                directions.textureDirection = EDirection.Back;
                if (blockData.hasSameColliderGeometry) {
                    blockData.FaceDataSouth(pos, pMeshData, ref directions, hasMeshCollider);
                } else {
                    blockData.FaceDataSouth(pos, pMeshData, ref directions, false);
                    blockData.FaceDataSouthCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }

            // 5) Check east face
            if (!hasEmptySpaces && (b = chunk.GetBlock(position + CUtility.Rotate(1, 0, 0, ref directions), true)) != null && !b.empty && !b.hasEmptySpaces && (isWater || b.type != EBlockType.Water01)) {
            } else if (pExistNeighbours.right) {
                directions.textureDirection = EDirection.Right;
                if (blockData.hasSameColliderGeometry) {
                    blockData.FaceDataEast(pos, pMeshData, ref directions, hasMeshCollider);
                } else {
                    blockData.FaceDataEast(pos, pMeshData, ref directions, false);
                    blockData.FaceDataEastCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }

            // 6) Check west face
            if (!hasEmptySpaces && (b = chunk.GetBlock(position + CUtility.Rotate(-1, 0, 0, ref directions), true)) != null && !b.empty && !b.hasEmptySpaces && (isWater || b.type != EBlockType.Water01)) {
            } else if (pExistNeighbours.left) {
                directions.textureDirection = EDirection.Left;
                if (blockData.hasSameColliderGeometry) {
                    blockData.FaceDataWest(pos, pMeshData, ref directions, hasMeshCollider);
                } else {
                    blockData.FaceDataWest(pos, pMeshData, ref directions, false);
                    blockData.FaceDataWestCollider(pos, pMeshData, ref directions, hasMeshCollider);
                }
            }
            // Blocks with empty spaces never cull and always get the four diagonal faces; the base
            // class versions of these add nothing.
            if (hasEmptySpaces) {
                blockData.FaceDataLeftFrontDiagonal(pos, pMeshData, ref directions, hasMeshCollider);
                blockData.FaceDataLeftBackDiagonal(pos, pMeshData, ref directions, hasMeshCollider);
                blockData.FaceDataRightFrontDiagonal(pos, pMeshData, ref directions, hasMeshCollider);
                blockData.FaceDataRightBackDiagonal(pos, pMeshData, ref directions, hasMeshCollider);
            }
        }

        // Description:
        // Extract data of mesh, collider and position from the game object model.
        // Input:
        // * pMeshData -> Mesh data reference.
        void ImportDataFromModel(CMeshData pMeshData, bool pHasMeshCollider) {
            // Appends the model mesh after moving each vertex into this cell: torch tilt or
            // open-door swing first, then a Y rotation from textureDirection about the origin,
            // then the block rotation, the offset and the local position.
            Mesh mesh = gameObjectComponent.sharedMesh;
            Vector3[] modelVertices = mesh.vertices;
            List<Vector3> vertices = pMeshData.vertices;
            Vector3 localPosition = this.localPosition;
            int numVertices = modelVertices.Length;
            int[] modelTriangles = mesh.triangles;
            List<int> triangles = pMeshData.triangles;
            // Counts are taken before appending so model indices can be shifted past what is
            // already there: with 24 vertices present, model index 3 becomes 27. The collider list
            // is counted on its own because it only grows when mesh colliders are on.
            int addedVerticesEnd = pMeshData.vertices.Count;
            int addedColVerticesEnd = pMeshData.colVertices.Count;
            int index;
            int numTriangles = modelTriangles.Length;
            bool isDoorOpen = false;
            switch (type) {
            case EBlockType.Door01:
            case EBlockType.Door02:
                // Door state is looked up in the world by global position, local plus chunk
                // position.
                isDoorOpen = MonoSingleton<CInGameController>.Instance.world.IsDoorOpen(localPosition + chunk.transform.position);
                break;
            }

            // For side-facing textures the prefab offset swaps x and z, negated when the block
            // faces front or back: (0.1, 0, 0.3) becomes (0.3, 0, 0.1) or (-0.3, 0, -0.1);
            // ComputeOffset then turns it again by blockDirection.
            Vector3 offset = gameObjectComponent.posOffset;
            switch (directions.textureDirection) {
            case EDirection.Left:
            case EDirection.Right:
                switch (directions.blockDirection) {
                case EDirection.Left:
                case EDirection.Right:
                    offset = new Vector3(offset.z, offset.y, offset.x);
                    break;
                case EDirection.Front:
                case EDirection.Back:
                    offset = new Vector3(-offset.z, offset.y, -offset.x);
                    break;
                }
                break;
            }

            for (int i = 0; i < numVertices; i++) {
                Vector3 pos = modelVertices[i];
                switch (type) {
                // A tilted torch shifts a quarter unit: tilt about Z moves it along x, tilt about
                // X along z, with R45 and R315 going opposite ways.
                case EBlockType.Torch:
                    switch (directions.blockRotationZ) {
                    case ERotation.R45:
                        pos = pos + new Vector3(0.25f, 0, 0);
                        break;
                    case ERotation.R315:
                        pos = pos + new Vector3(-0.25f, 0, 0);
                        break;
                    }
                    switch (directions.blockRotationX) {
                    case ERotation.R45:
                        pos = pos + new Vector3(0, 0, -0.25f);
                        break;
                    case ERotation.R315:
                        pos = pos + new Vector3(0, 0, 0.25f);
                        break;
                    }
                    break;
                case EBlockType.Door01:
                case EBlockType.Door02:
                    CGameObjectDoor door = (CGameObjectDoor)gameObjectComponent;
                    // An open door turns each vertex about the door pivot by rotateYPlus90 in the
                    // block's frame, with front and left facings using the opposite sign to back
                    // and right.
                    if (door != null && isDoorOpen) {
                        switch (directions.textureDirection) {
                        case EDirection.Front:
                        case EDirection.Left:
                            pos = CUtility.RotatePointAroundPivot(modelVertices[i], door.pivot, CUtility.Rotate(CUtility.rotateYPlus90, ref directions));
                            break;
                        case EDirection.Back:
                        case EDirection.Right:
                            pos = CUtility.RotatePointAroundPivot(modelVertices[i], door.pivot, CUtility.Rotate(-CUtility.rotateYPlus90, ref directions));
                            break;
                        }
                    }
                    break;
                }
                pos = CUtility.RotatePointAroundPivot(pos, Vector3X.zero, new Vector3(0, CUtility.ConvertDirectionIntoFloat(directions.textureDirection), 0));
                pos = CUtility.Rotate(pos, ref directions) + ComputeOffset(offset, directions.blockDirection) + localPosition;
                vertices.Add(pos);
                if (pHasMeshCollider) {
                    // Collider vertices are the same transformed positions, so the mesh collider
                    // matches the visible model.
                    pMeshData.colVertices.Add(pos);
                }
            }

            for (int ti = 0; ti < numTriangles; ti++) {
                index = modelTriangles[ti];
                triangles.Add(index + addedVerticesEnd);
                if (pHasMeshCollider) {
                    pMeshData.colTriangles.Add(index + addedColVerticesEnd);
                }
            }
            // UVs for all model vertices go in at once in model order, matching the vertices added
            // above.
            pMeshData.AddAllUvs(mesh.uv, false);
        }

        /// <summary>
        /// Turns a model offset by facing: Left gives (-z, y, -x), Right (z, y, x), Back the
        /// negation, anything else unchanged; (1, 0, 2) facing Left becomes (-2, 0, -1).
        /// </summary>
        Vector3 ComputeOffset(Vector3 pOffset, EDirection pDirection) {
            switch (pDirection) {
            case EDirection.Left:
                return new Vector3(-pOffset.z, pOffset.y, -pOffset.x);
            case EDirection.Right:
                return new Vector3(pOffset.z, pOffset.y, pOffset.x);
            case EDirection.Back:
                return -pOffset;
            default:
                return pOffset;
            }
        }

        void CreateBoxCollider(bool pHasTrigger) {
            // A unit box on the chunk's GameObject, so many cell colliders share one object;
            // center is in that object's local space, which puts the box on this cell.
            BoxCollider boxCollider = chunk.gameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = pHasTrigger;
            boxCollider.size = Vector3X.one;
            boxCollider.center = localPosition;
            this.boxCollider = boxCollider;
        }
    }
}
