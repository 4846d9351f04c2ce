// Stand-in for Unity's Time: a fixed step of 0.02 s per frame; nothing scales it, so unscaled time is the same.
namespace UnityEngine;

public static class Time
{
    internal const float Step = 0.02f;
    internal static double s_Time;
    internal static int s_Frame;

    public static float time => (float)s_Time;
    public static float deltaTime => Step;
    public static float unscaledTime => time;
    public static float unscaledDeltaTime => Step;
    public static int frameCount => s_Frame;
}
