// Stand-in for Unity's Time: a fixed step of 0.02 s per frame, scaled by timeScale.
namespace UnityEngine;

public static class Time
{
    internal const float Step = 0.02f;
    internal static double s_Time, s_UnscaledTime;
    internal static int s_Frame;

    public static float time => (float)s_Time;
    public static float deltaTime => Step * timeScale;
    public static float timeScale { get; set; } = 1f;
    public static float unscaledTime => (float)s_UnscaledTime;
    public static float unscaledDeltaTime => Step;
    public static float fixedDeltaTime { get; set; } = Step;
    public static int frameCount => s_Frame;
}
