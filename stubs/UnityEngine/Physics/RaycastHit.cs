// Stand-in for Unity's RaycastHit and Collision: what a physics query reports.
namespace UnityEngine;

public struct RaycastHit
{
    public Vector3 point { get; internal set; }
    public Vector3 normal { get; internal set; }
    public float distance { get; internal set; }
    public Collider collider { get; internal set; }

    // The body's transform when the collider belongs to a Rigidbody, as in Unity.
    public Transform transform
    {
        get
        {
            if (collider == null)
                return null;
            Rigidbody body = collider.attachedRigidbody;
            return body != null ? body.transform : collider.transform;
        }
    }
}

// No collision events are raised; the type exists for message signatures.
public class Collision
{
    public Collider collider { get; internal set; }
    public Transform transform => collider?.transform;
}
