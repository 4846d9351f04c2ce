using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Cached vectors, so hot loops do not build new ones.
    /// </summary>
    public static class Vector3X
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 one = new Vector3(1, 1, 1);
        public static readonly Vector3 up = new Vector3(0, 1, 0);
    }
}
