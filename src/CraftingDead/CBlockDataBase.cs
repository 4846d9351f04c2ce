/*
 * Per-type block settings that CBlock reads when it builds geometry, colliders and damage
 * handlers, plus the face emitters it calls. Each emitter is virtual and empty here, so a subtype
 * adds geometry only for the faces it overrides. SBlockInfo bundles the settings handed to a
 * constructor, with defaults for all but endurance and the mesh-collider flag.
 */
using UnityEngine;

namespace CraftingDead {
    public abstract partial class CBlockDataBase {
        public EBlockType type;
        public EBlockCategory category;
        public string blockName;
        public bool isIndestructible;
        /// <summary>
        /// Starting value for the damage handler CBlock creates in SetBlock.
        /// </summary>
        public short endurance;
        /// <summary>
        /// When true, CBlock never culls this type's faces against neighbours and also emits the
        /// four diagonal faces.
        /// </summary>
        public bool hasEmptySpaces;
        public bool hasBoxCollider;
        public bool hasMeshCollider;
        /// <summary>
        /// When true each face call writes visual and collider data together; when false CBlock
        /// calls the visual face with collider output off and then the matching Collider method.
        /// </summary>
        public bool hasSameColliderGeometry;
        /// <summary>
        /// Passed by CFullBlockData to the mesh calls with each quad and its UVs.
        /// </summary>
        public bool containsAlpha;
        public float range;
        public string spriteName;
        protected Sprite _sprite;
        protected Texture _texture;

        public abstract Sprite sprite {
            get;
        }

        public abstract Texture texture {
            get;
        }

        public struct SBlockInfo {
            public short endurance;
            public bool hasBoxCollider;
            public bool hasMeshCollider;
            public bool hasSameColliderGeometry;
            public bool transparent;
            public bool containsAlpha;
            public float range;

            /// <summary>
            /// Defaults give the same collider geometry, no box collider, not transparent, range 3
            /// and no alpha; new SBlockInfo(10, true) has endurance 10 and a mesh collider with
            /// everything else at its default.
            /// </summary>
            public SBlockInfo(short pEndurance, bool pHasMeshCollider, bool pHasSameColliderGeometry = true, bool pHasBoxCollider = false, bool pTransparent = false, float pRange = 3, bool pContainsAlpha = false) {
                this.endurance = pEndurance;
                this.hasMeshCollider = pHasMeshCollider;
                this.hasSameColliderGeometry = pHasSameColliderGeometry;
                this.hasBoxCollider = pHasBoxCollider;
                this.transparent = pTransparent;
                this.containsAlpha = pContainsAlpha;
                this.range = pRange;
            }
        }

        #region Decorators
        /// <summary>
        /// Sets category from the config along with type, so use this rather than assigning type to
        /// keep the two in step.
        /// </summary>
        public void SetType(EBlockType pType) {
            type = pType;
            category = CConfigBlocks.GetBlockCategory(pType);
        }

        // Face functions
        public virtual void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataLeftFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataLeftBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataRightFrontDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataRightBackDiagonal(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        /// <summary>
        /// CBlock calls these only when hasSameColliderGeometry is false, passing the block's
        /// hasMeshCollider flag as pGenerateColliders.
        /// </summary>
        public virtual void FaceDataUpCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataDownCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataNorthCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataSouthCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataEastCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        public virtual void FaceDataWestCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Each concrete type gives the texture cell used for a face direction.
        /// </summary>
        protected abstract CPosition2 TexturePosition(EDirection pDirection);
        #endregion
    }
}
