/*
 * Six per-side flags that gate face output: CBlock draws a face that survives neighbour culling
 * only when the flag for that side is true.
 */
namespace CraftingDead {
    public struct SNeighboursInfo {
        public bool left;
        public bool right;
        public bool up;
        public bool down;
        public bool forward;
        public bool back;

        /// <summary>
        /// Every side allowed.
        /// </summary>
        public static readonly SNeighboursInfo defaultValues = new SNeighboursInfo(true, true, true, true, true, true);

        public SNeighboursInfo(bool pExist) : this(pExist, pExist, pExist, pExist, pExist, pExist) {

        }

        public SNeighboursInfo(bool pLeft, bool pRight, bool pUp, bool pDown, bool pForward, bool pBack) {
            this.left = pLeft;
            this.right = pRight;
            this.up = pUp;
            this.down = pDown;
            this.forward = pForward;
            this.back = pBack;
        }

        /// <summary>
        /// Sets all six sides in place, as the one-argument constructor does for a new value.
        /// </summary>
        public void SetFlag(bool pFlag) {
            left = pFlag;
            right = pFlag;
            up = pFlag;
            down = pFlag;
            forward = pFlag;
            back = pFlag;
        }
    }
}
