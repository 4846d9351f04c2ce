using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Base of the game's behaviours. It declares no messages, so subclasses keep their own
    /// private Awake, Start and Update.
    /// </summary>
    public class CMonoBehaviour : MonoBehaviour
    {
    }
}
