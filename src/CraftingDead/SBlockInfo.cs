using System;

namespace CraftingDead
{
    /// <summary>
    /// One block as saved in chunk files and POI templates: type, facing and tilts. The short
    /// field names keep the files small.
    /// </summary>
    [Serializable]
    public struct SBlockInfo
    {
        public EBlockType t;
        public EDirection f;
        public ERotation x;
        public ERotation z;

        public SBlockInfo(CBlock pBlock)
        {
            this.t = pBlock.type;
            this.f = pBlock.directions.blockDirection;
            this.x = pBlock.directions.blockRotationX;
            this.z = pBlock.directions.blockRotationZ;
        }
    }
}
