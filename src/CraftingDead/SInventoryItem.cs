using System;

namespace CraftingDead
{
    /// <summary>
    /// One inventory stack; inBottomBar marks an item placed in the hotbar.
    /// </summary>
    [Serializable]
    public struct SInventoryItem
    {
        public int amount;
        public bool inBottomBar;

        public SInventoryItem(int pAmount)
        {
            this.amount = pAmount;
            this.inBottomBar = false;
        }
    }
}
