// Stand-in for Unity's BoxCollider: a box of size around center, in the object's local space.
namespace UnityEngine;

public sealed class BoxCollider : Collider
{
    public Vector3 center;
    public Vector3 size = Vector3.one;

    internal Box WorldBox()
    {
        Affine(out Vector3 o, out Vector3 x, out Vector3 y, out Vector3 z);
        return new Box(o + x * center.x + y * center.y + z * center.z, x * (size.x / 2f), y * (size.y / 2f), z * (size.z / 2f));
    }

    internal override Bounds WorldBounds() => WorldBox().Bounds();

    internal override bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal) =>
        WorldBox().Raycast(origin, dir, out distance, out normal) && distance <= maxDistance;

    internal override bool OverlapsSphere(Vector3 c, float r) => WorldBox().OverlapsSphere(c, r);
    internal override bool OverlapsBox(Box box) => WorldBox().Overlaps(box);
}
