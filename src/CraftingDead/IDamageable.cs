namespace CraftingDead
{
    /// <summary>
    /// Anything that takes hits: blocks, NPCs and the player.
    /// </summary>
    public interface IDamageable
    {
        bool dead { get; }

        /// <summary>
        /// Returns true when the hit leaves it dead.
        /// </summary>
        bool GetDamage(DamageInfo pDamageInfo);
    }
}
