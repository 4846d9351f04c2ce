// Stand-in for Unity's Rigidbody: in the fixed step gravity and its velocity move it, and the existing colliders stop it (no other simulation).
using System;

namespace UnityEngine;

[Flags]
public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

public sealed class Rigidbody : Component
{
    public RigidbodyConstraints constraints;
    public bool useGravity = true;
    public Vector3 velocity;

    public Vector3 position { get => transform.position; set => transform.position = value; }

    // A step that would bring the body into another solid collider is not taken, and the body stops.
    internal void Step(float step)
    {
        if (useGravity)
            velocity += new Vector3(0f, -9.81f, 0f) * step;
        if (Physics.Blocks(this, velocity * step))
            velocity = Vector3.zero;
        else
            position += velocity * step;
    }
}
