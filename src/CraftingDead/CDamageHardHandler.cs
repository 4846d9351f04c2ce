/*
 * Works out hits against hard blocks: a shovel deals a quarter of the damage, an axe or sharp
 * weapon an eighth, a hammer half, and any other weapon the full amount. Integer division rounds
 * down, and a result of zero is raised to 1. For example, 7 damage from an axe gives 7/8 = 0,
 * which becomes 1. The protected override repeats the base subtraction and clamp at zero.
 */
using System;


namespace CraftingDead
{
    /// <summary>
    /// Класс для расчета урона по твердым блокам.
    /// </summary>
    [Serializable]
    public class CDamageHardHandler : CDamageHandlerBase
    {
        /// <summary>
        /// Takes only the current health, so the copy's maxHealth equals the source's remaining
        /// health.
        /// </summary>
        public CDamageHardHandler(CDamageHardHandler pDamageHandler) : base(pDamageHandler.health) { }
        public CDamageHardHandler(short pHealth) : base(pHealth) { }


        public override void Damage(DamageInfo pDamageInfo)
        {
            int damage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Shovel:
                    damage = pDamageInfo.damage / 4;
                    break;

                case EWeaponType.Axe:
                case EWeaponType.Sharp:
                    damage = pDamageInfo.damage / 8;
                    break;

                case EWeaponType.Hammer:
                    damage = pDamageInfo.damage / 2;
                    break;

                default:
                    damage = pDamageInfo.damage;
                    break;
            }

            // Without this step a weak hit would round to 0 and never wear the block down.
            if (damage == 0)
            {
                damage++; // минимальный урон всегда 1.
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
