/*
 * Full-cube block data with its own atlas tile for each of the six directions Up, Down, Front,
 * Back, Left and Right. TexturePosition maps a direction to its tile. The texture and sprite
 * properties turn the front tile and the sprite tile into rects and fetch them once from the
 * in-game sprite cache.
 */
using UnityEngine;

namespace CraftingDead
{
    public sealed class C6TexturesBlockData : CFullBlockData
    {
        private CPosition2 upTex;
        private CPosition2 downTex;
        private CPosition2 frontTex;
        private CPosition2 backTex;
        private CPosition2 rightTex;
        private CPosition2 leftTex;
        private CPosition2 spritePos;

        /// <summary>
        /// Left comes before right in the arguments, though the fields list rightTex first. Both
        /// are CPosition2, so swapping them at a call site still compiles.
        /// </summary>
        public C6TexturesBlockData(CPosition2 pUpTex, CPosition2 pDownTex, 
            CPosition2 pFrontTex, CPosition2 pBackTex, CPosition2 pLeftTex,
            CPosition2 pRightTex, CPosition2 pSpritePos, SBlockInfo pBlockInfo)
        {
            upTex = pUpTex;
            downTex = pDownTex;
            frontTex = pFrontTex;
            backTex = pBackTex;
            leftTex = pLeftTex;
            rightTex = pRightTex;
            spritePos = pSpritePos;

            // Block settings are copied from pBlockInfo; its transparent flag becomes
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
        /// Each of the six named directions has its own case. Any other EDirection value leaves the
        /// switch and gets default(CPosition2).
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

                case EDirection.Back:
                    return backTex;

                case EDirection.Left:
                    return leftTex;

                case EDirection.Right:
                    return rightTex;
            }
            return default(CPosition2);
        }
    }
}
