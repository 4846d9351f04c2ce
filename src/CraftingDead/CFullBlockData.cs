using UnityEngine;

namespace CraftingDead {
    /// <summary>
    /// Unit cube centred on pos. Each corner is pos plus or minus 0.5 on each axis, rotated by the
    /// block's directions; for example, an unrotated block at (2,5,1) has its up face at y 5.5.
    /// </summary>
    public abstract class CFullBlockData : CBlockDataBase {
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            // The four UVs below are added in the same corner order, so changing the order of one
            // means changing the other.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 b_q, a_t, a_q, b_t;
            // Each face passes the UV outputs in its own order to line up with its corners.
            this.FaceUVs(EDirection.Up, out b_q, out a_t, out a_q, out b_t);
            pMeshData.Add4Uvs(b_q, a_t, a_q, b_t, containsAlpha);
        }

        public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 a_q, b_q, b_t, a_t;
            this.FaceUVs(EDirection.Down, out a_q, out b_q, out b_t, out a_t);
            pMeshData.Add4Uvs(a_q, b_q, b_t, a_t, containsAlpha);
        }

        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            // South is +z and North is -z, matching the neighbour offsets CBlock checks. South
            // uses the Back texture side.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 b_t, b_q, a_q, a_t;
            this.FaceUVs(EDirection.Back, out b_t, out b_q, out a_q, out a_t);
            pMeshData.Add4Uvs(b_t, b_q, a_q, a_t, containsAlpha);
        }

        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            // North uses the Front texture side.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 a_q, a_t, b_t, b_q;
            this.FaceUVs(EDirection.Front, out a_q, out a_t, out b_t, out b_q);
            pMeshData.Add4Uvs(a_q, a_t, b_t, b_q, containsAlpha);
        }

        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            // East is +x with the Right texture side; West is -x with the Left side.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 b_q, a_q, a_t, b_t;
            this.FaceUVs(EDirection.Right, out b_q, out a_q, out a_t, out b_t);
            pMeshData.Add4Uvs(b_q, a_q, a_t, b_t, containsAlpha);
        }

        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 b_t, b_q, a_q, a_t;
            this.FaceUVs(EDirection.Left, out b_t, out b_q, out a_q, out a_t);
            pMeshData.Add4Uvs(b_t, b_q, a_q, a_t, containsAlpha);
        }
    }
}
