/*
 * Integer cell coordinates with value equality, component-wise arithmetic and rounding from
 * Vector3, so positions work both as dictionary keys and as block offsets. CPosition3Comparer
 * hands the struct's own Equals and GetHashCode to any dictionary built with it, as
 * CSerializedChunk does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead {
    [Serializable]
    public struct CPosition3 : IEquatable<CPosition3> {
        /// <summary>
        /// Public mutable fields on a struct, so changing a copy leaves the original as it was.
        /// </summary>
        public int x;
        public int y;
        public int z;

        public CPosition3(int x, int y, int z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static readonly CPosition3 zero = new CPosition3(0, 0, 0);
        public static readonly CPosition3 up = new CPosition3(0, 1, 0);
        public static readonly CPosition3 down = new CPosition3(0, -1, 0);
        public static readonly CPosition3 left = new CPosition3(-1, 0, 0);
        public static readonly CPosition3 right = new CPosition3(1, 0, 0);
        /// <summary>
        /// The Front side is -z, so forward is (0,0,-1) and back (0,0,1), unlike Vector3.
        /// </summary>
        public static readonly CPosition3 forward = new CPosition3(0, 0, -1);
        public static readonly CPosition3 back = new CPosition3(0, 0, 1);

        public Vector3 ToVector3() {
            return new Vector3(x, y, z);
        }

        public override bool Equals(object other) {
            // Any boxed value that is not a CPosition3, null included, is unequal.
            return other is CPosition3 && this.Equals((CPosition3)other);
        }

        public bool Equals(CPosition3 other) {
            return this.x == other.x && this.y == other.y && this.z == other.z;
        }

        public override int GetHashCode() {
            // Uses only x, y and z, so equal positions always hash alike; (1, 2, 3) gives (399 *
            // 397) ^ 3 = 158400.
            return (this.x * 397 ^ this.y) * 397 ^ this.z;
        }

        /// <summary>
        /// Compares field by field through the typed Equals, with no boxing.
        /// </summary>
        public static bool operator ==(CPosition3 pos1, CPosition3 pos2) {
            return pos1.Equals(pos2);
        }

        public static bool operator !=(CPosition3 pos1, CPosition3 pos2) {
            return !pos1.Equals(pos2);
        }

        public static CPosition3 operator +(CPosition3 pos1, CPosition3 pos2) {
            return new CPosition3(pos1.x + pos2.x, pos1.y + pos2.y, pos1.z + pos2.z);
        }

        public static CPosition3 operator -(CPosition3 pos1, CPosition3 pos2) {
            return new CPosition3(pos1.x - pos2.x, pos1.y - pos2.y, pos1.z - pos2.z);
        }

        /// <summary>
        /// Scales an offset, for example up * 3 gives (0, 3, 0).
        /// </summary>
        public static CPosition3 operator *(CPosition3 pos, int val) {
            return new CPosition3(pos.x * val, pos.y * val, pos.z * val);
        }

        /// <summary>
        /// Integer division truncates toward zero, like CPosition2's.
        /// </summary>
        public static CPosition3 operator /(CPosition3 pos, int val) {
            // (-3, 4, 5) / 2 gives (-1, 2, 2); a zero divisor throws DivideByZeroException.
            return new CPosition3(pos.x / val, pos.y / val, pos.z / val);
        }

        /// <summary>
        /// Blocks are centred on whole numbers, so each axis is rounded: (2.4, -0.6, 7) gives
        /// (2, -1, 7).
        /// </summary>
        public static implicit operator CPosition3(Vector3 v) {
            // Mathf.RoundToInt sends halves to the even number, so 0.5 gives 0 and 1.5 gives 2.
            return new CPosition3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
        }
    }

    public class CPosition3Comparer : IEqualityComparer<CPosition3> {
        public bool Equals(CPosition3 a, CPosition3 b) {
            return a.Equals(b);
        }

        public int GetHashCode(CPosition3 pos) {
            return pos.GetHashCode();
        }
    }
}
