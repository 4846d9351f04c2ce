/*
 * Declares an empty component type that adds no members to CMonoBehaviour.
 */
namespace CraftingDead
{
    public class CWeaponManager : CMonoBehaviour
    {
    }
}
