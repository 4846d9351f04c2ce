/*
 * Applies hits to an enemy: the weapon type scales the raw damage, armor then reduces it against a
 * base of 125, and health never drops below 0. An immortal handler ignores damage, though the
 * source of each hit is still recorded.
 */
using UnityEngine;
using System;

namespace CraftingDead
{
    [Serializable]
    public class CDamageEnemyHandler : CDamageHandlerBase
    {
        public short armor { get; private set; }
        public bool immortal { get; private set; }
        public Transform lastDamageSource { get; private set; }

        public CDamageEnemyHandler(CDamageEnemyHandler pDamageHandler) : this(pDamageHandler.health, pDamageHandler.armor, pDamageHandler.immortal, pDamageHandler.lastDamageSource) { }
        public CDamageEnemyHandler(short pHealth, short pArmor, bool pImmortal = false, Transform pLastDamageSource = null) : base(pHealth)
        {
            this.armor = pArmor;
            this.immortal = pImmortal;
            this.lastDamageSource = pLastDamageSource;
        }

        public override void Damage(DamageInfo pDamageInfo)
        {
            // Shovel halves with integer division and Sharp multiplies by 1.5 and truncates:
            // damage 5 gives 2 or 7. A result of 0 becomes 1.
            int rawDamage;
            switch (pDamageInfo.weaponType)
            {
                case EWeaponType.Shovel:
                    rawDamage = pDamageInfo.damage / 2;
                    break;
                case EWeaponType.Sharp:
                    rawDamage = (int)(pDamageInfo.damage * 1.5);
                    break;
                default:
                    rawDamage = pDamageInfo.damage;
                    break;
            }
            if (rawDamage == 0)
                rawDamage++;
            this.Damage(rawDamage);
            this.lastDamageSource = pDamageInfo.source;
        }

        protected override void Damage(int pRawDamage)
        {
            if (this.immortal)
                return;

            // Armor removes its share out of 125 in integer arithmetic: raw 10 with armor 25 gives
            // 10 × 100 / 125 = 8.
            this.health -= (short)(pRawDamage * (125 - this.armor) / 125);
            if (this.health < 0)
                this.health = 0;
        }

        public void GainArmor(int pValue)
        {
            // Armor is capped at C_MAX_ARMOR here and floored at 0 in LoseArmor.
            this.armor = (short)Mathf.Min(this.armor + pValue, CConfigGame.C_MAX_ARMOR);
        }

        public void LoseArmor(int pValue)
        {
            this.armor = (short)Mathf.Max(this.armor - pValue, 0);
        }
    }
}
