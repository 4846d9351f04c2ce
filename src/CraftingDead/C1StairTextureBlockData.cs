/*
 * Builds the mesh of a stair-shaped block from one atlas tile, because TexturePosition returns the
 * same tile for every direction. Each FaceData method adds quads through
 * CMeshData.AddVerticesAndTriangles. Each quad's corners are offsets in the range -0.5..0.5 around
 * pos, passed through CUtility.Rotate with the shared SDirectionInfo. Each quad's four UVs are
 * added before the next quad starts. The visible faces trace a two-step profile: a half-depth
 * upper tread, a riser and a lower tread. The collider methods instead add one sloped quad with
 * triangular sides, and texture and sprite are fetched from the in-game sprite cache the first
 * time they are read.
 */
using UnityEngine;
using SolvoTix;

namespace CraftingDead

{
    /// <summary>
    /// Unlike the full-cube block classes, it extends CBlockDataBase and supplies the geometry of
    /// all six faces itself.
    /// </summary>
    public sealed class C1StairTextureBlockData : CBlockDataBase
    {
        /// <summary>
        /// Atlas tile, in tile units, used for every face direction and for the cached texture; it
        /// becomes a rect only when multiplied by C_TILE_SIZE in texRect.
        /// </summary>
        private CPosition2 texPos;
        /// <summary>
        /// Atlas tile, in tile units, for the sprite; turned into a rect by spriteRect.
        /// </summary>
        private CPosition2 spritePos;

        /// <summary>
        /// Copies the block settings out of pBlockInfo; its transparent flag is stored as
        /// hasEmptySpaces. Both tile positions are kept as given and are only turned into rects
        /// when texture or sprite is first read.
        /// </summary>
        public C1StairTextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            texPos = pTexPos;
            spritePos = pSpritePos;
            endurance = pBlockInfo.endurance;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;

            range = pBlockInfo.range;
        }

        /// <summary>
        /// One tile of the atlas. For texPos (2, 3) the rect starts at (2 × C_TILE_SIZE, 3 ×
        /// C_TILE_SIZE) and is C_TILE_SIZE wide and high.
        /// </summary>
        private Rect texRect
        {
            get
            {
                Vector2 minPos = new Vector2(texPos.x * C_TILE_SIZE, texPos.y * C_TILE_SIZE);
                return new Rect(minPos, Vector2.one * C_TILE_SIZE);
            }
        }

        /// <summary>
        /// Same tile-to-rect mapping as texRect, applied to spritePos.
        /// </summary>
        private Rect spriteRect
        {
            get
            {
                Vector2 minPos = new Vector2(spritePos.x * C_TILE_SIZE, spritePos.y * C_TILE_SIZE);
                return new Rect(minPos, Vector2.one * C_TILE_SIZE);
            }
        }

        public override Texture texture
        {
            get
            {
                // Fetched once and then kept in _texture, so later reads skip the cache lookup;
                // the first read needs CInGameController.Instance to exist.
                if (_texture == null)
                {
                    _texture = CInGameController.Instance.spriteCache.GetTexture(texRect);
                }
                return _texture;
            }
        }

        public override Sprite sprite
        {
            get
            {
                // Same lazy fetch as texture, keyed by spriteRect and kept in _sprite.
                if (_sprite == null)
                {
                    _sprite = CInGameController.Instance.spriteCache.GetSprite(spriteRect);
                }

                return _sprite;
            }
        }

