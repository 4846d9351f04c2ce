/*
 * Keeps the player's block counts in a dictionary keyed by block type, where each entry also
 * records whether the item sits in the bottom bar. Init copies the starting items and caches the
 * bottom bar from the in-game controller singleton, so it must run before any method that touches
 * the bar. Adding and removing change counts only in survival mode, then tell the inventory menu
 * to refresh, load or unload that item's GUI and notify the bottom bar. SwitchItems moves items
 * between the bar's selected slot and the inventory by flipping the entries' flags, and the query
 * methods filter on that flag and on block category.
 */
using UnityEngine;
using System.Collections.Generic;
using CraftingDead;
using SolvoTix;

namespace CraftingDead
{
    public class CInventoryManager : CMonoBehaviour
    {
        [SerializeField]
        private CInventoryMenuScript inventoryMenuScript;
        /// <summary>
        /// Set only by Init; it stays null until then.
        /// </summary>
        private CBottomBarManager bottomBarManager;
        private Dictionary<EBlockType, SInventoryItem> inventoryItems = new Dictionary<EBlockType, SInventoryItem>();

        #region Properties
        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller's edits change the inventory
        /// itself.
        /// </summary>
        public Dictionary<EBlockType, SInventoryItem> itemsAll
        {
            get
            {
                return this.inventoryItems;
            }
        }

        /// <summary>
        /// Builds a new dictionary on every read, holding only the entries whose bottom-bar flag is
        /// false.
        /// </summary>
        public Dictionary<EBlockType, SInventoryItem> itemsInInventoryOnly
        {
            get
            {
                return this.GetItems(false);
            }
        }

        public Dictionary<EBlockType, SInventoryItem> itemsInBottomBarOnly
        {
            get
            {
                return this.GetItems(true);
            }
        }
        #endregion

