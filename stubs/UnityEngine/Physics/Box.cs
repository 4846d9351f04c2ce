// Stand-in for the geometry inside Unity's physics queries (internal): an oriented box and the shape tests.
using System;

namespace UnityEngine;

internal struct Box
{
    public Vector3 center;
    public Vector3[] axis;   // unit axes
    public float[] half;     // half sizes along them

    public Box(Vector3 center, Vector3 x, Vector3 y, Vector3 z)
    {
        this.center = center;
        axis = new[] { x.normalized, y.normalized, z.normalized };
        half = new[] { x.magnitude, y.magnitude, z.magnitude };
    }

    public Bounds Bounds()
    {
        var e = new Vector3();
        for (int i = 0; i < 3; i++)
            e += new Vector3(Math.Abs(axis[i].x), Math.Abs(axis[i].y), Math.Abs(axis[i].z)) * half[i];
        return new Bounds(center, e * 2f);
    }

    public bool OverlapsSphere(Vector3 p, float r)
    {
        Vector3 d = p - center, q = center;
        for (int i = 0; i < 3; i++)
            q += axis[i] * Mathf.Clamp(Vector3.Dot(d, axis[i]), -half[i], half[i]);
        return (q - p).sqrMagnitude <= r * r;
    }

    // Slab test; the normal is that of the face the ray enters through.
    public bool Raycast(Vector3 o, Vector3 dir, out float t, out Vector3 normal)
    {
        float tMin = float.MinValue, tMax = float.MaxValue;
        normal = -dir;
        Vector3 d = center - o;
        for (int i = 0; i < 3; i++)
        {
            float e = Vector3.Dot(axis[i], d), f = Vector3.Dot(axis[i], dir);
            if (Math.Abs(f) < 1e-9f)
            {
                if (-e - half[i] > 0f || -e + half[i] < 0f)
                {
                    t = 0f;
                    return false;
                }
                continue;
            }
            float t1 = (e + half[i]) / f, t2 = (e - half[i]) / f;
            Vector3 n = axis[i];
            if (t1 > t2)
            {
                (t1, t2) = (t2, t1);
                n = -axis[i];
            }
            if (t1 > tMin)
            {
                tMin = t1;
                normal = n;
            }
            tMax = Math.Min(tMax, t2);
            if (tMin > tMax)
            {
                t = 0f;
                return false;
            }
        }
        // Like Unity, a ray that starts inside the box does not hit it.
        t = tMin;
        return tMin >= 0f;
    }

    // Separating axis test of two boxes (15 axes).
    public bool Overlaps(Box b)
    {
        Vector3 d = b.center - center;
        for (int i = 0; i < 3; i++)
        {
            if (Separated(axis[i], d, b)) return false;
            if (Separated(b.axis[i], d, b)) return false;
            for (int j = 0; j < 3; j++)
                if (Separated(Vector3.Cross(axis[i], b.axis[j]), d, b)) return false;
        }
        return true;
    }

    float Radius(Vector3 n) => half[0] * Math.Abs(Vector3.Dot(axis[0], n)) + half[1] * Math.Abs(Vector3.Dot(axis[1], n)) + half[2] * Math.Abs(Vector3.Dot(axis[2], n));

    bool Separated(Vector3 n, Vector3 d, Box b) =>
        n.sqrMagnitude > 1e-10f && Math.Abs(Vector3.Dot(d, n)) > Radius(n) + b.Radius(n);

    // Separating axis test of this box and a triangle (13 axes).
    public bool OverlapsTriangle(Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3[] tri = { a - center, b - center, c - center };
        Vector3[] edges = { tri[1] - tri[0], tri[2] - tri[1], tri[0] - tri[2] };
        if (SeparatesTriangle(Vector3.Cross(edges[0], edges[1]), tri))
            return false;
        for (int i = 0; i < 3; i++)
        {
            if (SeparatesTriangle(axis[i], tri))
                return false;
            for (int j = 0; j < 3; j++)
                if (SeparatesTriangle(Vector3.Cross(axis[i], edges[j]), tri))
                    return false;
        }
        return true;
    }

    bool SeparatesTriangle(Vector3 n, Vector3[] tri)
    {
        if (n.sqrMagnitude < 1e-12f)
            return false;
        float p0 = Vector3.Dot(tri[0], n), p1 = Vector3.Dot(tri[1], n), p2 = Vector3.Dot(tri[2], n);
        float r = Radius(n);
        return Math.Min(p0, Math.Min(p1, p2)) > r || Math.Max(p0, Math.Max(p1, p2)) < -r;
    }

    // Closest point of a triangle to p (Ericson, Real-Time Collision Detection 5.1.5).
    public static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 ab = b - a, ac = c - a, ap = p - a;
        float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
        if (d1 <= 0f && d2 <= 0f) return a;
        Vector3 bp = p - b;
        float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
        if (d3 >= 0f && d4 <= d3) return b;
        float vc = d1 * d4 - d3 * d2;
        if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
        Vector3 cp = p - c;
        float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
        if (d6 >= 0f && d5 <= d6) return c;
        float vb = d5 * d2 - d1 * d6;
        if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
        float va = d3 * d6 - d5 * d4;
        if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / (d4 - d3 + (d5 - d6)));
        float den = 1f / (va + vb + vc);
        return a + ab * (vb * den) + ac * (vc * den);
    }
}
