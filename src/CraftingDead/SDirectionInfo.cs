/*
 * Carries the rotation state of one block: which way it faces, which texture side is in use, and
 * its tilt about X and Z. CBlock rotates offsets, face corners and model vertices with it.
 */
namespace CraftingDead {
    /*
    This struct holds information about block and texture rotation.
    */
    public struct SDirectionInfo {
        public EDirection blockDirection;
        public EDirection textureDirection;
        public ERotation blockRotationX;
        public ERotation blockRotationZ;

        /// <summary>
        /// Facing Default, texture side Default, no tilt.
        /// </summary>
        public static readonly SDirectionInfo defaultDirection = new SDirectionInfo(EDirection.Default, ERotation.R0, ERotation.R0);

        public SDirectionInfo(EDirection pBlockDirection, EDirection pTextureDirection) :
            this(pBlockDirection, pTextureDirection, ERotation.R0, ERotation.R0) { }
        /// <summary>
        /// Leaves textureDirection as Default; CBlock sets it per face while building geometry.
        /// </summary>
        public SDirectionInfo(EDirection pBlockDirection, ERotation pBlockRotationX, ERotation pBlockRotationZ) :
            this(pBlockDirection, EDirection.Default, pBlockRotationX, pBlockRotationZ) { }
        public SDirectionInfo(EDirection pBlockDirection, EDirection pTextureDirection, ERotation pBlockRotationX, ERotation pBlockRotationZ) {
            this.blockDirection = pBlockDirection;
            this.textureDirection = pTextureDirection;
            this.blockRotationX = pBlockRotationX;
            this.blockRotationZ = pBlockRotationZ;
        }
    }

}
