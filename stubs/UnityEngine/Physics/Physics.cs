// Stand-in for Unity's Physics: ray casts and overlap tests on the existing colliders, and bodies that fall onto them (no other simulation).
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Unity also has Collide, which always hits triggers; here UseGlobal already does so.
/// </summary>
public enum QueryTriggerInteraction { UseGlobal, Ignore }

public static class Physics
{
    public const int IgnoreRaycastLayer = 1 << 2;
    public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
    public const int AllLayers = ~0;

    // Enabled colliders on active scene objects whose layer is in the mask; an object scaled to
    // nothing along an axis has no shape.
    static IEnumerable<Collider> Colliders(int layerMask)
    {
        foreach (GameObject go in Engine.sceneObjects)
        {
            if ((layerMask & (1 << go.layer)) == 0 || go.m_Destroyed || !go.activeInHierarchy || Flat(go.transform.lossyScale))
                continue;
            foreach (Component c in go.m_Components)
                if (c is Collider col && col.enabled && !col.m_Destroyed)
                    yield return col;
        }
    }

    static bool Flat(Vector3 scale) => scale.x * scale.y * scale.z == 0f;

    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
        QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
        Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
        Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

    // The nearest hit.
    // Triggers are hit unless the query ignores them (Unity's global default hits them).
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
        QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
        hitInfo = default;
        Vector3 dir = direction.normalized;
        if (dir == Vector3.zero)
            return false;
        float best = maxDistance;
        bool found = false;
        foreach (Collider c in Colliders(layerMask))
        {
            if (!RayHitsBounds(c.WorldBounds(), origin, dir, best) || (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore))
                continue;
            if (c.Raycast(origin, dir, best, out float d, out Vector3 n) && d <= best)
            {
                best = d;
                found = true;
                hitInfo = new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = c };
            }
        }
        return found;
    }

    static bool RayHitsBounds(Bounds b, Vector3 o, Vector3 dir, float maxDistance)
    {
        float tMin = 0f, tMax = maxDistance;
        Vector3 min = b.min - Vector3.one * 1e-4f, max = b.max + Vector3.one * 1e-4f;
        for (int i = 0; i < 3; i++)
        {
            if (System.Math.Abs(dir[i]) < 1e-12f)
            {
                if (o[i] < min[i] || o[i] > max[i])
                    return false;
                continue;
            }
            float t1 = (min[i] - o[i]) / dir[i], t2 = (max[i] - o[i]) / dir[i];
            if (t1 > t2)
                (t1, t2) = (t2, t1);
            tMin = System.Math.Max(tMin, t1);
            tMax = System.Math.Min(tMax, t2);
            if (tMin > tMax)
                return false;
        }
        return true;
    }

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
    {
        var result = new List<Collider>();
        var area = new Bounds(position, Vector3.one * (2f * radius));
        foreach (Collider c in Colliders(layerMask))
            if (c.WorldBounds().Intersects(area) && c.OverlapsSphere(position, radius))
                result.Add(c);
        return result.ToArray();
    }

    // Unity's simulation step, after FixedUpdate: each active body moves.
    internal static void Simulate(float step)
    {
        foreach (GameObject go in Engine.sceneObjects)
            if (!go.m_Destroyed && go.activeInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody body)
                body.Step(step);
    }

    // Whether the body's solid boxes, moved, would overlap a solid collider of something else.
    internal static bool Blocks(Rigidbody body, Vector3 move)
    {
        foreach (Component c in body.gameObject.m_Components)
        {
            if (!(c is BoxCollider own) || !own.enabled || own.isTrigger)
                continue;
            Box box = own.WorldBox();
            box.center += move;
            Bounds area = box.Bounds();
            foreach (Collider other in Colliders(AllLayers))
                if (!other.isTrigger && other.WorldBounds().Intersects(area) && other.attachedRigidbody != body && other.OverlapsBox(box))
                    return true;
        }
        return false;
    }

    public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
    {
        var box = new Box(center, orientation * Vector3.right * halfExtents.x, orientation * Vector3.up * halfExtents.y, orientation * Vector3.forward * halfExtents.z);
        var result = new List<Collider>();
        Bounds area = box.Bounds();
        foreach (Collider c in Colliders(layerMask))
            if (c.WorldBounds().Intersects(area) && c.OverlapsBox(box))
                result.Add(c);
        return result.ToArray();
    }
}
