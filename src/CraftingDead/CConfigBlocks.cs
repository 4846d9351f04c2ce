using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// The block registry: every type's shared block data, material and weapon damage. The data
    /// loads prefabs, so it is built on first use, on the main thread. Atlas tiles are
    /// placeholders: each texture and icon takes the next tile of the 16 by 16 grid.
    /// </summary>
    public static class CConfigBlocks
    {
        /// <summary>
        /// Rare blocks of the stone layer with their chance per stone cell; stone fills the rest.
        /// </summary>
        public static readonly Dictionary<EBlockType, float> blocksGeneratorData = new Dictionary<EBlockType, float>(new EBlockTypeComparer())
        {
            { EBlockType.GrayBrick, 0.04f },
            { EBlockType.Dirt, 0.04f },
            { EBlockType.Flint, 0.02f },
            { EBlockType.MossyBrick, 0.02f },
        };

        /// <summary>
        /// The hand-held tools; they make up the Weapon category.
        /// </summary>
        private static readonly Dictionary<EBlockType, DamageInfo> weaponsDamage = new Dictionary<EBlockType, DamageInfo>(new EBlockTypeComparer())
        {
            { EBlockType.Knife, new DamageInfo(5, EWeaponType.Sharp, 2) },
            { EBlockType.StoneAxe, new DamageInfo(8, EWeaponType.Axe, 3) },
            { EBlockType.StonePickAxe, new DamageInfo(8, EWeaponType.Pickaxe, 2) },
            { EBlockType.StoneShovel, new DamageInfo(8, EWeaponType.Shovel, 2) },
            { EBlockType.StoneHammer, new DamageInfo(10, EWeaponType.Hammer, 4) },
        };

        private static Dictionary<EBlockType, CBlockDataBase> blocksData;
        private static Dictionary<EBlockType, EDamageType> damageTypes;
        private static int nextTile;

        #region Queries
        /// <summary>
        /// Null for None and for Default, the empty hotbar slot, which leaves the hand empty.
        /// </summary>
        public static CBlockDataBase GetBlockData(EBlockType pType)
        {
            CBlockDataBase data;
            Build().TryGetValue(pType, out data);
            return data;
        }

        public static bool HasBlockGameobjectModel(EBlockType pType)
        {
            return GetBlockData(pType) is CGameObjectBlockData;
        }

        public static EBlockCategory GetBlockCategory(EBlockType pType)
        {
            return weaponsDamage.ContainsKey(pType) ? EBlockCategory.Weapon : EBlockCategory.Block;
        }

        public static EDamageType GetDamageType(EBlockType pType)
        {
            Build();
            EDamageType damageType;
            return damageTypes.TryGetValue(pType, out damageType) ? damageType : EDamageType.DamageSoft;
        }

        /// <summary>
        /// A copy the caller may change. Spikes hurt whoever steps on them; any other block hits
        /// like a bare hand.
        /// </summary>
        public static DamageInfo GetWeaponDamageInfo(EBlockType pType)
        {
            DamageInfo damageInfo;
            if (weaponsDamage.TryGetValue(pType, out damageInfo))
            {
                return damageInfo;
            }
            return pType == EBlockType.WoodSpikes ? new DamageInfo(10, EWeaponType.Sharp) : new DamageInfo(1, EWeaponType.Hand);
        }

        /// <summary>
        /// Yaw of a model facing pDirection, the same as CUtility.ConvertDirectionIntoFloat.
        /// </summary>
        public static float GetAngleFromDirection(EDirection pDirection)
        {
            return CUtility.ConvertDirectionIntoFloat(pDirection);
        }
        #endregion

        #region Data
        private static Dictionary<EBlockType, CBlockDataBase> Build()
        {
            if (blocksData != null)
            {
                return blocksData;
            }
            blocksData = new Dictionary<EBlockType, CBlockDataBase>(new EBlockTypeComparer());
            damageTypes = new Dictionary<EBlockType, EDamageType>(new EBlockTypeComparer());
            EDamageType soft = EDamageType.DamageSoft, wood = EDamageType.DamageWood, hard = EDamageType.DamageHard;

            Add(EBlockType.Placeholder, soft, new CEmptyBlockData());

            Cube(EBlockType.Stones, hard, Solid(20));
            Cube(EBlockType.Ground, soft, Solid(5));
            Cube(EBlockType.Dirt, soft, Solid(5));
            Add(EBlockType.Grass, soft, new C3TexturesBlockData(Tile(), Tile(), Tile(), Tile(), Solid(6)));
            foreach (EBlockType type in new[] { EBlockType.Oak, EBlockType.BigOak, EBlockType.Birch, EBlockType.TreeJungle, EBlockType.Spruce,
                EBlockType.LogOak, EBlockType.LogBigOak, EBlockType.LogBirch, EBlockType.LogJungle, EBlockType.LogSpruce, EBlockType.Bookshelf })
            {
                Add(type, wood, new C3TexturesBlockData(Tile(), Tile(), Tile(), Tile(), Solid(15)));
            }
            foreach (EBlockType type in new[] { EBlockType.PlankOak, EBlockType.PlankBigOak, EBlockType.PlankBirch, EBlockType.PlankJungle, EBlockType.PlankSpruce })
            {
                Cube(type, wood, Solid(10));
            }
            foreach (EBlockType type in new[] { EBlockType.GrayBrick, EBlockType.GreyBrick, EBlockType.BrownBrick, EBlockType.MossyBrick, EBlockType.RedBrick, EBlockType.HalfStone, EBlockType.Flint })
            {
                Cube(type, hard, Solid(25));
            }

            // See-through blocks draw every face and let their neighbours draw theirs.
            foreach (EBlockType type in new[] { EBlockType.Leafs1, EBlockType.Leafs2, EBlockType.Leafs3 })
            {
                Cube(type, soft, new CBlockDataBase.SBlockInfo(2, true, true, false, true, 3, true));
            }
            Cube(EBlockType.Glass, hard, new CBlockDataBase.SBlockInfo(3, true, true, false, true, 3, true));
            Cube(EBlockType.Water01, soft, new CBlockDataBase.SBlockInfo(1, false, true, false, true, 3, true));
            // Plants are walked through; their trigger box still lets the hand aim at them.
            foreach (EBlockType type in new[] { EBlockType.Bush, EBlockType.Mushroom, EBlockType.Deadbush, EBlockType.MushroomBrown, EBlockType.MushroomRed,
                EBlockType.SaplingOak, EBlockType.WheatStage4, EBlockType.WheatStage6, EBlockType.WheatStage7, EBlockType.Rose, EBlockType.Flower })
            {
                Cube(type, soft, new CBlockDataBase.SBlockInfo(1, false, true, true, true, 3, true));
            }

            // Stairs collide as a ramp, not as steps.
            foreach (EBlockType type in new[] { EBlockType.StairStone, EBlockType.StairBigOak, EBlockType.StairBrick, EBlockType.StairBirch, EBlockType.StairMossy })
            {
                bool isWood = type == EBlockType.StairBigOak || type == EBlockType.StairBirch;
                Add(type, isWood ? wood : hard, new C1StairTextureBlockData(Tile(), Tile(), new CBlockDataBase.SBlockInfo(20, true, false)));
            }
            Add(EBlockType.Chest, wood, new C2TexturesBlockData(Tile(), Tile(), Tile(), Solid(10)));
            Add(EBlockType.Furnace, hard, new C4TexturesBlockData(Tile(), Tile(), Tile(), Tile(), Tile(), Solid(20)));
            Add(EBlockType.CraftingTable, wood, new C6TexturesBlockData(Tile(), Tile(), Tile(), Tile(), Tile(), Tile(), Tile(), Solid(10)));

            // Model blocks: the sprite tile comes first here. Doors stand two cells high, the bed
            // lies two cells long.
            CPosition3[] doorCells = { CPosition3.zero, CPosition3.up };
            Add(EBlockType.Door01, wood, new CGameObjectDoorData(Tile(), Tile(), "Door01", Model(10), doorCells));
            Add(EBlockType.Door02, wood, new CGameObjectDoorData(Tile(), Tile(), "Door02", Model(10), doorCells));
            Add(EBlockType.Bed, wood, new CGameObjectBlockData(Tile(), Tile(), "Bed", Model(10), new[] { CPosition3.zero, CPosition3.back }));
            Add(EBlockType.Fence01, wood, new CGameObjectFenceData(Tile(), Tile(), "Fence01_NoSide", "Fence01_OneSide", "Fence01_TwoSide",
                "Fence01_ThreeSide", "Fence01_FourSide", "Fence01_TwoSide90", Model(8)));
            Add(EBlockType.Torch, wood, new CGameObjectTorchData(Tile(), Tile(), "Torch", Model(1)));
            Add(EBlockType.WoodLadder, wood, new CGameObjectBlockData(Tile(), Tile(), "WoodLadder", Model(5)));
            // Spikes are stood on: a solid box (no mesh collider makes the box solid).
            Add(EBlockType.WoodSpikes, wood, new CGameObjectBlockData(Tile(), Tile(), "WoodSpikes", new CBlockDataBase.SBlockInfo(10, false, true, true, true)));
            // Weapons are only held; CBlock shows a placed one as its own object.
            foreach (EBlockType type in weaponsDamage.Keys)
            {
                Add(type, soft, new CGameObjectBlockData(Tile(), Tile(), type.ToString(), new CBlockDataBase.SBlockInfo(1, false, true, false, true, 3.5f)));
            }
            return blocksData;
        }

        private static void Add(EBlockType pType, EDamageType pDamageType, CBlockDataBase pData)
        {
            pData.SetType(pType);
            blocksData.Add(pType, pData);
            damageTypes.Add(pType, pDamageType);
        }

        private static void Cube(EBlockType pType, EDamageType pDamageType, CBlockDataBase.SBlockInfo pInfo)
        {
            Add(pType, pDamageType, new C1TextureBlockData(Tile(), Tile(), pInfo));
        }

        private static CBlockDataBase.SBlockInfo Solid(short pEndurance)
        {
            return new CBlockDataBase.SBlockInfo(pEndurance, true);
        }

        /// <summary>
        /// A model leaves room around it and has a trigger box for aiming; its own mesh collides.
        /// </summary>
        private static CBlockDataBase.SBlockInfo Model(short pEndurance)
        {
            return new CBlockDataBase.SBlockInfo(pEndurance, true, true, true, true);
        }

        private static CPosition2 Tile()
        {
            int tile = nextTile++;
            return new CPosition2(tile % 16, tile / 16);
        }
        #endregion
    }
}
