/*
 * Carries one hit: its damage, the weapon type that scales it, a force, and the transform it came
 * from, which may be null.
 */
using UnityEngine;
using System;

namespace CraftingDead
{
    [Serializable]
    public struct DamageInfo
    {
        public int damage;
        public EWeaponType weaponType;
        public float force;
        public Transform source;

        public DamageInfo(int pDamage, EWeaponType pWeaponType, float pForce = 0, Transform pSource = null)
        {
            this.damage = pDamage;
            this.weaponType = pWeaponType;
            this.force = pForce;
            this.source = pSource;
        }
    }
}
