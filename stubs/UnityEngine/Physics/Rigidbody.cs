// Stand-in for Unity's Rigidbody: a body the code moves by hand; its position is its transform's (no simulation).
using System;

namespace UnityEngine;

[Flags]
public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

public sealed class Rigidbody : Component
{
    public RigidbodyConstraints constraints;

    public Vector3 position { get => transform.position; set => transform.position = value; }
}
