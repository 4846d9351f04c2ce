namespace CraftingDead
{
    /// <summary>
    /// Layer numbers: Unity's built-in Ignore Raycast and the game's NPC layer.
    /// </summary>
    public static class Layer
    {
        public const int IgnoreRaycast = 2;
        public const int NPC = 8;
    }
}