        /// <summary>
        /// Overwrites entries with matching keys but keeps any other entries already present.
        /// </summary>
        public void Init(Dictionary<EBlockType, SInventoryItem> pInventoryItems)
        {
            this.bottomBarManager = SolvoTix.MonoSingleton<CInGameController>.Instance.bottomBar;
            foreach (var item in pInventoryItems)
            {
                this.inventoryItems[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent type, unlike GetItemAmount, which returns 0.
        /// </summary>
        public SInventoryItem GetItem(EBlockType pType)
        {
            return this.inventoryItems[pType];
        }

        public int GetItemAmount(EBlockType pType)
        {
            SInventoryItem item;
            return this.inventoryItems.TryGetValue(pType, out item) ? item.amount : 0;
        }

        /// <summary>
        /// Clears the flag of the bar's currently selected type and sets it on the incoming type.
        /// The menu then shows the old type in its selected place, and the bar shows the new one.
        /// SetItemState skips Default and absent types, so an empty slot swaps without error.
        /// </summary>
        public void SwitchItems(EBlockType pInventoryItemType)
        {
            EBlockType selectedType = bottomBarManager.selectedItemType;
            this.SetItemState(selectedType, false);
            this.SetItemState(pInventoryItemType, true);
            this.inventoryMenuScript.SetGuiItemOnSelectedPlace(selectedType);
            this.bottomBarManager.SetItemOnSelectedPlace(pInventoryItemType);
        }

        public void AddPiece(EBlockType pType)
        {
            // Pieces change only in survival mode; the other modes hold 99 of everything.
            if (SolvoTix.MonoSingleton<CInGameController>.Instance.gameMode != CCraftingDead.EGameMode.SurvivalMode)
            {
                return;
            }
            
            SInventoryItem item;
            // The changed item is stored back under its key, and the menu only refreshes the count
            // shown.
            if (this.inventoryItems.TryGetValue(pType, out item))
            {
                item.amount++;
                this.inventoryItems[pType] = item;
                this.inventoryMenuScript.RefreshItem(pType, item.amount);
            }
            else
            {
                // TryGetValue left item at its default, so a new entry starts at count 1 and needs
                // its GUI prefab loaded instead of refreshed.
                item.amount++;
                this.inventoryItems.Add(pType, item);
                this.inventoryMenuScript.LoadItemPrefab(pType);
            }
            this.bottomBarManager.OnAddedPiece(pType);
        }

        public void AddPiece(EBlockType pType, int pAmount)
        {
            // This check comes before the mode check, so a zero or negative amount logs a message
            // in every mode.
            if (pAmount <= 0)
            {
                Debug.Log("Nic k pridani.");
                return;
            }

            if (SolvoTix.MonoSingleton<CInGameController>.Instance.gameMode != CCraftingDead.EGameMode.SurvivalMode)
            {
                return;
            }

            SInventoryItem item;
            if (this.inventoryItems.TryGetValue(pType, out item))
            {
                // Example: with 3 stored, adding 5 stores and shows 8.
                item.amount += pAmount;
                this.inventoryItems[pType] = item;
                this.inventoryMenuScript.RefreshItem(pType, item.amount);
            }
            else
            {
                item.amount += pAmount;
                this.inventoryItems.Add(pType, item);
                this.inventoryMenuScript.LoadItemPrefab(pType);
            }
            this.bottomBarManager.OnAddedPiece(pType);
        }
        
        /// <summary>
        /// pAmount defaults to one piece. An absent type is caught as an exception, a message is
        /// logged, and nothing is changed or notified.
        /// </summary>
        public void RemovePiece(EBlockType pType, int pAmount = 1)
        {
            if (SolvoTix.MonoSingleton<CInGameController>.Instance.gameMode != CCraftingDead.EGameMode.SurvivalMode)
            {
                return;
            }

            SInventoryItem item;
            try
            {
                item = this.inventoryItems[pType];
            }
            catch (KeyNotFoundException)
            {
                Debug.Log("Tento blok neni v inventari!");
                return;
            }
            // An entry is dropped when the count reaches zero or less; any other result is stored
            // and shown as the new count.
            item.amount -= pAmount;
            // Example: with 2 stored and pAmount 3, the count becomes -1, so the entry is removed
            // and its prefab unloaded.
            if (item.amount <= 0)
            {
                this.inventoryItems.Remove(pType);
                this.inventoryMenuScript.UnloadItemPrefab(pType);
            }
            else
            {
                this.inventoryItems[pType] = item;
                this.inventoryMenuScript.RefreshItem(pType, item.amount);
            }
            this.bottomBarManager.OnRemovedPiece(pType);
        }

        public bool IsInInventory(EBlockType pType)
        {
            return this.inventoryItems.ContainsKey(pType);
        }

        /// <summary>
        /// An absent type leaves item at its default count of 0, so the result is true only when
        /// pAmount is 0 or less.
        /// </summary>
        public bool IsInInventoryAmount(EBlockType pType, int pAmount)
        {
            SInventoryItem item;
            this.inventoryItems.TryGetValue(pType, out item);
            return item.amount >= pAmount;
        }

        /// <summary>
        /// Changes only the stored flag; the GUI is not updated here.
        /// </summary>
        public void SetItemState(EBlockType pType, bool pInBottomBar)
        {
            if (pType == EBlockType.Default)
            {
                return;
            }
            SInventoryItem item;
            if (!this.inventoryItems.TryGetValue(pType, out item))
            {
                return;
            }
            item.inBottomBar = pInBottomBar;
            this.inventoryItems[pType] = item;
        }

        /// <summary>
        /// pInBottomBar true keeps only the bar's items, and false keeps only the inventory's.
        /// </summary>
        public Dictionary<EBlockType, SInventoryItem> GetItems(bool pInBottomBar)
        {
            Dictionary<EBlockType, SInventoryItem> items = new Dictionary<EBlockType, SInventoryItem>();
            foreach (var item in this.inventoryItems)
            {
                if (item.Value.inBottomBar == pInBottomBar)
                {
                    items.Add(item.Key, item.Value);
                }
            }
            return items;
        }

        /// <summary>
        /// pIgnoreBottomBar true skips items in the bar. An item passes when every bit of its
        /// category lies inside pCategory. Example: a category of bits A|B passes for pCategory
        /// A|B|C but not for A alone, and a category of 0 always passes.
        /// </summary>
        public List<EBlockType> GetItemTypesByCategory(EBlockCategory pCategory, bool pIgnoreBottomBar)
        {
            List<EBlockType> retVal = new List<EBlockType>();
            foreach (var item in this.inventoryItems)
            {
                if (pIgnoreBottomBar)
                {
                    if (item.Value.inBottomBar)
                    {
                        continue;
                    }
                }
                EBlockCategory c = CConfigBlocks.GetBlockCategory(item.Key);
                if ((c & pCategory) == c)
                {
                    retVal.Add(item.Key);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same bottom-bar filter as GetItemTypesByCategory, without the category test.
        /// </summary>
        public List<EBlockType> GetAllItemsType(bool pIgnoreBottomBar)
        {
            List<EBlockType> retVal = new List<EBlockType>();
            foreach (var item in this.inventoryItems)
            {
                if (pIgnoreBottomBar)
                {
                    if (item.Value.inBottomBar)
                    {
                        continue;
                    }
                }
                retVal.Add(item.Key);
            }
            return retVal;
        }

        /// <summary>
        /// Same filter as GetItemTypesByCategory, but returns the full key and item pairs.
        /// </summary>
        public List<KeyValuePair<EBlockType, SInventoryItem>> GetItemsByCategory(EBlockCategory pCategory, bool pIgnoreBottomBar)
        {
            List<KeyValuePair<EBlockType, SInventoryItem>> retVal = new List<KeyValuePair<EBlockType, SInventoryItem>>();
            foreach (var item in this.inventoryItems)
            {
                if (pIgnoreBottomBar)
                {
                    if (item.Value.inBottomBar)
                    {
                        continue;
                    }
                }
                EBlockCategory c = CConfigBlocks.GetBlockCategory(item.Key);
                if ((c & pCategory) == c)
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        public void RemoveAllItems()
        {
            // A new dictionary replaces the old one, so a dictionary handed out earlier by
            // itemsAll keeps the old entries. Only the bottom bar is reloaded here.
            this.inventoryItems = new Dictionary<EBlockType, SInventoryItem>();
            this.bottomBarManager.ReloadGUI();
        }

        public void ReloadGUI()
        {
            // The coroutine runs on this component, so it stops if this object is disabled or
            // destroyed.
            this.StartCoroutine(this.inventoryMenuScript.ReloadGUI());
        }
    }
}
