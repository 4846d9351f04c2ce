// Stand-in for Unity's MeshFilter: holds the mesh of an object.
namespace UnityEngine;

public sealed class MeshFilter : Component
{
    public Mesh sharedMesh;
    [System.NonSerialized] Mesh m_Instance;

    // Like Unity, reading mesh gives this filter its own copy of the shared mesh.
    public Mesh mesh
    {
        get
        {
            if (m_Instance == null || m_Instance != sharedMesh)
                sharedMesh = m_Instance = sharedMesh != null ? Instantiate(sharedMesh) : new Mesh();
            return m_Instance;
        }
        set => sharedMesh = m_Instance = value;
    }
}
