using System;

namespace CraftingDead
{
    /// <summary>
    /// Block sides and facings: Front is -z, Back +z, Left -x, Right +x. Default is no facing.
    /// </summary>
    public enum EDirection
    {
        Default, Front, Back, Left, Right, Up, Down
    }

    /// <summary>
    /// A turn in degrees; the value is the angle.
    /// </summary>
    public enum ERotation
    {
        R0 = 0, R45 = 45, R90 = 90, R180 = 180, R270 = 270, R315 = 315
    }

    /// <summary>
    /// Who places or removes a block.
    /// </summary>
    public enum ESource
    {
        PlayerOrNPC, DiskLoader, InitLoader, WorldGenerator, ChunkRecycler,
        PoiGenerator, TreeGenerator, BushGenerator, RareBlocksGenerator
    }

    [Flags]
    public enum EBlockCategory
    {
        Block = 1 << 0,
        Weapon = 1 << 1
    }

    /// <summary>
    /// A block's material, which picks its damage handler.
    /// </summary>
    public enum EDamageType
    {
        DamageSoft, DamageWood, DamageHard
    }

    public enum EWeaponType
    {
        Hand, Shovel, Axe, Pickaxe, Hammer, Sharp
    }

    /// <summary>
    /// The names are also the prefab names under Resources/Prefabs/NPC.
    /// </summary>
    public enum ENpcType
    {
        Zombie, ZombieFatBoy, Sheep
    }

    public enum ECraftingTab
    {
        Block, Weapon, Other, Favorite
    }

    public enum ECraftingSource
    {
        None, Furnace, CraftingTable
    }

    public enum EBiomeType
    {
        Field
    }

    public enum ETerrainType
    {
        Dynamic, Plain
    }
}
