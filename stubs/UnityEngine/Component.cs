// Stand-in for Unity's Component: something attached to a GameObject.
using System;

namespace UnityEngine;

public class Component : Object
{
    [NonSerialized] internal GameObject m_GameObject;

    /// <summary>
    /// A destroyed component still returns its object here, while Unity throws.
    /// </summary>
    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject?.m_Transform;
    public override string name { get => m_GameObject?.name; set => m_GameObject.name = value; }

    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
    public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
}
