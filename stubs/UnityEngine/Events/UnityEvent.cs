// Stand-in for Unity's UnityEvent: a list of listeners called in order. Instantiate keeps a listener on an
// engine object (as a persistent call, pointed at the copy) and drops the others (see Serialization).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

[Serializable]
public class UnityEvent
{
    List<UnityAction> m_Calls = new List<UnityAction>();

    public void AddListener(UnityAction call) => m_Calls.Add(call);
    public void Invoke()
    {
        foreach (UnityAction call in m_Calls.ToArray())
            call();
    }
}

[Serializable]
public class UnityEvent<T0>
{
    List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

    public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
    public void Invoke(T0 arg0)
    {
        foreach (UnityAction<T0> call in m_Calls.ToArray())
            call(arg0);
    }
}
