// Stand-in for Unity's Transform: position, rotation and scale in a parent-child hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    [NonSerialized] internal Transform m_Parent;
    [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
    internal Vector3 m_LocalPosition;
    internal Quaternion m_LocalRotation = Quaternion.identity;
    internal Vector3 m_LocalScale = Vector3.one;

    internal Transform() { }

    public virtual Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
    public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
    public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
    public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

    public Vector3 position
    {
        get => m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition;
        set => localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
    }

    public Quaternion rotation
    {
        get => m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation;
        set => m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value;
    }

    // World scale, ignoring rotations on the way.
    public Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale;

    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 v = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
        return m_Parent != null ? m_Parent.TransformPoint(v) : v;
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        Vector3 v = Quaternion.Inverse(m_LocalRotation) * ((m_Parent != null ? m_Parent.InverseTransformPoint(p) : p) - localPosition);
        return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
    }

    static float Div(float a, float b) => b == 0f ? 0f : a / b;

    public Transform parent { get => m_Parent; set => SetParent(value, true); }
    public Transform root => m_Parent != null ? m_Parent.root : this;
    public int childCount => m_Children.Count;
    /// <summary>
    /// An out-of-range index throws ArgumentOutOfRangeException from the list, not the
    /// UnityException that Unity throws.
    /// </summary>
    public Transform GetChild(int index) => m_Children[index];

    public void SetParent(Transform parent) => SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        if (parent == m_Parent)
            return;
        for (Transform t = parent; t != null; t = t.m_Parent)
            if (t == this)
                return;
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        m_Parent?.m_Children.Remove(this);
        m_Parent = parent;
        parent?.m_Children.Add(this);
        if (worldPositionStays)
        {
            rotation = rot;
            position = pos;
            Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
            m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }
        Engine.Refresh(m_GameObject);
    }

    public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
    public void LookAt(Vector3 worldPosition, Vector3 worldUp)
    {
        Vector3 d = worldPosition - position;
        if (d != Vector3.zero)
            rotation = Quaternion.LookRotation(d, worldUp);
    }

    public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
}
