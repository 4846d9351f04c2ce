using System;
using Random = UnityEngine.Random;

namespace CraftingDead
{
    /// <summary>
    /// The POI templates, each with its biome and its chance per placement try. Every name has a
    /// template in Resources/POIData.
    /// </summary>
    public static class CConfigTerrain
    {
        private static readonly SPoiInfo[] pois =
        {
            new SPoiInfo(EBiomeType.Field, "House01", 0.1f),
        };

        /// <summary>
        /// One roll over the biome's chances; null when it falls past them all.
        /// </summary>
        public static string GetRandomPoi(EBiomeType pBiome)
        {
            float random = Random.value;
            float total = 0;
            foreach (SPoiInfo poi in pois)
            {
                if (poi.biome == pBiome)
                {
                    total += poi.probability;
                    if (random < total)
                    {
                        return poi.name;
                    }
                }
            }
            return null;
        }

        public static string[] GetAllPoiNames()
        {
            return Array.ConvertAll(pois, poi => poi.name);
        }
    }
}
