/*
 * Five equality comparers for dictionary keys: the four enum comparers match keys with == and hash
 * by the key's integer value, while the position comparer passes both steps to CPosition2's own
 * Equals and GetHashCode.
 */
using System.Collections.Generic;

namespace CraftingDead
{
    // Dictionary key comparers that avoid boxing enum and struct keys.
    public class CPosition2Comparer : IEqualityComparer<CPosition2>
    {
        public bool Equals(CPosition2 a, CPosition2 b) { return a.Equals(b); }
        public int GetHashCode(CPosition2 pos) { return pos.GetHashCode(); }
    }

    public class EBlockTypeComparer : IEqualityComparer<EBlockType>
    {
        public bool Equals(EBlockType a, EBlockType b) { return a == b; }
        /// <summary>
        /// Equal enum values cast to the same integer, so this hash always agrees with the == test
        /// in Equals, as a dictionary requires.
        /// </summary>
        public int GetHashCode(EBlockType type) { return (int)type; }
    }

    public class EDirectionComparer : IEqualityComparer<EDirection>
    {
        public bool Equals(EDirection a, EDirection b) { return a == b; }
        public int GetHashCode(EDirection direction) { return (int)direction; }
    }

    public class ENpcTypeComparer : IEqualityComparer<ENpcType>
    {
        public bool Equals(ENpcType a, ENpcType b) { return a == b; }
        public int GetHashCode(ENpcType type) { return (int)type; }
    }

    public class ECraftingComboComparer : IEqualityComparer<ECraftingCombo>
    {
        public bool Equals(ECraftingCombo a, ECraftingCombo b) { return a == b; }
        public int GetHashCode(ECraftingCombo combo) { return (int)combo; }
    }
}
