/*
 * Works out hits against wooden blocks: a pickaxe deals a quarter of the damage, a shovel an
 * eighth, a hammer or sharp weapon half, and other weapons the full amount. Integer division
 * rounds down, and a zero result is raised to 1. For example, 5 damage from a shovel gives 5/8 =
 * 0, which becomes 1. The protected override subtracts the result and clamps health at zero, as
 * the base does.
 */
using System;


namespace CraftingDead
{
    /// <summary>
    /// Класс для расчета урона по блокам из дерева.
    /// </summary>
    [Serializable]
    public class CDamageWoodHandler : CDamageHandlerBase
    {
        /// <summary>
        /// The copy starts with the source's current health as its maximum as well.
        /// </summary>
        public CDamageWoodHandler(CDamageWoodHandler pDamageHandler) : base(pDamageHandler.health) { }
        public CDamageWoodHandler(short pHealth) : base(pHealth) { }


        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Pickaxe:
                    damage = pDamageInfo.damage / 4;
                    break;

                case EWeaponType.Shovel:
                    damage = pDamageInfo.damage / 8;
                    break;

                case EWeaponType.Hammer:
                case EWeaponType.Sharp:
                    damage = pDamageInfo.damage / 2;
                    break;

                default:
                    damage = pDamageInfo.damage;
                    break;
            }

            // Example: 9 damage from a hammer gives 9/2 = 4; only results that round to 0 are
            // changed here.
            if (damage == 0)
            {
                damage++; // минимальный урон = 1
            }

            base.Damage(damage);
        }

        protected override void Damage(int pRawDamage)
        {
            health -= (short)pRawDamage;

            if (health < 0)
            {
                health = 0;
            }
        }
    }
}
