// Stand-in for Unity's Rigidbody: in the fixed step gravity and its velocity move it, and the existing colliders stop it (no other simulation).
using System;

namespace UnityEngine;

[Flags]
public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

public sealed class Rigidbody : Component
{
    public RigidbodyConstraints constraints;
    Vector3 m_Velocity;

    public Vector3 position { get => transform.position; set => transform.position = value; }

    // A step that would bring the body into another solid collider is not taken, and the body stops.
    internal void Step(float step)
    {
        m_Velocity += new Vector3(0f, -9.81f, 0f) * step;
        if (Physics.Blocks(this, m_Velocity * step))
            m_Velocity = Vector3.zero;
        else
            position += m_Velocity * step;
    }
}
