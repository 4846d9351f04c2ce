// Stand-in for Unity's Animator: keeps the parameters and triggers the code sets; nothing animates.
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Animator : Behaviour
{
    [System.NonSerialized] readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

    public float speed = 1f;

    // FNV-1a of the name.
    public static int StringToHash(string name)
    {
        uint h = 2166136261;
        foreach (char c in name)
            h = (h ^ c) * 16777619;
        return (int)h;
    }

    public void SetTrigger(int id) => m_Parameters[id] = true;
    public void ResetTrigger(int id) => m_Parameters[id] = false;
}
