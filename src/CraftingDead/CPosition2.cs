/*
 * Integer 2D grid position with value equality, hashing and simple arithmetic; conversions to 3D
 * put y on the z axis with height 0.
 */
using System;
using UnityEngine;

namespace CraftingDead {
    [Serializable]
    public struct CPosition2 : IEquatable<CPosition2> {
        public int x;
        public int y;

        public CPosition2(int x, int y) {
            this.x = x;
            this.y = y;
        }

        public static readonly CPosition2 zero = new CPosition2(0, 0);

        public Vector2 ToVector2() {
            return new Vector2(x, y);
        }

        /// <summary>
        /// (2, 5) becomes (2, 0, 5); ToPosition3 maps the same way.
        /// </summary>
        public Vector3 ToVector3() {
            return new Vector3(x, 0, y);
        }

        public CPosition3 ToPosition3() {
            return new CPosition3(x, 0, y);
        }

        /// <summary>
        /// A boxed CPosition2 compares by value; any other object, null included, is unequal.
        /// </summary>
        public override bool Equals(object other) {
            if (!(other is CPosition2)) {
                return false;
            }
            return this.Equals((CPosition2)other);
        }

        public bool Equals(CPosition2 other) {
            return this.x == other.x && this.y == other.y;
        }

        public override int GetHashCode() {
            // Multiplication binds before XOR, so (1, 2) hashes to 397 ^ 2 = 399.
            return this.x * 397 ^ this.y;
        }

        public override string ToString() {
            return "[" + x + ", " + y + "]";
        }

        public static bool operator ==(CPosition2 pos1, CPosition2 pos2) {
            return (pos1.x == pos2.x && pos1.y == pos2.y);
        }

        public static bool operator !=(CPosition2 pos1, CPosition2 pos2) {
            return (pos1.x != pos2.x || pos1.y != pos2.y);
        }

        public static CPosition2 operator +(CPosition2 pos1, CPosition2 pos2) {
            return new CPosition2(pos1.x + pos2.x, pos1.y + pos2.y);
        }

        public static CPosition2 operator *(CPosition2 pos, int val) {
            return new CPosition2(pos.x * val, pos.y * val);
        }

        /// <summary>
        /// Integer division truncates toward zero: (-3, 5) / 2 gives (-1, 2), and a zero divisor
        /// throws.
        /// </summary>
        public static CPosition2 operator /(CPosition2 pos, int val) {
            return new CPosition2(pos.x / val, pos.y / val);
        }
    }
}
