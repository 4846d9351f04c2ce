// Stand-in for Unity's coroutine machinery: Coroutine and the yield instructions the game waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction { }

// Waits in scaled time.
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float m_Seconds;
    public WaitForSeconds(float seconds) { m_Seconds = seconds; }
}

public sealed class Coroutine : YieldInstruction
{
    readonly MonoBehaviour m_Owner;
    readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
    internal readonly IEnumerator m_Routine;
    internal bool m_Done;
    object m_Wait;
    double m_ResumeTime;
    int m_LastFrame;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        m_Owner = owner;
        m_Routine = routine;
        m_Stack.Push(routine);
    }

    internal void Stop()
    {
        m_Done = true;
        m_Owner.m_Coroutines?.Remove(this);
    }

    // Resumes when what it yielded is over: next frame for null or any other value.
    internal bool Ready()
    {
        if (m_Done || m_LastFrame == Time.frameCount)
            return false;
        if (m_Wait is WaitForSeconds)
            return Time.s_Time + 1e-6 >= m_ResumeTime;
        if (m_Wait is Coroutine other)
            return other.m_Done;
        return true;
    }

    // Runs until the next yield; a yielded IEnumerator runs nested, at once.
    internal void Step()
    {
        // Between frames (host code) counts as the end of the last frame.
        m_LastFrame = EngineHost.inFrame ? Time.frameCount : Time.frameCount - 1;
        while (!m_Done)
        {
            IEnumerator e = m_Stack.Peek();
            bool more;
            try { more = e.MoveNext(); }
            catch (Exception ex) { Debug.LogException(ex); more = false; m_Stack.Clear(); }
            if (!more)
            {
                if (m_Stack.Count > 0)
                    m_Stack.Pop();
                if (m_Stack.Count == 0)
                    Stop();
                continue;
            }
            m_Wait = e.Current;
            if (m_Wait is IEnumerator nested)
            {
                m_Stack.Push(nested);
                continue;
            }
            if (m_Wait is WaitForSeconds w)
                m_ResumeTime = Time.s_Time + w.m_Seconds;
            return;
        }
    }
}
