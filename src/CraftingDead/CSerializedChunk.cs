using System;
using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// A chunk file: chunk-local positions k and their blocks v, paired by index. It is built and
    /// merged on storage threads, so it reads only the blocks' plain fields.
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
            this.Set(new Dictionary<CPosition3, SBlockInfo>(new CPosition3Comparer()), pBlocks);
        }

        /// <summary>
        /// Merges the chunk's current blocks over the ones read from its file.
        /// </summary>
        public void Add(Dictionary<CPosition3, CBlock> pBlocks)
        {
            Dictionary<CPosition3, SBlockInfo> merged = new Dictionary<CPosition3, SBlockInfo>(new CPosition3Comparer());
            for (int i = 0; i < this.k.Length; i++)
            {
                merged[this.k[i]] = this.v[i];
            }
            this.Set(merged, pBlocks);
        }

        private void Set(Dictionary<CPosition3, SBlockInfo> pMerged, Dictionary<CPosition3, CBlock> pBlocks)
        {
            foreach (KeyValuePair<CPosition3, CBlock> pair in pBlocks)
            {
                // A model block rebuilds its placeholder cells when it is loaded, so they are not
                // stored.
                if (pair.Value.type != EBlockType.Placeholder)
                {
                    pMerged[pair.Key] = pair.Value.blockInfo;
                }
            }
            this.k = new CPosition3[pMerged.Count];
            this.v = new SBlockInfo[pMerged.Count];
            pMerged.Keys.CopyTo(this.k, 0);
            pMerged.Values.CopyTo(this.v, 0);
        }
    }
}
