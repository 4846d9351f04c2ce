// Stand-in for Unity's Collider: a shape that physics queries test against and bodies rest on.
namespace UnityEngine;

public abstract class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;

    public Rigidbody attachedRigidbody
    {
        get
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                Rigidbody r = t.GetComponent<Rigidbody>();
                if (r != null)
                    return r;
            }
            return null;
        }
    }

    // The world-space image of local space: origin o and axes x, y, z (scale included).
    internal void Affine(out Vector3 o, out Vector3 x, out Vector3 y, out Vector3 z)
    {
        Transform t = transform;
        o = t.TransformPoint(Vector3.zero);
        x = t.TransformPoint(Vector3.right) - o;
        y = t.TransformPoint(Vector3.up) - o;
        z = t.TransformPoint(Vector3.forward) - o;
    }

    // Quick-reject world bounds.
    internal abstract Bounds WorldBounds();
    internal abstract bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal);
    internal abstract bool OverlapsSphere(Vector3 center, float radius);
    internal abstract bool OverlapsBox(Box box);

    internal static Bounds Transform(Bounds b, Vector3 o, Vector3 x, Vector3 y, Vector3 z)
    {
        Vector3 c = o + x * b.center.x + y * b.center.y + z * b.center.z, e = b.extents;
        var ext = new Vector3(
            Mathf.Abs(x.x) * e.x + Mathf.Abs(y.x) * e.y + Mathf.Abs(z.x) * e.z,
            Mathf.Abs(x.y) * e.x + Mathf.Abs(y.y) * e.y + Mathf.Abs(z.y) * e.z,
            Mathf.Abs(x.z) * e.x + Mathf.Abs(y.z) * e.y + Mathf.Abs(z.z) * e.z);
        return new Bounds(c, ext * 2f);
    }
}
