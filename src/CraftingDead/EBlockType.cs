namespace CraftingDead
{
    /// <summary>
    /// Block and item types. The numbers are stored in saves, POI templates and the NPC prefabs'
    /// rewards; no two names share a number.
    /// </summary>
    public enum EBlockType
    {
        None,
        // A cell taken by a model block's other parts.
        Placeholder,
        // An empty hotbar slot.
        Default,
        Stones, Ground, Grass, Dirt,
        Oak, BigOak, Birch, TreeJungle, Spruce,
        LogOak, LogBigOak, LogBirch, LogJungle, LogSpruce,
        Leafs1, Leafs2, Leafs3,
        PlankOak, PlankBigOak, PlankBirch, PlankJungle, PlankSpruce,
        GrayBrick, GreyBrick, BrownBrick, MossyBrick, RedBrick,
        StairStone, StairBigOak, StairBrick, StairBirch, StairMossy,
        HalfStone, Glass, Flint, Water01,
        Bush, Mushroom, Deadbush, MushroomBrown, MushroomRed, SaplingOak,
        WheatStage4, WheatStage6, WheatStage7, Rose, Flower,
        Chest, CraftingTable, Furnace, Bookshelf,
        Door01, Door02, Bed,
        Fence01, Torch, WoodLadder, WoodSpikes,
        Knife, StoneAxe, StonePickAxe, StoneShovel, StoneHammer
    }
}