        /// <summary>
        /// Any direction maps to the single tile, so a lookup by face direction cannot pick a
        /// different part of the atlas.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texPos;
        }

        /// <summary>
        /// Top of the stair, built from three quads in this order: the upper tread at y = 0.5 over
        /// z = 0..0.5, the riser at z = 0 over y = 0..0.5, and the lower tread at y = 0 over z =
        /// -0.5..0.
        /// </summary>
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, -0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, -0f, ref pDirections), 
                pGenerateColliders,
                containsAlpha);


            // Each quad's UVs are added right after its vertices so the UV list stays in step with
            // the vertex list. This upper tread picks its half-tile UVs with EDirection.Down
            // instead of the block's texture direction.
            Vector2 uv1, uv2, uv3, uv4;
            FaceHalfHorizontalUVs(EDirection.Down, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);

            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, 0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, 0f, ref pDirections),
                pGenerateColliders,
                containsAlpha);


            // The riser uses half-horizontal UVs with the extra flag set to true; the lower tread
            // below leaves it out.
            FaceHalfHorizontalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, true);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);

            // Lower tread, at the block's mid height over the half of the cell nearer z = -0.5.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha);


            FaceHalfHorizontalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);

        }

        /// <summary>
        /// Bottom is one full quad at y = -0.5, with full-tile UVs chosen by EDirection.Down.
        /// </summary>
        public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections), 
                pGenerateColliders,
                containsAlpha);


            Vector2 uv1, uv2, uv3, uv4;
            FaceUVs(EDirection.Down, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);

        }

        /// <summary>
        /// North side at z = -0.5 only covers y = -0.5..0, the part under the lower tread. It takes
        /// half-vertical UVs with the flag set to true.
        /// </summary>
        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections), 
                pGenerateColliders,
                containsAlpha);


            Vector2 uv1, uv2, uv3, uv4;
            FaceHalfVerticalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, true);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);


        }

        /// <summary>
        /// East side at x = 0.5 follows the stair profile in two quads. The first is a full-height
        /// strip over z = 0..0.5 under the upper tread. The second is a quarter over y = -0.5..0
        /// and z = -0.5..0 under the lower tread.
        /// </summary>
        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections), 
                pGenerateColliders,
                containsAlpha);


            Vector2 uv1, uv2, uv3, uv4;
            FaceHalfHorizontalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, true);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);

            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0f, 0f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0f, ref pDirections), 
                pGenerateColliders,
                containsAlpha);


            // Quarter-tile UVs for the lower part, with the two flags false and true.
            FaceQuarterUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, false,true);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }

        /// <summary>
        /// South side at z = 0.5 is the full-height face of the stair: one full quad with full-tile
        /// UVs in the block's texture direction.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections), 
                pGenerateColliders,
                containsAlpha);


            Vector2 uv1, uv2, uv3, uv4;
            FaceUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }

        /// <summary>
        /// West side mirrors East at x = -0.5 with the same two quads, listed in a different corner
        /// order. Its upper strip passes false to FaceHalfHorizontalUVs, where East passes true.
        /// </summary>
        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections), 
                pGenerateColliders,
                containsAlpha);


            Vector2 uv1, uv2, uv3, uv4;
            FaceHalfHorizontalUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, false);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);

            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0f, 0f, ref pDirections), 
                pGenerateColliders,
                containsAlpha);


            FaceQuarterUVs(pDirections.textureDirection, out uv1, out uv2, out uv3, out uv4, false,true);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }

        /// <summary>
        /// The collider top is one slanted quad running from the top edge at z = 0.5 down to the
        /// bottom edge at z = -0.5, so collisions meet a ramp rather than steps. Collider calls add
        /// no UVs and pass a trailing false.
        /// </summary>
        public override void FaceDataUpCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                false);



        }

        /// <summary>
        /// Collider bottom uses the same corners as the visible bottom quad.
        /// </summary>
        public override void FaceDataDownCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                false);

        }

        /// <summary>
        /// Collider south side is the full quad at z = 0.5, with the same corners as FaceDataSouth.
        /// </summary>
        public override void FaceDataSouthCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                false);

        }

        /// <summary>
        /// Collider east side is one triangle under the ramp, with corners (0.5, -0.5, 0.5), (0.5,
        /// -0.5, -0.5) and (0.5, 0.5, 0.5), added through the three-point AddVerticesAndTriangles
        /// call.
        /// </summary>
        public override void FaceDataEastCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                false);

        }

        /// <summary>
        /// Collider west triangle mirrors the east one at x = -0.5, with its corners listed in a
        /// different order.
        /// </summary>
        public override void FaceDataWestCollider(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders)
        {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders,
                containsAlpha,
                false);

        }
    }
}
