/*
 * Plain value types for points of interest: a pair of minimum and maximum positions, and a biome,
 * name and probability per entry.
 */
using UnityEngine;


namespace CraftingDead
{
    public struct SPoiPosInfo 
    {
        /// <summary>
        /// Equal to default(SPoiPosInfo), so both limits hold CPosition2's default value.
        /// </summary>
        public static readonly SPoiPosInfo empty = default(SPoiPosInfo);
        public CPosition2 limitMin;
        public CPosition2 limitMax;

        public SPoiPosInfo(CPosition2 pLimitMin, CPosition2 pLimitMax) 
        {
            limitMin = pLimitMin;
            limitMax = pLimitMax;
        }
    }

    public struct SPoiInfo 
    {
        public EBiomeType biome;
        public string name;
        public float probability;

        public SPoiInfo(EBiomeType pBiomeType, string pName, float pProbability) 
        {
            biome = pBiomeType;
            name = pName;
            probability = pProbability;
        }
    }
}
