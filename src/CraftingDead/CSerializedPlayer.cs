using System;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// The player file. Inventory keys and values are paired by index.
    /// </summary>
    [Serializable]
    public class CSerializedPlayer : IJsonSerialized
    {
        public Vector3 position;
        public Quaternion rotation;
        public Quaternion cameraRotation;
        public int health;
        public int armor;
        public EBlockType[] inventoryItemsKeys;
        public SInventoryItem[] inventoryItemsValues;
        public EBlockType[] backpackItems;
        public int backpackSelectedIndex;
    }
}
