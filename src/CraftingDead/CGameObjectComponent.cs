using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Sits on every model block prefab. CBlock copies the model's mesh into the chunk mesh,
    /// moved by posOffset inside the cell.
    /// </summary>
    public class CGameObjectComponent : MonoBehaviour
    {
        public Vector3 posOffset;

        public Mesh sharedMesh
        {
            get { return GetComponent<MeshFilter>().sharedMesh; }
        }
    }
}
