namespace CraftingDead {
    /// <summary>
    /// Fixed link from one part to its parent and to the part above it.
    /// </summary>
    public class CMultipleBlocksData {
        public CMultipleBlocksData(CBlock pParent, CBlock pNext) {
            this.parentBlock = pParent;
            this.nextBlock = pNext;
        }

        /* Parent block. */
        public CBlock parentBlock { get; private set; }
        /* Next block from this block up. */
        public CBlock nextBlock { get; private set; }
    }
}
