/*
 * Model data for torch blocks: it adds a rotation vector, started at zero, to the model-block
 * settings.
 */
using UnityEngine;

namespace CraftingDead {
    public sealed class CGameObjectTorchData : CGameObjectBlockData {
        public Vector3 rotation;

        public CGameObjectTorchData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pPrefabName,
            CBlockDataBase.SBlockInfo pBlockInfo, CPosition3[] pBlockPositions, int pMainBlockIndex = 0)
            : base(pSpritePos, pTexturePos, pPrefabName, pBlockInfo, pBlockPositions, pMainBlockIndex) {
            rotation = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Single-cell form: passes one block position at the origin and main index 0.
        /// </summary>
        public CGameObjectTorchData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pPrefabName, CBlockDataBase.SBlockInfo pBlockInfo)
            : this(pSpritePos, pTexturePos, pPrefabName, pBlockInfo,
                new CPosition3[1] { CPosition3.zero }) {
        }
    }
}
