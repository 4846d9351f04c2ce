// Stand-in for Unity's MonoBehaviour: a script component that receives messages and runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    [NonSerialized] internal bool m_Awoken, m_Started, m_OnEnabled;
    [NonSerialized] internal List<Coroutine> m_Coroutines;

    // Runs to the first yield at once; the rest runs after Update in the frames that follow.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!m_GameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        (m_Coroutines ??= new List<Coroutine>()).Add(c);
        c.Step();
        return c;
    }

    public void StopCoroutine(Coroutine routine) => routine?.Stop();

    public void StopAllCoroutines()
    {
        if (m_Coroutines != null)
            foreach (Coroutine c in m_Coroutines.ToArray())
                c.Stop();
    }
}
