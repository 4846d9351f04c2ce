using System;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Rotations of block offsets, corners and vectors by a block's SDirectionInfo, and the
    /// neighbourhoods of a position.
    /// </summary>
    public static class CUtility
    {
        public static readonly Vector3 rotateYPlus90 = new Vector3(0, 90, 0);

        /// <summary>
        /// Horizontal facings in steps of 90 degrees of yaw.
        /// </summary>
        private static readonly EDirection[] yawDirections = { EDirection.Front, EDirection.Right, EDirection.Back, EDirection.Left };

        #region Rotations
        /// <summary>
        /// Yaw in degrees for a facing: Front 0, Right 90, Back 180, Left 270; Up, Down and Default
        /// turn nothing.
        /// </summary>
        public static float ConvertDirectionIntoFloat(EDirection pDirection)
        {
            return Mathf.Max(0, Array.IndexOf(yawDirections, pDirection)) * 90f;
        }

        /// <summary>
        /// Turns a horizontal facing about y, for example Left by R180 gives Right; the others stay.
        /// </summary>
        public static EDirection RotateEDirection(EDirection pDirection, ERotation pRotation)
        {
            int index = Array.IndexOf(yawDirections, pDirection);
            return index < 0 ? pDirection : yawDirections[(index + (int)pRotation / 90) % 4];
        }

        /// <summary>
        /// The block's tilt about z, then its tilt about x, then the yaw of its facing (Unity's
        /// Euler order). The texture direction takes no part, as it changes face by face. The
        /// twelve hand modes of CPlayerManager give the twelve distinct stair orientations.
        /// </summary>
        public static Vector3 Rotate(Vector3 pVector, ref SDirectionInfo pDirections)
        {
            return RotateEuler(pVector, (float)pDirections.blockRotationX, ConvertDirectionIntoFloat(pDirections.blockDirection), (float)pDirections.blockRotationZ);
        }

        public static Vector3 Rotate(float x, float y, float z, ref SDirectionInfo pDirections)
        {
            return Rotate(new Vector3(x, y, z), ref pDirections);
        }

        /// <summary>
        /// A neighbour offset turned like the block's faces and rounded, so a face is tested
        /// against the cell it ends up facing.
        /// </summary>
        public static CPosition3 Rotate(int x, int y, int z, ref SDirectionInfo pDirections)
        {
            return Rotate(new Vector3(x, y, z), ref pDirections);
        }

        /// <summary>
        /// A model's cell offset turned as CBlock turns the model's vertices: the texture
        /// direction's yaw first, then the block's rotation.
        /// </summary>
        public static CPosition3 RotateModelOffset(CPosition3 pOffset, ref SDirectionInfo pDirections)
        {
            return Rotate(RotateEuler(pOffset.ToVector3(), 0, ConvertDirectionIntoFloat(pDirections.textureDirection), 0), ref pDirections);
        }

        public static Vector3 RotatePointAroundPivot(Vector3 pPoint, Vector3 pPivot, Vector3 pEulerAngles)
        {
            return RotateEuler(pPoint - pPivot, pEulerAngles.x, pEulerAngles.y, pEulerAngles.z) + pPivot;
        }

        /// <summary>
        /// Unity's rotation for Euler angles in degrees: about z, then x, then y.
        /// </summary>
        private static Vector3 RotateEuler(Vector3 v, float pX, float pY, float pZ)
        {
            float s, c, t;
            SinCos(pZ, out s, out c);
            t = v.x * c - v.y * s;
            v.y = v.x * s + v.y * c;
            v.x = t;
            SinCos(pX, out s, out c);
            t = v.y * c - v.z * s;
            v.z = v.y * s + v.z * c;
            v.y = t;
            SinCos(pY, out s, out c);
            t = v.x * c + v.z * s;
            v.z = v.z * c - v.x * s;
            v.x = t;
            return v;
        }

        private static void SinCos(float pDegrees, out float pSin, out float pCos)
        {
            // Rounded so right angles turn exactly.
            double radians = pDegrees * Math.PI / 180;
            pSin = (float)Math.Round(Math.Sin(radians), 7);
            pCos = (float)Math.Round(Math.Cos(radians), 7);
        }
        #endregion

        #region Neighbourhoods
        /// <summary>
        /// The cells at exactly pRange steps (the larger axis distance) from pCenter: a cube shell
        /// when pWithHeight is set, else a ring at pCenter's height. Range 0 gives pCenter.
        /// </summary>
        public static IEnumerable<CPosition3> GetNearPositionsInRange(CPosition3 pCenter, int pRange, bool pWithHeight)
        {
            int yRange = pWithHeight ? pRange : 0;
            for (int y = -yRange; y <= yRange; y++)
            {
                for (int x = -pRange; x <= pRange; x++)
                {
                    for (int z = -pRange; z <= pRange; z++)
                    {
                        if (Mathf.Abs(x) == pRange || Mathf.Abs(y) == pRange || Mathf.Abs(z) == pRange)
                        {
                            yield return new CPosition3(pCenter.x + x, pCenter.y + y, pCenter.z + z);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every position within pRange of pCenter on both axes, nearest rings first.
        /// </summary>
        public static IEnumerable<CPosition2> GetNearPositionsToRange(CPosition2 pCenter, int pRange)
        {
            for (int range = 0; range <= pRange; range++)
            {
                foreach (CPosition3 position in GetNearPositionsInRange(new CPosition3(pCenter.x, 0, pCenter.y), range, false))
                {
                    yield return new CPosition2(position.x, position.z);
                }
            }
        }
        #endregion
    }
}
