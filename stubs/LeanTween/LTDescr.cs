// Stand-in for LeanTween's LTDescr: one running tween and its settings (linear ease).
using System;
using UnityEngine;

public class LTDescr
{
    readonly GameObject m_Target;
    readonly float m_Time;
    readonly Func<Action<float>> m_Start;
    Action<float> m_Apply;
    double m_Passed;
    internal bool m_Finished;
    internal Action m_OnComplete;

    internal LTDescr(GameObject target, float time, Func<Action<float>> start)
    {
        m_Target = target;
        m_Time = time;
        m_Start = start;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_OnComplete = onComplete;
        return this;
    }

    // Nothing scales time here: scaled and unscaled time are one.
    public LTDescr setIgnoreTimeScale(bool useUnscaledTime) => this;

    // The tween already runs once created; kept because the code ends each chain with it.
    public void init() { }

    // Stops the tween where it is, without its completion.
    public void cancel() => LeanTween.Remove(this);

    // Advances one frame; true when it has finished or its target is gone.
    internal bool Tick()
    {
        if (m_Target == null)
            return true;
        m_Apply ??= m_Start();
        m_Passed += Time.deltaTime;
        float r = m_Passed >= m_Time - 1e-5 ? 1f : (float)(m_Passed / m_Time);
        m_Apply(r);
        return m_Finished = r >= 1f;
    }
}
