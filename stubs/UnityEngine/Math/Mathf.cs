// Stand-in for Unity's Mathf: float math helpers, with PerlinNoise as classic 2D gradient noise.
using System;

namespace UnityEngine;

public static class Mathf
{
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;

    public static int Abs(int v) => Math.Abs(v);
    public static float Abs(float v) => Math.Abs(v);
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
    public static float MoveTowards(float current, float target, float maxDelta) =>
        Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Ceil(float f) => (float)Math.Ceiling(f);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    // Like Unity, halves round to the even neighbour.
    public static int RoundToInt(float f) => (int)Math.Round(f);

    static int[] perm;

    // Classic gradient noise: gradients at the lattice corners, blended with a quintic fade,
    // scaled from about [-0.71, 0.71] to [0, 1].
    public static float PerlinNoise(float x, float y)
    {
        if (perm == null)
        {
            var p = new int[512];
            for (int i = 0; i < 256; i++)
                p[i] = i;
            uint s = 2463534242;
            for (int i = 255; i > 0; i--)
            {
                s ^= s << 13; s ^= s >> 17; s ^= s << 5;
                int j = (int)(s % (uint)(i + 1));
                (p[i], p[j]) = (p[j], p[i]);
            }
            for (int i = 0; i < 256; i++)
                p[i + 256] = p[i];
            perm = p;
        }
        int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
        float xf = x - xi, yf = y - yi;
        xi &= 255; yi &= 255;
        float u = Fade(xf), v = Fade(yf);
        int aa = perm[perm[xi] + yi], ab = perm[perm[xi] + yi + 1];
        int ba = perm[perm[xi + 1] + yi], bb = perm[perm[xi + 1] + yi + 1];
        float n = LerpU(LerpU(Grad(aa, xf, yf), Grad(ba, xf - 1f, yf), u),
                        LerpU(Grad(ab, xf, yf - 1f), Grad(bb, xf - 1f, yf - 1f), u), v);
        // Clamped to [0, 1] here, while Unity's result may fall slightly outside that range.
        return Clamp01(0.5f + 0.7071f * n);
    }

    static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);
    static float LerpU(float a, float b, float t) => a + (b - a) * t;

    // Eight unit gradient directions.
    static float Grad(int h, float x, float y)
    {
        switch (h & 7)
        {
            case 0: return (x + y) * 0.7071f;
            case 1: return (-x + y) * 0.7071f;
            case 2: return (x - y) * 0.7071f;
            case 3: return (-x - y) * 0.7071f;
            case 4: return x;
            case 5: return -x;
            case 6: return y;
            default: return -y;
        }
    }
}
