/*
 * Full-cube block data with separate atlas tiles for Up, Down and Front, and one tile shared by
 * the remaining directions. TexturePosition makes the choice by direction. The cached texture is
 * built from the front tile and the sprite from its own tile, both fetched on first read from the
 * in-game sprite cache.
 */
using UnityEngine;

namespace CraftingDead

{
    public sealed class C4TexturesBlockData : CFullBlockData
    {
        private CPosition2 upTex;
        private CPosition2 downTex;
        private CPosition2 frontTex;
        /// <summary>
        /// Shared by Back, Left, Right and any other direction not matched in TexturePosition.
        /// </summary>
        private CPosition2 sideTex;
        private CPosition2 spritePos;

        /// <summary>
        /// Argument order is up, down, front, side, which differs from the field order. Swapping
        /// pDownTex and pFrontTex at a call site would not fail to compile.
        /// </summary>
        public C4TexturesBlockData(CPosition2 pUpTex, CPosition2 pDownTex, CPosition2 pFrontTex, CPosition2 pSideTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            upTex = pUpTex;
            downTex = pDownTex;
            frontTex = pFrontTex;
            sideTex = pSideTex;
            spritePos = pSpritePos;
            // The remaining settings are copied from pBlockInfo; its transparent flag becomes
            // hasEmptySpaces.
            endurance = pBlockInfo.endurance;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;
            containsAlpha = pBlockInfo.containsAlpha;

            range = pBlockInfo.range;
        }

        private Rect texRect
        {
            get
            {
                // Built from frontTex, so the texture property shows the front face.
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
                // Fetched once from the sprite cache and then kept in _texture.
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
        /// Checked in the order Up, Down, Front; anything else, such as Back, Left or Right, gets
        /// sideTex.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            switch (pDirection)
            {
                case EDirection.Up:
                    return upTex;

                case EDirection.Down:
                    return downTex;

                case EDirection.Front:
                    return frontTex;

                default:
                    return sideTex;
            }
        }
    }
}
