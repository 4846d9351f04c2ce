/*
 * Full-cube block data with one atlas tile for the Front face and another for all remaining
 * directions, plus its own sprite tile. TexturePosition picks between the two face tiles for the
 * base class. The texture and sprite properties turn the front tile and the sprite tile into rects
 * and fetch them once from the in-game sprite cache.
 */
using UnityEngine;

namespace CraftingDead

{
    public sealed class C2TexturesBlockData : CFullBlockData
    {
        /// <summary>
        /// Tile used for EDirection.Front only.
        /// </summary>
        private CPosition2 frontTex;
        /// <summary>
        /// Tile used for every direction other than Front.
        /// </summary>
        private CPosition2 otherTex;
        private CPosition2 spritePos;

        /// <summary>
        /// The transparent flag in pBlockInfo is stored as hasEmptySpaces.
        /// </summary>
        public C2TexturesBlockData(CPosition2 pFrontTex, CPosition2 pOtherTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            frontTex = pFrontTex;
            otherTex = pOtherTex;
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
        /// Built from frontTex, so the cached texture shows the front tile, not otherTex.
        /// </summary>
        private Rect texRect
        {
            get
            {
                Vector2 minPos = new Vector2(frontTex.x * C_TILE_SIZE, frontTex.y * C_TILE_SIZE);
                return new Rect(minPos, Vector2.one * C_TILE_SIZE);
            }
        }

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
                // Fetched on first read and kept, so later reads skip the sprite cache.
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
                if (_sprite == null)
                {
                    _sprite = CInGameController.Instance.spriteCache.GetSprite(spriteRect);
                }

                return _sprite;
            }
        }

        /// <summary>
        /// Only EDirection.Front selects frontTex; Up, Down and every other value fall through to
        /// otherTex.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            if (pDirection == EDirection.Front)
            {
                return frontTex;
            }

            return otherTex;
        }
    }
}
