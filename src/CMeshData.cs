/*
 * Collects geometry for one mesh build in three separate buffer sets: collider triangles, opaque
 * render triangles with UVs, and transparent render triangles with UVs. Callers append faces with
 * AddVerticesAndTriangles, which never shares vertices between faces. They add matching UVs in the
 * same order with one of the UV methods, then hand the lists to Unity meshes. Clear empties every
 * list so one instance can be filled again for the next build.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMeshData
{
    /// <summary>
    /// Initial list capacities, so a typical build appends without growing the lists; the lists
    /// still grow past these sizes when more is added.
    /// </summary>
    private const int C_COLLIDER_MESH_SIZE = 32000, C_SOLID_MESH_SIZE = 32000;
    private const int C_TRANSPARENT_MESH_SIZE = 512;

    /// <summary>
    /// Collider geometry has no UVs and takes both opaque and transparent faces, since the
    /// transparent flag is not consulted for it.
    /// </summary>
    public readonly List<Vector3> colVertices = new List<Vector3>(C_COLLIDER_MESH_SIZE);
    public readonly List<int> colTriangles = new List<int>(C_COLLIDER_MESH_SIZE);

    /// <summary>
    /// vertices, triangles and uv are parallel by index: uv[i] belongs to vertices[i]. Nothing here
    /// checks that uv and vertices stay the same length, so each face's UVs must be added in the
    /// same order as its vertices.
    /// </summary>
    public readonly List<Vector3> vertices = new List<Vector3>(C_SOLID_MESH_SIZE);
    public readonly List<int> triangles = new List<int>(C_SOLID_MESH_SIZE);
    public readonly List<Vector2> uv = new List<Vector2>(C_SOLID_MESH_SIZE);

    public readonly List<Vector3> verticesTransparent = new List<Vector3>(C_TRANSPARENT_MESH_SIZE);
    public readonly List<int> trianglesTransparent = new List<int>(C_TRANSPARENT_MESH_SIZE);
    public readonly List<Vector2> uvTransparent = new List<Vector2>(C_TRANSPARENT_MESH_SIZE);

    /// <summary>
    /// Appends one triangle: its three vertices go to the end of the chosen list and the indices
    /// point at them. Example: with 6 opaque vertices already stored, count becomes 9 and the
    /// indices 6, 7, 8 are added. pGenerateMesh and pGenerateCollider are independent, so a face
    /// can be collision-only or render-only.
    /// </summary>
    public void AddVerticesAndTriangles(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, bool pGenerateCollider, bool pTransparent, bool pGenerateMesh = true)
    {
        if (pGenerateMesh)
        {
            if (pTransparent)
            {
                this.verticesTransparent.Add(vertex1);
                this.verticesTransparent.Add(vertex2);
                this.verticesTransparent.Add(vertex3);

                int count = this.verticesTransparent.Count;
                this.trianglesTransparent.Add(count - 3);
                this.trianglesTransparent.Add(count - 2);
                this.trianglesTransparent.Add(count - 1);
            }
            else
            {
                this.vertices.Add(vertex1);
                this.vertices.Add(vertex2);
                this.vertices.Add(vertex3);
                
                int count = this.vertices.Count;
                this.triangles.Add(count - 3);
                this.triangles.Add(count - 2);
                this.triangles.Add(count - 1);
            }
        }

        if (pGenerateCollider)
        {
            this.colVertices.Add(vertex1);
            this.colVertices.Add(vertex2);
            this.colVertices.Add(vertex3);
            
            int count = this.colVertices.Count;
            this.colTriangles.Add(count - 3);
            this.colTriangles.Add(count - 2);
            this.colTriangles.Add(count - 1);
        }
    }

    /// <summary>
    /// Appends a quad as two triangles sharing the vertex1 to vertex3 diagonal: (1,2,3) and
    /// (1,3,4). Example: on an empty list count is 4 after the adds, giving indices 0,1,2 and
    /// 0,2,3. The four vertices therefore have to be given in order round the quad's edge.
    /// </summary>
    public void AddVerticesAndTriangles(Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4, bool pGenerateCollider, bool pTransparent, bool pGenerateMesh = true)
    {
        if (pGenerateMesh)
        {
            if (pTransparent)
            {
                this.verticesTransparent.Add(vertex1);
                this.verticesTransparent.Add(vertex2);
                this.verticesTransparent.Add(vertex3);
                this.verticesTransparent.Add(vertex4);

                int count = this.verticesTransparent.Count;
                this.trianglesTransparent.Add(count - 4);
                this.trianglesTransparent.Add(count - 3);
                this.trianglesTransparent.Add(count - 2);

                this.trianglesTransparent.Add(count - 4);
                this.trianglesTransparent.Add(count - 2);
                this.trianglesTransparent.Add(count - 1);
            }
            else
            {
                this.vertices.Add(vertex1);
                this.vertices.Add(vertex2);
                this.vertices.Add(vertex3);
                this.vertices.Add(vertex4);

                int count = this.vertices.Count;
                this.triangles.Add(count - 4);
                this.triangles.Add(count - 3);
                this.triangles.Add(count - 2);

                this.triangles.Add(count - 4);
                this.triangles.Add(count - 2);
                this.triangles.Add(count - 1);
            }
        }

        if (pGenerateCollider)
        {
            this.colVertices.Add(vertex1);
            this.colVertices.Add(vertex2);
            this.colVertices.Add(vertex3);
            this.colVertices.Add(vertex4);

            int count = this.colVertices.Count;
            this.colTriangles.Add(count - 4);
            this.colTriangles.Add(count - 3);
            this.colTriangles.Add(count - 2);

            this.colTriangles.Add(count - 4);
            this.colTriangles.Add(count - 2);
            this.colTriangles.Add(count - 1);
        }
    }

    /// <summary>
    /// The Vector3 arguments are converted to Vector2 when added, keeping only x and y.
    /// </summary>
    public void Add3Uvs(Vector3 pUV1, Vector3 pUV2, Vector3 pUV3, bool pTransparent)
    {
        if (pTransparent)
        {
            this.uvTransparent.Add(pUV1);
            this.uvTransparent.Add(pUV2);
            this.uvTransparent.Add(pUV3);
        }
        else
        {
            this.uv.Add(pUV1);
            this.uv.Add(pUV2);
            this.uv.Add(pUV3);
        }
    }

    public void Add4Uvs(Vector2 pUV1, Vector2 pUV2, Vector2 pUV3, Vector2 pUV4, bool pTransparent)
    {
        if (pTransparent)
        {
            this.uvTransparent.Add(pUV1);
            this.uvTransparent.Add(pUV2);
            this.uvTransparent.Add(pUV3);
            this.uvTransparent.Add(pUV4);
        }
        else
        {
            this.uv.Add(pUV1);
            this.uv.Add(pUV2);
            this.uv.Add(pUV3);
            this.uv.Add(pUV4);
        }
    }

    /// <summary>
    /// Adds the array's UVs in order; its length has to match the number of vertices added for the
    /// same faces.
    /// </summary>
    public void AddAllUvs(Vector2[] pUVs, bool pTransparent)
    {
        if (pTransparent)
            this.uvTransparent.AddRange(pUVs);
        else
            this.uv.AddRange(pUVs);
    }

    /// <summary>
    /// List.Clear keeps each list's capacity, so reusing an instance avoids reallocating.
    /// </summary>
    public void Clear()
    {
        this.colTriangles.Clear();
        this.colVertices.Clear();
        this.triangles.Clear();
        this.uv.Clear();
        this.vertices.Clear();
        this.trianglesTransparent.Clear();
        this.uvTransparent.Clear();
        this.verticesTransparent.Clear();
    }
}
