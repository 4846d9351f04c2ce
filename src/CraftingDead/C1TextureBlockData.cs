/*
 * Full-cube block data in which every face and the cached texture use one atlas tile, with a
 * separate tile for the sprite. The cube geometry comes from CFullBlockData, and this class
 * supplies only the tile lookup and the lazily fetched graphics.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class C1TextureBlockData : CFullBlockData
    {
        private CPosition2 texPos;
        private CPosition2 spritePos;

        /// <summary>
        /// Copies the block settings from pBlockInfo, storing its transparent flag as
        /// hasEmptySpaces.
        /// </summary>
        public C1TextureBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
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
        /// For texPos (1, 4) this is the tile starting at (1 × C_TILE_SIZE, 4 × C_TILE_SIZE), one
        /// tile wide and high.
        /// </summary>
        private Rect texRect
        {
            get
            {
                Vector2 minPos = new Vector2(texPos.x * C_TILE_SIZE, texPos.y * C_TILE_SIZE);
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
                // Looked up once from the in-game sprite cache and then kept; the first read needs
                // CInGameController.Instance.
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
        /// Returns texPos whatever the direction.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texPos;
        }
    }
}
