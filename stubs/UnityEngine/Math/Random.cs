// Stand-in for Unity's Random: a seedable xorshift128 generator with Unity's range rules.
using System;

namespace UnityEngine;

public static class Random
{
    static uint s0, s1, s2, s3;

    static Random() { InitState(0); }

    public static void InitState(int seed)
    {
        s0 = (uint)seed;
        s1 = s0 * 1812433253u + 1u;
        s2 = s1 * 1812433253u + 1u;
        s3 = s2 * 1812433253u + 1u;
    }

    static uint Next()
    {
        uint t = s0 ^ (s0 << 11);
        s0 = s1; s1 = s2; s2 = s3;
        s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
        return s3;
    }

    // In [0, 1], both ends included.
    public static float value => (float)(Next() / (double)uint.MaxValue);

    // The max is included.
    public static float Range(float min, float max) => min + (max - min) * value;

    // The max is excluded (the min is returned when they are equal).
    public static int Range(int min, int max)
    {
        if (min == max)
            return min;
        if (max < min)
            return min - (int)(Next() % (uint)(min - max));
        return min + (int)(Next() % (uint)(max - min));
    }

    public static Vector2 insideUnitCircle
    {
        get
        {
            double a = value * 2.0 * Math.PI, r = Math.Sqrt(value);
            return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
        }
    }
}
