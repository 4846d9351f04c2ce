/*
 * Tracks the health of a damageable object, with a maximum fixed when it is constructed.
 * Subclasses override Damage(DamageInfo) to scale damage by weapon type and then pass the result
 * to the protected Damage(int), which subtracts it and clamps health at zero. GainHealth heals up
 * to the maximum.
 */
using System;
using UnityEngine;


namespace CraftingDead
{
    /// <summary>
    /// Базовый класс для расчета урона и здоровья.
    /// </summary>
    [Serializable]
    public class CDamageHandlerBase
    {
        /// <summary>
        /// Copies the source's current health as both health and maximum, so copying a damaged
        /// handler gives a lower maxHealth.
        /// </summary>
        public CDamageHandlerBase(CDamageHandlerBase pDamageHandler) : this(pDamageHandler.health) { }
        public CDamageHandlerBase(short pHealth)
        {
            this.health = pHealth;
            this.maxHealth = pHealth;
        }


        public short health { get; protected set; }
        public short maxHealth { get; private set; }

        public bool alive { get { return health > 0; } }
        public bool dead { get { return health <= 0; } }


        public virtual void Damage(DamageInfo pDamageInfo)
        {
            Damage(pDamageInfo.damage);
        }

        public virtual void Die()
        {
            this.health = 0;
        }

        protected virtual void Damage(int pRawDamage)
        {
            health -= (short)pRawDamage;

            if (health < 0)
            {
                health = 0;
            }
        }

        public virtual void GainHealth(int pValue)
        {
            // Example: health 8, maxHealth 10, gain 5 gives min(13, 10) = 10.
            health = (short)Mathf.Min(health + pValue, maxHealth);
        }
    }
}
