// Stand-in for the LeanTween library: tweens of transforms and UI alpha that run over the frames (after coroutines).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds every running tween in one list; each factory reads the start value on the tween's first
/// tick and returns a setter for progress from 0 to 1, which Update applies once a frame until
/// completion runs.
/// </summary>
public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject target, float time, Func<Action<float>> start)
    {
        var d = new LTDescr(target, time, start);
        tweens.Add(d);
        return d;
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        Vector3 from = go.transform.localPosition;
        return r => go.transform.localPosition = Vector3.LerpUnclamped(from, to, r);
    });

    public static LTDescr moveLocalX(GameObject go, float to, float time) => MoveAxis(go, 0, to, time);
    public static LTDescr moveLocalY(GameObject go, float to, float time) => MoveAxis(go, 1, to, time);
    public static LTDescr moveLocalZ(GameObject go, float to, float time) => MoveAxis(go, 2, to, time);

    static LTDescr MoveAxis(GameObject go, int axis, float to, float time) => Add(go, time, () =>
    {
        float from = go.transform.localPosition[axis];
        return r =>
        {
            Vector3 p = go.transform.localPosition;
            p[axis] = from + (to - from) * r;
            go.transform.localPosition = p;
        };
    });

    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        Vector3 from = go.transform.localScale;
        return r => go.transform.localScale = Vector3.LerpUnclamped(from, to, r);
    });

    // Interpolates the local Euler angles.
    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        Vector3 from = go.transform.localEulerAngles;
        return r => go.transform.localEulerAngles = Vector3.LerpUnclamped(from, to, r);
    });

    // The alpha of the object's Graphic's colour.
    public static LTDescr alpha(RectTransform rt, float to, float time) => Add(rt.gameObject, time, () =>
    {
        Graphic graphic = rt.GetComponent<Graphic>();
        if (graphic != null)
        {
            float from = graphic.color.a;
            return r => { Color c = graphic.color; c.a = from + (to - from) * r; graphic.color = c; };
        }
        return r => { };
    });

    // Called once a frame by the engine; tweens added meanwhile start next frame.
    internal static void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
            if (tweens.Contains(d) && d.Tick())
            {
                tweens.Remove(d);
                if (d.m_Finished)
                    d.m_OnComplete?.Invoke();
            }
    }

    internal static void Remove(LTDescr d) => tweens.Remove(d);
    internal static void Clear() => tweens.Clear();
}
