/*
 * Builds the six sides of a unit cube for full blocks. Each side adds four corners at half-unit
 * offsets from the block centre, each offset rotated by the block's directions, then four UVs for
 * the matching texture side from FaceUVs. Only the six axis faces are overridden, so the diagonal
 * and Collider methods stay empty and a full block gets collider faces only through the
 * same-geometry path.
 */
using UnityEngine;

namespace CraftingDead {
    public abstract class CFullBlockData : CBlockDataBase {
        public override void FaceDataUp(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            // Unrotated, the up quad lies in the plane y + 0.5 and spans x and z from -0.5 to 0.5
            // around pos; each other face follows the same scheme on its own plane.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            // The UVs are added right after the four corners, in the same corner order.
            Vector2 uv1, uv2, uv3, uv4;
            this.FaceUVs(EDirection.Up, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }

        public override void FaceDataDown(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            // The down quad lies at y - 0.5 and lists the same x, z square in the reverse order of
            // the up quad.
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 uv1, uv2, uv3, uv4;
            this.FaceUVs(EDirection.Down, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }

        /// <summary>
        /// South is the +z side and takes the Back texture side; north below is -z with Front,
        /// matching the neighbour offsets CBlock tests for each face.
        /// </summary>
        public override void FaceDataSouth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 uv1, uv2, uv3, uv4;
            this.FaceUVs(EDirection.Back, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }

        public override void FaceDataNorth(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 uv1, uv2, uv3, uv4;
            this.FaceUVs(EDirection.Front, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }

        /// <summary>
        /// East is +x with the Right texture side; west below is -x with Left.
        /// </summary>
        public override void FaceDataEast(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(0.5f, -0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(0.5f, -0.5f, 0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 uv1, uv2, uv3, uv4;
            this.FaceUVs(EDirection.Right, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }

        public override void FaceDataWest(Vector3 pos, CMeshData pMeshData, ref SDirectionInfo pDirections, bool pGenerateColliders) {
            pMeshData.AddVerticesAndTriangles(
                pos + CUtility.Rotate(-0.5f, -0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, 0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, 0.5f, -0.5f, ref pDirections),
                pos + CUtility.Rotate(-0.5f, -0.5f, -0.5f, ref pDirections),
                pGenerateColliders, containsAlpha, true
            );
            Vector2 uv1, uv2, uv3, uv4;
            this.FaceUVs(EDirection.Left, out uv1, out uv2, out uv3, out uv4);
            pMeshData.Add4Uvs(uv1, uv2, uv3, uv4, containsAlpha);
        }
    }
}
