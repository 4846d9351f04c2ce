/*
 * Prefab-backed block data for a fence that holds six prefab variants, named for no side through
 * four sides plus a 90-degree two-side form. The pNoSide prefab is also passed to the base
 * constructor, so it serves as gameObject too.
 */
using UnityEngine;
using CraftingDead;

namespace CraftingDead
{
    public sealed class CGameObjectFenceData : CGameObjectBlockData
    {
        /// <summary>
        /// Each name is loaded from Resources under Prefabs/ and its CGameObjectComponent is taken.
        /// A name that loads nothing leaves a null reference and the GetComponent call throws, so
        /// all six prefabs must exist.
        /// </summary>
        public CGameObjectFenceData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pNoSide, string pOneSide, string pTwoSides, string pThreeSides, string pFourSides, string pTwoSides90, SBlockInfo pBlockInfo, CPosition3[] pBlockPositions, int pMainBlockIndex = 0) :
            base(pSpritePos, pTexturePos, pNoSide, pBlockInfo, pBlockPositions, pMainBlockIndex)
        {
            NoSide          = Resources.Load<GameObject>("Prefabs/" + pNoSide)      .GetComponent<CGameObjectComponent>();
            OneSide         = Resources.Load<GameObject>("Prefabs/" + pOneSide)     .GetComponent<CGameObjectComponent>();
            TwoSide         = Resources.Load<GameObject>("Prefabs/" + pTwoSides)     .GetComponent<CGameObjectComponent>();
            ThreeSide       = Resources.Load<GameObject>("Prefabs/" + pThreeSides)   .GetComponent<CGameObjectComponent>();
            FourSide        = Resources.Load<GameObject>("Prefabs/" + pFourSides)    .GetComponent<CGameObjectComponent>();
            TwoSide90       = Resources.Load<GameObject>("Prefabs/" + pTwoSides90)   .GetComponent<CGameObjectComponent>();
        }

        /// <summary>
        /// Single-cell form, covering only CPosition3.zero.
        /// </summary>
        public CGameObjectFenceData(CPosition2 pSpritePos, CPosition2 pTexturePos, string pNoSide, string pOneSide, string pTwoSides, string pThreeSides, string pFourSides, string pTwoSides90, SBlockInfo pBlockInfo) :
            this(pSpritePos, pTexturePos, pNoSide, pOneSide, pTwoSides, pThreeSides, pFourSides, pTwoSides90, pBlockInfo, new CPosition3[] { CPosition3.zero })
        {
        }

        public CGameObjectComponent NoSide { get; private set; }


        public CGameObjectComponent OneSide { get; private set; }


        public CGameObjectComponent TwoSide { get; private set; }


        public CGameObjectComponent ThreeSide { get; private set; }

        public CGameObjectComponent FourSide { get; private set; }

        /// <summary>
        /// Variant loaded from pTwoSides90.
        /// </summary>
        public CGameObjectComponent TwoSide90 { get; private set; }
    }
}
