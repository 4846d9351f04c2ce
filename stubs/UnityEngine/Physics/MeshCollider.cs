// Stand-in for Unity's MeshCollider: the triangles of sharedMesh, tested in world space.
using System;

namespace UnityEngine;

/// <summary>
/// There is no convex option: the mesh is always tested as bare triangles, as Unity does for a
/// non-convex MeshCollider.
/// </summary>
public sealed class MeshCollider : Collider
{
    public Mesh sharedMesh;

    internal override Bounds WorldBounds()
    {
        Affine(out Vector3 o, out Vector3 x, out Vector3 y, out Vector3 z);
        return Transform(sharedMesh != null ? sharedMesh.bounds : default, o, x, y, z);
    }

    [NonSerialized] Vector3[] m_Local, m_World;
    [NonSerialized] Vector3 m_O, m_X, m_Y, m_Z;

    // Kept until the mesh's vertices or the pose change.
    Vector3[] WorldVertices()
    {
        Affine(out Vector3 o, out Vector3 x, out Vector3 y, out Vector3 z);
        Vector3[] local = sharedMesh.m_Vertices;
        if (local != m_Local || o != m_O || x != m_X || y != m_Y || z != m_Z)
        {
            (m_Local, m_O, m_X, m_Y, m_Z) = (local, o, x, y, z);
            m_World = new Vector3[local.Length];
            for (int i = 0; i < local.Length; i++)
                m_World[i] = o + x * local[i].x + y * local[i].y + z * local[i].z;
        }
        return m_World;
    }

    // Nearest front face (Moller-Trumbore); like Unity, back faces are not hit.
    internal override bool Raycast(Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
    {
        distance = maxDistance;
        normal = default;
        if (sharedMesh == null)
            return false;
        bool hit = false;
        Vector3[] v = WorldVertices();
        int[] tri = sharedMesh.m_Triangles;
        for (int i = 0; i + 2 < tri.Length; i += 3)
        {
            Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
            Vector3 n = Vector3.Cross(e1, e2);
            if (Vector3.Dot(n, dir) >= 0f)
                continue;
            Vector3 p = Vector3.Cross(dir, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-12f)
                continue;
            Vector3 s = origin - a;
            float u = Vector3.Dot(s, p) / det;
            if (u < 0f || u > 1f)
                continue;
            Vector3 q = Vector3.Cross(s, e1);
            float w = Vector3.Dot(dir, q) / det, t = Vector3.Dot(e2, q) / det;
            if (w < 0f || u + w > 1f || t < 0f || t > distance)
                continue;
            distance = t;
            normal = n.normalized;
            hit = true;
        }
        return hit;
    }

    internal override bool OverlapsSphere(Vector3 c, float r)
    {
        if (sharedMesh == null)
            return false;
        Vector3[] v = WorldVertices();
        int[] tri = sharedMesh.m_Triangles;
        for (int i = 0; i + 2 < tri.Length; i += 3)
            if ((Box.ClosestOnTriangle(c, v[tri[i]], v[tri[i + 1]], v[tri[i + 2]]) - c).sqrMagnitude <= r * r)
                return true;
        return false;
    }

    internal override bool OverlapsBox(Box box)
    {
        if (sharedMesh == null)
            return false;
        Vector3[] v = WorldVertices();
        int[] tri = sharedMesh.m_Triangles;
        for (int i = 0; i + 2 < tri.Length; i += 3)
            if (box.OverlapsTriangle(v[tri[i]], v[tri[i + 1]], v[tri[i + 2]]))
                return true;
        return false;
    }
}
