// Stand-in for Unity's Object: the base of engine objects; a destroyed one compares equal to null.
using System;

namespace UnityEngine;

public class Object
{
    [NonSerialized] internal bool m_Destroyed;
    [NonSerialized] string m_Name = "";
    // Like Unity's instance ID, it is the hash: set iteration follows creation order, so runs repeat.
    [NonSerialized] int m_InstanceID = System.Threading.Interlocked.Increment(ref s_LastInstanceID);
    internal static int s_LastInstanceID;

    public virtual string name { get => m_Name; set => m_Name = value; }

    internal static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;

    // A copy of an asset that is not a GameObject or component (a mesh, a material, ...).
    internal virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.m_Destroyed = false; o.m_InstanceID = System.Threading.Interlocked.Increment(ref s_LastInstanceID); return o; }

    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        (T)Engine.Clone(original, true, position, rotation);

    // Takes effect at the end of the frame.
    public static void Destroy(Object obj)
    {
        if (Alive(obj))
            Engine.pendingDestroy.Add(obj);
    }

    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        if (go != null)
            go.transform.root.gameObject.m_Persistent = true;
    }

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type type)
    {
        foreach (GameObject go in Engine.sceneObjects)
        {
            if (!go.activeInHierarchy)
                continue;
            if (type.IsInstanceOfType(go))
                return go;
            Component c = go.GetComponent(type);
            if (c != null)
                return c;
        }
        return null;
    }

    public static T[] FindObjectsOfType<T>() where T : Component
    {
        var found = new System.Collections.Generic.List<T>();
        foreach (GameObject go in Engine.sceneObjects)
            if (go.activeInHierarchy && go.GetComponent<T>() is T c)
                found.Add(c);
        return found.ToArray();
    }

    public static bool operator ==(Object a, Object b)
    {
        bool an = !Alive(a), bn = !Alive(b);
        if (an || bn)
            return an && bn;
        return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => Alive(o);

    public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
    public override int GetHashCode() => m_InstanceID;
    public override string ToString() => name + " (" + GetType().FullName + ")";
}
