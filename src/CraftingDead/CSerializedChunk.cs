using System;
using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// A chunk file: chunk-local positions k and their blocks v, paired by index. A save takes it
    /// from the chunk when it is queued, as the chunk may be emptied or reused before a storage
    /// thread writes it.
    /// </summary>
    [Serializable]
    public class CSerializedChunk : IJsonSerialized
    {
        public CPosition3[] k;
        public SBlockInfo[] v;

        public CSerializedChunk()
        {
        }

        public CSerializedChunk(Dictionary<CPosition3, CBlock> pBlocks)
        {
            Dictionary<CPosition3, SBlockInfo> blocks = new Dictionary<CPosition3, SBlockInfo>(new CPosition3Comparer());
            foreach (KeyValuePair<CPosition3, CBlock> pair in pBlocks)
            {
                // A model block rebuilds its placeholder cells when it is loaded, so they are not
                // stored.
                if (pair.Value.type != EBlockType.Placeholder)
                {
                    blocks[pair.Key] = pair.Value.blockInfo;
                }
            }
            this.Set(blocks);
        }

        /// <summary>
        /// Merges the chunk's blocks over the ones read from its file.
        /// </summary>
        public void Add(CSerializedChunk pChunk)
        {
            Dictionary<CPosition3, SBlockInfo> merged = new Dictionary<CPosition3, SBlockInfo>(new CPosition3Comparer());
            for (int i = 0; i < this.k.Length; i++)
            {
                merged[this.k[i]] = this.v[i];
            }
            for (int i = 0; i < pChunk.k.Length; i++)
            {
                merged[pChunk.k[i]] = pChunk.v[i];
            }
            this.Set(merged);
        }

        private void Set(Dictionary<CPosition3, SBlockInfo> pBlocks)
        {
            this.k = new CPosition3[pBlocks.Count];
            this.v = new SBlockInfo[pBlocks.Count];
            pBlocks.Keys.CopyTo(this.k, 0);
            pBlocks.Values.CopyTo(this.v, 0);
        }
    }
}
