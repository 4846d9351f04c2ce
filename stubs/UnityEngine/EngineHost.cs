// Stand-in for the Unity player loop, driven by the host (not Unity API): frames, scenes, input and reset.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public static class EngineHost
{
    internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static string pendingScene;
    internal static bool inFrame;

    // One frame: Starts, FixedUpdate and physics, Update, coroutines, tweens, then destroys and a scene load.
    public static void RunFrame()
    {
        inFrame = true;
        Input.BeginFrame();
        try
        {
            ForEach(null);
            // Time moves by one fixed step a frame: FixedUpdate and the physics step run once.
            ForEach("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            ForEach("Update");
            List<MonoBehaviour> list = Engine.behaviours;
            for (int i = 0, n = list.Count; i < n; i++)
                if (list[i].m_Coroutines != null && !list[i].m_Destroyed)
                    foreach (Coroutine c in list[i].m_Coroutines.ToArray())
                        if (c.Ready())
                            c.Step();
            LeanTween.Update();
            Engine.ProcessDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
            Engine.Compact();
        }
        finally
        {
            Input.EndFrame();
            Time.s_Time += Time.deltaTime;
            Time.s_Frame++;
            inFrame = false;
        }
    }

    // Start comes first for a behaviour that has not started yet.
    static void ForEach(string message)
    {
        List<MonoBehaviour> list = Engine.behaviours;
        for (int i = 0, n = list.Count; i < n; i++)
        {
            MonoBehaviour b = list[i];
            if (b.m_Destroyed || !b.m_OnEnabled)
                continue;
            if (!b.m_Started)
            {
                b.m_Started = true;
                Engine.Send(b, "Start");
                if (b.m_Destroyed || !b.m_OnEnabled)
                    continue;
            }
            if (message != null)
                Engine.Send(b, message);
        }
    }

    public static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
            RunFrame();
    }

    public static bool RunUntil(Func<bool> condition, int maxFrames)
    {
        for (int i = 0; ; i++)
        {
            if (condition())
                return true;
            if (i >= maxFrames)
                return false;
            RunFrame();
        }
    }

    // Destroys every object without messages and restarts time, input, tweens and Random.
    public static void Reset()
    {
        foreach (GameObject go in Engine.sceneObjects.ToArray())
            Engine.DestroyNow(go, false);
        Engine.Compact();
        Engine.pendingDestroy.Clear();
        Engine.defer = 0;
        pendingScene = null;
        LeanTween.Clear();
        Input.BeginFrame();
        Input.EndFrame();
        Time.s_Time = 0;
        Time.s_Frame = 0;
        Random.InitState(0);
        Object.s_LastInstanceID = 0;
    }

    public static void RegisterScene(string name, Action build) => scenes[name] = build;

    // Runs the builder with Awake/OnEnable held back until it returns, as a scene file loads.
    public static void BuildScene(Action build)
    {
        Engine.defer++;
        try { build(); }
        finally { Engine.defer--; }
        if (Engine.defer == 0)
            Engine.Flush(Engine.sceneObjects.ToArray());
    }

    internal static void Load(string name)
    {
        foreach (GameObject go in Engine.sceneObjects.ToArray())
            if (go.m_Transform.m_Parent == null && !go.m_Persistent)
                Engine.DestroyNow(go, true);
        Engine.Compact();
        BuildScene(scenes[name]);
    }

    public static void PressKey(KeyCode key) => Input.s_NextKeys.Add(key);
    public static void AddTouch(Touch touch) => Input.s_NextTouches.Add(touch);
}
