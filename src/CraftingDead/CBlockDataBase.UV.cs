using UnityEngine;

namespace CraftingDead {
    public abstract partial class CBlockDataBase {
        #region UVs
        /// <summary>
        /// Atlas tiles are 1/16 of the texture on each side.
        /// </summary>
        protected const float C_TILE_SIZE = 0.0625f;

        /// <summary>
        /// The face's whole tile, corners in the order the face methods pass their vertices:
        /// bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        protected void FaceUVs(EDirection pDirection, out Vector2 uv1, out Vector2 uv2, out Vector2 uv3, out Vector2 uv4) {
            TileUVs(pDirection, 0, 0, 1, 1, false, out uv1, out uv2, out uv3, out uv4);
        }

        /// <summary>
        /// Half the tile for a quad whose first edge is full length and second edge half: the
        /// corners start top-left and run along the tile's width first. pUpper picks the upper
        /// half.
        /// </summary>
        protected void FaceHalfHorizontalUVs(EDirection pDirection, out Vector2 uv1, out Vector2 uv2, out Vector2 uv3, out Vector2 uv4, bool pUpper = false) {
            TileUVs(pDirection, 0, pUpper ? 0.5f : 0, 1, pUpper ? 1 : 0.5f, true, out uv1, out uv2, out uv3, out uv4);
        }

        /// <summary>
        /// Half the tile for a quad whose first edge is half length, in FaceUVs' corner order.
        /// pLower picks the lower half, which continues a riser's upper half on the same side.
        /// </summary>
        protected void FaceHalfVerticalUVs(EDirection pDirection, out Vector2 uv1, out Vector2 uv2, out Vector2 uv3, out Vector2 uv4, bool pLower) {
            TileUVs(pDirection, 0, pLower ? 0 : 0.5f, 1, pLower ? 0.5f : 1, false, out uv1, out uv2, out uv3, out uv4);
        }

        /// <summary>
        /// A quarter of the tile in FaceUVs' corner order.
        /// </summary>
        protected void FaceQuarterUVs(EDirection pDirection, out Vector2 uv1, out Vector2 uv2, out Vector2 uv3, out Vector2 uv4, bool pRight, bool pLower) {
            TileUVs(pDirection, pRight ? 0.5f : 0, pLower ? 0 : 0.5f, pRight ? 1 : 0.5f, pLower ? 0.5f : 1, false, out uv1, out uv2, out uv3, out uv4);
        }

        /// <summary>
        /// The part (u0,v0)-(u1,v1) of the tile, in fractions of a tile. pTurned starts at the
        /// top-left corner instead of the bottom-left.
        /// </summary>
        private void TileUVs(EDirection pDirection, float u0, float v0, float u1, float v1, bool pTurned, out Vector2 uv1, out Vector2 uv2, out Vector2 uv3, out Vector2 uv4) {
            CPosition2 tile = TexturePosition(pDirection);
            Vector2 bottomLeft = new Vector2((tile.x + u0) * C_TILE_SIZE, (tile.y + v0) * C_TILE_SIZE);
            Vector2 topLeft = new Vector2((tile.x + u0) * C_TILE_SIZE, (tile.y + v1) * C_TILE_SIZE);
            Vector2 topRight = new Vector2((tile.x + u1) * C_TILE_SIZE, (tile.y + v1) * C_TILE_SIZE);
            Vector2 bottomRight = new Vector2((tile.x + u1) * C_TILE_SIZE, (tile.y + v0) * C_TILE_SIZE);
            if (pTurned) {
                uv1 = topLeft;
                uv2 = topRight;
                uv3 = bottomRight;
                uv4 = bottomLeft;
            } else {
                uv1 = bottomLeft;
                uv2 = topLeft;
                uv3 = topRight;
                uv4 = bottomRight;
            }
        }
        #endregion
    }
}
