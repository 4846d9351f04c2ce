/*
 * Names the crafting recipes; each value is its declaration position counted from zero, so Glass01
 * is 0 and Fence01, the last, is 31.
 */
namespace CraftingDead
{
    /// <summary>
    /// Crafting recipes, keyed in CConfigCrafting.
    /// </summary>
    public enum ECraftingCombo
    {
        Glass01, Glass02,
        PlankWood01, PlankWood02, PlankWood03, PlankWood04, PlankWood05,
        PlankBirch01, PlankBigOak01, PlankSpruce01, PlankOak01, PlankJungle01,
        StoneBrick01,
        /// <summary>
        /// These names match EBlockType members, but that is a separate type whose numbers differ.
        /// </summary>
        StairStone01, StairBigOak, StairStoneBrick, StairBirch, StairMossy,
        HalfStone01,
        StoneShovel01, StoneAxe01, StonePickAxe01, StoneHammer01, WoodSpikes01,
        Bed01, Door01, Door02,
        CraftingTable, Furnace, Bookshelf, WoodLadder, Fence01
    }
}
