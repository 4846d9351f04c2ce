using System;

namespace CraftingDead
{
    /// <summary>
    /// A POI template from Resources/POIData. _k[0] and _k[1] are the template's min and max
    /// corners (x and z); from index 2 on, _k holds block offsets from the anchor, the ground
    /// block under the POI, and _v the blocks.
    /// </summary>
    [Serializable]
    public class CSerializedPoi : IJsonSerialized
    {
        public CPosition3[] _k;
        public SBlockInfo[] _v;
    }
}
