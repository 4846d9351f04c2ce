/*
 * Prefab-backed block data that adds an isOpen flag, starting as false; both constructors mirror
 * those of CGameObjectBlockData.
 */
using UnityEngine;
using CraftingDead;

namespace CraftingDead
{
    public sealed class CGameObjectDoorData : CGameObjectBlockData
    {
        /// <summary>
        /// Public and writable; nothing in this class changes it after the constructor sets it.
        /// </summary>
        public bool isOpen;

        public CGameObjectDoorData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pPrefabName, SBlockInfo pBlockInfo, CPosition3[] pBlockPositions, int pMainBlockIndex = 0) :
            base(pSpritePos, pTexturePos, pPrefabName, pBlockInfo, pBlockPositions, pMainBlockIndex)
        {
            isOpen = false;
        }

        public CGameObjectDoorData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pPrefabName, SBlockInfo pBlockInfo) :
            this(pSpritePos, pTexturePos, pPrefabName, pBlockInfo, new CPosition3[] { CPosition3.zero })
        {
        }

    }
}
