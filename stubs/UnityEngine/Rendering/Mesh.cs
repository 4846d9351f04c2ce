// Stand-in for Unity's Mesh: vertex, triangle and uv data; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Mesh : Object
{
    internal Vector3[] m_Vertices = new Vector3[0];
    internal int[] m_Triangles = new int[0];
    Vector2[] m_Uv = new Vector2[0];
    Vector3[] m_Normals = new Vector3[0];
    Bounds? m_Bounds;

    public Mesh() { }

    internal override Object CloneAsset()
    {
        var m = (Mesh)base.CloneAsset();
        m.m_Vertices = (Vector3[])m_Vertices.Clone();
        m.m_Triangles = (int[])m_Triangles.Clone();
        m.m_Uv = (Vector2[])m_Uv.Clone();
        m.m_Normals = (Vector3[])m_Normals.Clone();
        return m;
    }

    public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])value.Clone(); m_Bounds = null; } }
    public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
    public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])value.Clone(); }
    public Vector3[] normals => (Vector3[])m_Normals.Clone();

    public void Clear()
    {
        m_Vertices = new Vector3[0];
        m_Triangles = new int[0];
        m_Uv = new Vector2[0];
        m_Normals = new Vector3[0];
        m_Bounds = null;
    }

    public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
    public void SetTriangles(List<int> inTriangles, int submesh) => m_Triangles = inTriangles.ToArray();
    public void SetUVs(int channel, List<Vector2> uvs)
    {
        if (channel == 0)
            m_Uv = uvs.ToArray();
    }

    // Face normals of each triangle, averaged per vertex.
    public void RecalculateNormals()
    {
        var n = new Vector3[m_Vertices.Length];
        for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
        {
            int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
            Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]).normalized;
            n[a] += face; n[b] += face; n[c] += face;
        }
        for (int i = 0; i < n.Length; i++)
            n[i] = n[i].normalized;
        m_Normals = n;
    }

    public Bounds bounds
    {
        get
        {
            if (m_Bounds == null)
            {
                if (m_Vertices.Length == 0)
                    return (m_Bounds = new Bounds()).Value;
                Vector3 min = m_Vertices[0], max = min;
                foreach (Vector3 v in m_Vertices)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                m_Bounds = new Bounds((min + max) * 0.5f, max - min);
            }
            return m_Bounds.Value;
        }
    }
}
