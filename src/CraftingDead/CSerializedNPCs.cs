/*
 * Save data for NPCs, with one entry per NPC holding its kind, pose, moving state, health and
 * armor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// The NPC file: every living NPC.
    /// </summary>
    [Serializable]
    public class CSerializedNPCs : IJsonSerialized
    {
        public List<CSerializedNPC> npcs;

        /// <summary>
        /// Keeps the given list itself, not a copy, so later changes to it show here.
        /// </summary>
        public CSerializedNPCs(List<CSerializedNPC> pNpcs)
        {
            this.npcs = pNpcs;
        }
    }

    [Serializable]
    public class CSerializedNPC
    {
        public ENpcType type;
        public Vector3 position;
        public Quaternion rotation;
        public CNpcBase.EMovingState state;
        public int health;
        public int armor;
    }
}
