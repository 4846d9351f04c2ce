/*
 * Works out hits against soft objects: a pickaxe deals half the damage, an axe an eighth, a hammer
 * or sharp weapon a quarter, and anything else the full amount. Integer division rounds down, and
 * zero becomes 1 so every hit lowers health. For example, 10 damage from a hammer gives 10/4 = 2.
 * The protected override subtracts the result and clamps at zero, just as the base does.
 */
using System;


namespace CraftingDead
{
    /// <summary>
    /// Класс для расчета урона по мягким объектам.
    /// </summary>
    [Serializable]
    public class CDamageSoftHandler : CDamageHandlerBase
    {
        /// <summary>
        /// Passes the source's current health to the base, which uses it as both health and maximum
        /// for the copy.
        /// </summary>
        public CDamageSoftHandler(CDamageSoftHandler pDamageHandler) : base(pDamageHandler.health) { }
        public CDamageSoftHandler(short pHealth) : base(pHealth) { }


        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Pickaxe:
                    damage = pDamageInfo.damage / 2;
                    break;

                case EWeaponType.Axe:
                    damage = pDamageInfo.damage / 8;
                    break;

                case EWeaponType.Hammer:
                case EWeaponType.Sharp:
                    damage = pDamageInfo.damage / 4;
                    break;

                default:
                    damage = pDamageInfo.damage;
                    break;
            }

            // Example: 3 damage from an axe gives 3/8 = 0, which is raised to 1 here.
            if (damage == 0)
            {
                damage++;  // минимальный урон = 1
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
