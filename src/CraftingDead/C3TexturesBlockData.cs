/*
 * Full-cube block data that picks an atlas tile by face direction: one for Up, one for Down and
 * one shared by every other direction. TexturePosition makes that choice for the base class. The
 * texture and sprite properties are fetched once from the in-game sprite cache, using the side
 * tile and the sprite tile.
 */
using UnityEngine;

namespace CraftingDead

{
    public sealed class C3TexturesBlockData : CFullBlockData
    {
        private CPosition2 upTex;
        private CPosition2 sideTex;
        private CPosition2 downTex;
        private CPosition2 spritePos;

        /// <summary>
        /// Argument order is up, side, down. In C4TexturesBlockData the down tile comes second, so
        /// the two constructors are easy to mix up.
        /// </summary>
        public C3TexturesBlockData(CPosition2 pUpTex, CPosition2 pSideTex, CPosition2 pDownTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            upTex = pUpTex;
            sideTex = pSideTex;
            downTex = pDownTex;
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
        /// Uses sideTex, so the cached texture shows the side face rather than the top.
        /// </summary>
        private Rect texRect
        {
            get
            {
                Vector2 minPos = new Vector2(sideTex.x * C_TILE_SIZE, sideTex.y * C_TILE_SIZE);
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
                // Fetched on first read and kept; the first read needs CInGameController.Instance.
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
        /// Any direction other than Up and Down, including Front and Back, maps to sideTex.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            switch (pDirection)
            {
                case EDirection.Up:
                    return upTex;

                case EDirection.Down:
                    return downTex;

                default:
                    return sideTex;
            }
        }
    }
}
