// Stand-in for Unity's Input: keys and touches for the current frame, fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine;

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch
{
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
}

// Unity's key codes (only those in use).
public enum KeyCode { None = 0, Escape = 27 }

public static class Input
{
    internal static List<KeyCode> s_NextKeys = new List<KeyCode>(), s_Keys = new List<KeyCode>();
    internal static List<Touch> s_NextTouches = new List<Touch>(), s_Touches = new List<Touch>();

    public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);

    public static int touchCount => s_Touches.Count;
    public static Touch GetTouch(int index) => s_Touches[index];
    public static Touch[] touches => s_Touches.ToArray();

    // Makes the input queued by the host current for one frame.
    internal static void BeginFrame()
    {
        (s_Keys, s_NextKeys) = (s_NextKeys, s_Keys);
        (s_Touches, s_NextTouches) = (s_NextTouches, s_Touches);
        s_NextKeys.Clear();
        s_NextTouches.Clear();
    }

    internal static void EndFrame()
    {
        s_Keys.Clear();
        s_Touches.Clear();
    }
}
