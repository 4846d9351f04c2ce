/*
 * Produces terrain heights in two ways. DiamondSquareGrid builds a whole square height map by
 * midpoint displacement: it sets the four corners at random within the range, then halves the step
 * on each pass. Each pass sets cell centres to the mean of the four corners plus noise, then edge
 * midpoints to the mean of their neighbouring samples plus noise, and the noise shrinks with the
 * step. CDynamicTerrainGenerator instead computes the height of any column directly from Perlin
 * noise, so the same x and z always give the same height without a stored grid.
 */
using System;
using UnityEngine;


namespace CraftingDead
{
    using UnityRandom = UnityEngine.Random;

    /// <summary>
    /// Класс для генерации террайна
    /// </summary>
    public class CDiamondTerrainGenerator
    {
        public static float[][] DiamondSquareGrid(int pWorldSize)
        {
            float noiseMultiplier = 6;
            // The upper bound is the larger of a tenth of the world size and the configured
            // maximum, plus one; a world size of 257 gives 25 against the configured value.
            int max = Mathf.Max(pWorldSize / 10, CConfigGame.World.C_GEN_MAX_HEIGHT) + 1;
            return DiamondSquareGrid(pWorldSize, CConfigGame.World.C_GEN_MIN_HEIGHT, max, noiseMultiplier);
        }

        public static float[][] DiamondSquareGrid(int pWorldSize, float pMin, float pMax, float pNoise)
        {
            // Every cell is reached when pWorldSize is a power of two plus one; for example, 257
            // gives N = 256 and steps 256, 128, ..., 2.
            int N = pWorldSize - 1;
            if (pMin >= pMax)
            {
                // Returns null for an empty or inverted range, so callers must check the result.
                return null;
            }

            float[][] output = new float[pWorldSize][];
            for (int i = 0; i < pWorldSize; i++)
            {
                output[i] = new float[pWorldSize];
            }

            output[0][0] = UnityRandom.Range(pMin, pMax);
            output[N][0] = UnityRandom.Range(pMin, pMax);
            output[0][N] = UnityRandom.Range(pMin, pMax);
            output[N][N] = UnityRandom.Range(pMin, pMax);

            float tl, tr, bl, br, t, b, l, r, c;

            for (int stepSize = N; stepSize > 1; stepSize /= 2)
            {
                // Noise falls linearly with the step: at step N it is (max - min) * noise, and at
                // step N/2 it is half that.
                float randomRangeFactor = (pMax - pMin) * pNoise * ((float)stepSize / N);

                // Diamond step: each cell's centre becomes the mean of its four corners plus
                // noise.
                for (int y = 0; y < N; y += stepSize)
                {
                    for (int x = 0; x < N; x += stepSize)
                    {
                        tl = output[x][y];
                        tr = output[x + stepSize][y];
                        bl = output[x][y + stepSize];
                        br = output[x + stepSize][y + stepSize];

                        c = (tl + tr + bl + br) / 4;
                        float rand = UnityRandom.Range(-randomRangeFactor, randomRangeFactor);
                        output[x + (stepSize / 2)][y + (stepSize / 2)] = c + rand;
                    }
                }

                // Square step: for each cell, sets the midpoints of its four edges from the
                // corners, the centre and, where there is one, the centre of the neighbouring
                // cell.
                for (int y = 0; y < N; y += stepSize)
                {
                    for (int x = 0; x < N; x += stepSize)
                    {
                        tl = output[x][y];
                        tr = output[x + stepSize][y];
                        bl = output[x][y + stepSize];
                        br = output[x + stepSize][y + stepSize];

                        c = output[x + (stepSize / 2)][y + (stepSize / 2)];

                        // On the grid border there is no neighbouring centre, so only three
                        // samples are averaged.
                        t = y <= 0 ? (tl + tr + c) / 3 : (tl + tr + c + output[x + (stepSize / 2)][y - (stepSize / 2)]) / 4;

                        l = x <= 0 ? (tl + bl + c) / 3 : (tl + bl + c + output[x - (stepSize / 2)][y + (stepSize / 2)]) / 4;

                        // Edges shared by two cells are written by both, and the later cell's
                        // value stays.
                        r = (x + stepSize >= N) ? (tr + br + c) / 3 : (tr + br + c + output[x + stepSize + (stepSize / 2)][y + (stepSize / 2)]) / 4;
                        b = (y + stepSize >= N) ? (bl + br + c) / 3 : (bl + br + c + output[x + (stepSize / 2)][y + stepSize + (stepSize / 2)]) / 4;

                        output[x + (stepSize / 2)][y] = t + UnityRandom.Range(-randomRangeFactor, randomRangeFactor);
                        output[x][y + (stepSize / 2)] = l + UnityRandom.Range(-randomRangeFactor, randomRangeFactor);
                        output[x + stepSize][y + (stepSize / 2)] = r + UnityRandom.Range(-randomRangeFactor, randomRangeFactor);
                        output[x + (stepSize / 2)][y + stepSize] = b + UnityRandom.Range(-randomRangeFactor, randomRangeFactor);
                    }
                }
            }
            return output;
        }
    }


    public class CDynamicTerrainGenerator
    {
        /// <summary>
        /// Neighbouring blocks differ by only 0.007 in noise input, so heights change slowly across
        /// the terrain.
        /// </summary>
        private const float factor = 0.007f;

        private int minHeight;
        private int heightDifference;


        public CDynamicTerrainGenerator(int pMinHeight, int pMaxHeight)
        {
            minHeight = pMinHeight;
            heightDifference = pMaxHeight - pMinHeight;
        }

        public int GetRandomHeight(int pX, int pZ)
        {
            // PerlinNoise returns roughly 0 to 1, which is scaled to minHeight through minHeight +
            // heightDifference and then truncated.
            return (int)(Mathf.PerlinNoise(factor * pX, factor * pZ) * heightDifference + minHeight);
        }
    }
}
