/*
 * Block data for blocks shown through a prefab rather than generated faces. The constructor loads
 * the prefab from Resources under Prefabs/, records the cells the block covers and which one is
 * the main cell, and uses the prefab name as spriteName. Texture and sprite come from the sprite
 * cache on first read.
 */
using UnityEngine;
using CraftingDead;

namespace CraftingDead
{
    public class CGameObjectBlockData : CBlockDataBase
    {
        private CPosition2 texturePos;
        private CPosition2 spritePos;
        /// <summary>
        /// Cells the block covers; the constructor stores the caller's array reference.
        /// </summary>
        public readonly CPosition3[] blockPositions;
        public readonly CPosition3 mainBlockPosition;


        /// <summary>
        /// Sprite position comes before texture position here, the reverse of the texture block
        /// classes. Resources.Load gives null when no prefab matches the name. pMainBlockIndex must
        /// be a valid index into pBlockPositions, or the array read throws.
        /// </summary>
        public CGameObjectBlockData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pPrefabName, SBlockInfo pBlockInfo, CPosition3[] pBlockPositions, int pMainBlockIndex = 0)
        {
            spritePos = pSpritePos;
            texturePos = pTexturePos;
            gameObject = Resources.Load<GameObject>("Prefabs/" + pPrefabName);
            endurance = pBlockInfo.endurance;
            hasBoxCollider = pBlockInfo.hasBoxCollider;
            hasMeshCollider = pBlockInfo.hasMeshCollider;
            hasSameColliderGeometry = pBlockInfo.hasSameColliderGeometry;
            hasEmptySpaces = pBlockInfo.transparent;

            range = pBlockInfo.range;

            blockPositions = pBlockPositions;

            mainBlockPosition = blockPositions[pMainBlockIndex];

            spriteName = pPrefabName;
        }

        /// <summary>
        /// Single-cell form: the block covers only CPosition3.zero, which also becomes
        /// mainBlockPosition through the default index 0.
        /// </summary>
        public CGameObjectBlockData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pPrefabName, SBlockInfo pBlockInfo) :
            this(pSpritePos, pTexturePos, pPrefabName, pBlockInfo, new CPosition3[] { CPosition3.zero })
        {
        }

        public GameObject gameObject { get; private set; }

        private Rect texRect
        {
            get
            {
                Vector2 minPos = new Vector2(texturePos.x * C_TILE_SIZE, texturePos.y * C_TILE_SIZE);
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
                if (_texture == null)
                {
                    // GetTexture gets an extra true here, which the texture block classes leave
                    // out; the result is cached after the first read.
                    _texture = CInGameController.Instance.spriteCache.GetTexture(texRect, true);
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
        /// Returns texturePos for every direction.
        /// </summary>
        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            return texturePos;
        }
    }
}
