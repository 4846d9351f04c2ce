// Stand-in for Unity's GameObject: a named node holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> m_Components = new List<Component>();
    internal Transform m_Transform;
    internal bool m_Active = true, m_Asset, m_Persistent;

    /// <summary>
    /// Any value is stored here, while Unity rejects layers outside 0 to 31.
    /// </summary>
    public int layer;
    /// <summary>
    /// Any string is accepted here, while Unity throws for a tag that is not defined.
    /// </summary>
    public string tag = "Untagged";

    public GameObject(string name) : this(name, false) { }

    internal GameObject(string name, bool rect)
    {
        this.name = name;
        m_Asset = Engine.loadingAssets > 0;
        Attach(rect ? new RectTransform() : new Transform());
        if (!m_Asset)
            Engine.sceneObjects.Add(this);
    }

    public GameObject gameObject => this;
    // Unity refuses a destroyed object's members.
    public Transform transform => m_Destroyed ? throw new MissingReferenceException("The GameObject " + name + " has been destroyed.") : m_Transform;
    public bool activeSelf => m_Active;
    public bool activeInHierarchy
    {
        get
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (!t.m_GameObject.m_Active || t.m_GameObject.m_Asset || t.m_GameObject.m_Destroyed)
                    return false;
            return true;
        }
    }

    public void SetActive(bool value)
    {
        if (m_Active == value)
            return;
        m_Active = value;
        Engine.Refresh(this);
    }

    internal void Attach(Component c)
    {
        c.m_GameObject = this;
        if (c is Transform t)
            m_Transform = t;
        m_Components.Add(c);
        if (c is MonoBehaviour b && !m_Asset)
            Engine.behaviours.Add(b);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>
    /// Unlike Unity, a second Transform is not refused here, and only two required types per
    /// attribute are read, where Unity's attribute takes up to three.
    /// </summary>
    public Component AddComponent(Type type)
    {
        foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
            {
                if (req == typeof(RectTransform))
                    MakeRectTransform();
                else if (req != null && !req.IsAbstract && GetComponent(req) == null)
                    AddComponent(req);
            }
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        if (c is MonoBehaviour b)
            Engine.UpdateState(b);
        return c;
    }

    // A UI component turns the Transform into a RectTransform in place, keeping the hierarchy.
    void MakeRectTransform()
    {
        if (m_Transform is RectTransform)
            return;
        Transform old = m_Transform;
        var rt = new RectTransform { m_GameObject = this, m_Parent = old.m_Parent, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
        rt.m_Children.AddRange(old.m_Children);
        foreach (Transform child in rt.m_Children)
            child.m_Parent = rt;
        if (old.m_Parent != null)
            old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
        rt.localPosition = old.m_LocalPosition;
        m_Components[m_Components.IndexOf(old)] = rt;
        m_Transform = rt;
        old.m_Destroyed = true;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

    public Component GetComponent(Type type)
    {
        foreach (Component c in m_Components)
            if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                return c;
        return null;
    }

    public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

    public Component GetComponentInChildren(Type type, bool includeInactive = false)
    {
        if (!includeInactive && !m_Active)
            return null;
        Component c = GetComponent(type);
        if (c != null)
            return c;
        foreach (Transform child in m_Transform.m_Children)
            if ((c = child.m_GameObject.GetComponentInChildren(type, includeInactive)) != null)
                return c;
        return null;
    }

    // The first active object with that name, in creation order.
    public static GameObject Find(string name)
    {
        // A name containing '/' is not treated as a hierarchy path here, unlike Unity's Find.
        foreach (GameObject go in Engine.sceneObjects)
            if (go.name == name && go.activeInHierarchy && !go.m_Destroyed)
                return go;
        return null;
    }
}

public class MissingReferenceException : Exception
{
    public MissingReferenceException(string message) : base(message) { }
}
