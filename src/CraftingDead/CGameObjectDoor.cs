using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// A door model; an open door swings its vertices about the hinge at pivot.
    /// </summary>
    public class CGameObjectDoor : CGameObjectComponent
    {
        public Vector3 pivot;
    }
}
