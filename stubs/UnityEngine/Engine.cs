// Stand-in for Unity's player core (internal): the scene's objects, messages, activation, destruction and copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class Engine
{
    internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Object> pendingDestroy = new List<Object>();
    // While above 0, Awake and OnEnable wait (scene building); new objects are assets while loading.
    internal static int defer, loadingAssets;

    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

    // Calls a message by name like Unity: private too, the most derived declaration wins.
    internal static void Send(MonoBehaviour b, string message)
    {
        Type type = b.GetType();
        if (!messages.TryGetValue((type, message), out MethodInfo m))
        {
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            messages[(type, message)] = m;
        }
        if (m == null)
            return;
        try
        {
            // This stub starts any message method that returns an IEnumerator as a coroutine,
            // while Unity accepts a coroutine for Start but reports a script error for Update.
            if (m.Invoke(b, null) is IEnumerator routine)
                b.StartCoroutine(routine);
        }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    // Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state.
    internal static void UpdateState(MonoBehaviour b)
    {
        if (defer > 0 || b.m_Destroyed || b.m_GameObject.m_Asset)
            return;
        bool active = b.m_GameObject.activeInHierarchy;
        if (active && !b.m_Awoken)
        {
            b.m_Awoken = true;
            Send(b, "Awake");
            active = b.m_GameObject.activeInHierarchy;
        }
        bool want = active && b.enabled && !b.m_Destroyed;
        if (want && !b.m_OnEnabled)
        {
            b.m_OnEnabled = true;
            Send(b, "OnEnable");
        }
        else if (!want && b.m_OnEnabled)
        {
            b.m_OnEnabled = false;
            Send(b, "OnDisable");
        }
        if (!active)
            b.StopAllCoroutines();
    }

    internal static void Refresh(GameObject go)
    {
        if (defer > 0 || go.m_Asset || go.m_Destroyed)
            return;
        foreach (Component c in go.m_Components.ToArray())
            if (c is MonoBehaviour b)
                UpdateState(b);
        foreach (Transform child in go.m_Transform.m_Children.ToArray())
            Refresh(child.m_GameObject);
    }

    // Runs the waiting Awake/OnEnable of objects, in creation order.
    internal static void Flush(IList<GameObject> objects)
    {
        for (int i = 0, n = objects.Count; i < n && defer == 0; i++)
            foreach (Component c in objects[i].m_Components.ToArray())
                if (c is MonoBehaviour b)
                    UpdateState(b);
    }

    // Without messages for a reset; with OnDisable and OnDestroy otherwise.
    internal static void DestroyNow(Object o, bool messages)
    {
        if (!Object.Alive(o))
            return;
        if (o is GameObject go)
        {
            if (messages)
            {
                ForTree(go, b => { if (b.m_OnEnabled) { b.m_OnEnabled = false; Send(b, "OnDisable"); } });
                ForTree(go, b => { if (b.m_Awoken) Send(b, "OnDestroy"); });
            }
            go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            MarkDestroyed(go);
        }
        else if (o is Transform)
            Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
        else if (o is Component c)
        {
            if (c is MonoBehaviour b && messages)
            {
                if (b.m_OnEnabled) { b.m_OnEnabled = false; Send(b, "OnDisable"); }
                if (b.m_Awoken) Send(b, "OnDestroy");
            }
            (c as MonoBehaviour)?.StopAllCoroutines();
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }
        else
            o.m_Destroyed = true;
    }

    static void ForTree(GameObject go, Action<MonoBehaviour> action)
    {
        foreach (Component c in go.m_Components.ToArray())
            if (c is MonoBehaviour b && !b.m_Destroyed)
                action(b);
        foreach (Transform child in go.m_Transform.m_Children.ToArray())
            ForTree(child.m_GameObject, action);
    }

    static void MarkDestroyed(GameObject go)
    {
        go.m_Destroyed = true;
        foreach (Component c in go.m_Components)
        {
            (c as MonoBehaviour)?.StopAllCoroutines();
            c.m_Destroyed = true;
        }
        foreach (Transform child in go.m_Transform.m_Children)
            MarkDestroyed(child.m_GameObject);
    }

    internal static void ProcessDestroys()
    {
        for (int i = 0; i < pendingDestroy.Count; i++)
            DestroyNow(pendingDestroy[i], true);
        pendingDestroy.Clear();
    }

    internal static void Compact()
    {
        sceneObjects.RemoveAll(g => g.m_Destroyed);
        behaviours.RemoveAll(b => b.m_Destroyed);
    }

    // Instantiate: a deep copy of the object's hierarchy; references inside it point at the copies.
    internal static Object Clone(Object original, bool posed, Vector3 position, Quaternion rotation)
    {
        if (!Object.Alive(original))
            throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
        if (src == null)
        {
            Object copy = original.CloneAsset();
            copy.name = original.name + "(Clone)";
            return copy;
        }
        var map = new Dictionary<Object, Object>();
        var created = new List<GameObject>();
        var pairs = new List<(Component, Component)>();
        GameObject root;
        defer++;
        try
        {
            root = CloneTree(src, map, created, pairs);
            root.name = src.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
                Serialization.CopyFields(from, to, map);
            if (posed)
            {
                root.m_Transform.position = position;
                root.m_Transform.rotation = rotation;
            }
        }
        finally { defer--; }
        if (defer == 0)
            Flush(created);
        return original is Component ? map[original] : root;
    }

    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> created, List<(Component, Component)> pairs)
    {
        var go = new GameObject(src.name, src.m_Transform is RectTransform) { layer = src.layer, tag = src.tag, m_Active = src.m_Active };
        created.Add(go);
        map[src] = go;
        foreach (Component c in src.m_Components)
        {
            Component copy = c is Transform ? go.m_Transform : (Component)Activator.CreateInstance(c.GetType(), true);
            if (!(c is Transform))
                go.Attach(copy);
            map[c] = copy;
            pairs.Add((c, copy));
        }
        foreach (Transform child in src.m_Transform.m_Children)
        {
            Transform t = CloneTree(child.m_GameObject, map, created, pairs).m_Transform;
            t.m_Parent = go.m_Transform;
            go.m_Transform.m_Children.Add(t);
        }
        return go;
    }
}
