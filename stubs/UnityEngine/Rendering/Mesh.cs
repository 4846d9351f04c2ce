// Stand-in for Unity's Mesh: vertex, triangle and uv data; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Mesh : Object
{
    internal Vector3[] m_Vertices = new Vector3[0];
    internal int[] m_Triangles = new int[0];
    Vector2[] m_Uv = new Vector2[0];
    Bounds? m_Bounds;

    public Mesh() { }

    internal override Object CloneAsset()
    {
        var m = (Mesh)base.CloneAsset();
        m.m_Vertices = (Vector3[])m_Vertices.Clone();
        m.m_Triangles = (int[])m_Triangles.Clone();
        m.m_Uv = (Vector2[])m_Uv.Clone();
        return m;
    }

    public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])value.Clone(); m_Bounds = null; } }
    public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
    public Vector2[] uv { get => (Vector2[])m_Uv.Clone(); set => m_Uv = (Vector2[])value.Clone(); }

    public void Clear()
    {
        m_Vertices = new Vector3[0];
        m_Triangles = new int[0];
        m_Uv = new Vector2[0];
        m_Bounds = null;
    }

    public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
    /// <summary>
    /// The submesh index is ignored and the whole triangle list is replaced, unlike Unity, which
    /// sets that submesh only.
    /// </summary>
    public void SetTriangles(List<int> inTriangles, int submesh) => m_Triangles = inTriangles.ToArray();
    public void SetUVs(int channel, List<Vector2> uvs)
    {
        // UVs for channels other than 0 are dropped, while Unity keeps them.
        if (channel == 0)
            m_Uv = uvs.ToArray();
    }

    // Normals are for lighting: there is no renderer.
    public void RecalculateNormals() { }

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
