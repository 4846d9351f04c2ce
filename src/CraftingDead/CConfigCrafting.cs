/*
 * Holds static crafting data keyed by ECraftingCombo. One table lists the resources each combo
 * consumes, a second holds the single product and produce time it yields, and a private, mutable
 * third table gives each combo a UI tab, a crafting source and a favorite flag. Every query method
 * reads only the category table, except GetAllItems, which lists the product keys. The category
 * table has 30 entries and lacks the Glass01 and Glass02 combos found in the other two tables, so
 * GetAllItems returns those two but the category queries never do. SetCraftComboFavorite is the
 * only writer, and every later query sees its changes.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CraftingDead
{
    /// <summary>
    /// A block type paired with a count, used both for recipe inputs and for what a recipe yields.
    /// </summary>
    public struct SCraftingResource
    {
        public EBlockType blockType;
        public int amount;

        public SCraftingResource(EBlockType pBlockType, int pAmount) 
        {
            blockType = pBlockType;
            amount = pAmount;
        }

        /// <summary>
        /// Builds the empty resource: block type None with amount 0.
        /// </summary>
        public SCraftingResource(int p)
        {
            blockType = EBlockType.None;
            amount = 0;
        }
    }

    /// <summary>
    /// The output of one combo: the resource produced and the stored time needed to produce it.
    /// </summary>
    public struct SCraftingProduct 
    {
        public SCraftingResource product;
        public float produceTime;

        public SCraftingProduct(SCraftingResource pProduct, float pProduceTime)
        {
            product = pProduct;
            produceTime = pProduceTime;
        }

        /// <summary>
        /// The produce time defaults to 0.
        /// </summary>
        public SCraftingProduct(SCraftingResource pProduct) 
        {
            product = pProduct;
            produceTime = 0;
        }
    }

    /// <summary>
    /// The tab a combo is listed under, the source needed to craft it, and whether it is marked as
    /// a favorite.
    /// </summary>
    public struct SCraftingCategory 
    {
        public ECraftingTab tab;
        public ECraftingSource source;
        public bool isFavorite;

        public SCraftingCategory(ECraftingTab pCraftingTab, ECraftingSource pSource, bool pIsFavorite = false) 
        {
            tab = pCraftingTab;
            source = pSource;
            isFavorite = pIsFavorite;
        }

        /// <summary>
        /// Matching is asymmetric, because only this instance's source acts as a wildcard. Tabs
        /// must always be equal. A source of None on this side matches any requested source, and
        /// the favorite flag is checked only when pControlFavorite is true. Example: a stored
        /// (Block, None) matches the query (Block, Furnace), but a stored (Weapon, CraftingTable)
        /// does not match the query (Weapon, None).
        /// </summary>
        public bool Compare(SCraftingCategory pCategory, bool pControlFavorite = false) 
        {
            return (pCategory.tab == tab && (source == ECraftingSource.None || pCategory.source == source) && (!pControlFavorite || isFavorite == pCategory.isFavorite));
        }
    }

    public static class CConfigCrafting 
    {
        /// <summary>
        /// Lists the inputs consumed per combo, and one array may hold several resources, e.g.
        /// StonePickAxe01 takes 2 GrayBrick and 2 PlankOak. Keys are compared with
        /// ECraftingComboComparer. A key repeated in this initializer would make Add throw while
        /// the class is initialized, so each key appears once.
        /// </summary>
        public static readonly Dictionary<ECraftingCombo, SCraftingResource[]> craftingCombosResources = new Dictionary<ECraftingCombo, SCraftingResource[]>(new ECraftingComboComparer()) {
            {ECraftingCombo.Glass01, new []{new SCraftingResource(EBlockType.Rose, 2)} },
            {ECraftingCombo.Glass02, new []{new SCraftingResource(EBlockType.Flower, 2)} },
            {ECraftingCombo.PlankWood01, new []{new SCraftingResource(EBlockType.LogOak, 1)} },
            {ECraftingCombo.PlankWood02, new []{new SCraftingResource(EBlockType.LogBigOak, 1)} },
            {ECraftingCombo.PlankWood03, new []{new SCraftingResource(EBlockType.LogSpruce, 1)} },
            {ECraftingCombo.PlankWood04, new []{new SCraftingResource(EBlockType.LogBirch, 1)} },
            {ECraftingCombo.PlankWood05, new []{new SCraftingResource(EBlockType.LogJungle, 1)} },

            {ECraftingCombo.PlankBirch01, new []{new SCraftingResource(EBlockType.LogBirch, 4)} },
            {ECraftingCombo.PlankBigOak01, new []{new SCraftingResource(EBlockType.LogBigOak, 4)} },
            {ECraftingCombo.PlankSpruce01, new []{new SCraftingResource(EBlockType.LogSpruce, 4)} },
            {ECraftingCombo.PlankOak01, new []{new SCraftingResource(EBlockType.LogOak, 4)} },
            {ECraftingCombo.PlankJungle01, new []{new SCraftingResource(EBlockType.LogJungle, 4)} },

            {ECraftingCombo.StoneBrick01, new []{new SCraftingResource(EBlockType.GrayBrick, 4)} },

            {ECraftingCombo.StairStone01, new []{new SCraftingResource(EBlockType.GrayBrick, 1)} },
            {ECraftingCombo.StairBigOak, new []{new SCraftingResource(EBlockType.PlankBigOak, 1)} },
            {ECraftingCombo.StairStoneBrick, new []{new SCraftingResource(EBlockType.BrownBrick, 1)} },
            {ECraftingCombo.StairBirch, new []{new SCraftingResource(EBlockType.PlankBirch, 1)} },
            {ECraftingCombo.StairMossy, new []{new SCraftingResource(EBlockType.MossyBrick, 1)} },

            {ECraftingCombo.HalfStone01, new []{new SCraftingResource(EBlockType.GrayBrick, 1)} },

            {ECraftingCombo.StoneShovel01, new []{new SCraftingResource(EBlockType.GrayBrick, 1), new SCraftingResource(EBlockType.PlankOak, 4)} },
            {ECraftingCombo.StoneAxe01, new []{new SCraftingResource(EBlockType.GrayBrick, 1), new SCraftingResource(EBlockType.PlankOak, 4)} },
            {ECraftingCombo.StonePickAxe01, new []{new SCraftingResource(EBlockType.GrayBrick, 2), new SCraftingResource(EBlockType.PlankOak, 2)} },
            {ECraftingCombo.StoneHammer01, new []{new SCraftingResource(EBlockType.GrayBrick, 1), new SCraftingResource(EBlockType.PlankOak, 4)} },
            {ECraftingCombo.WoodSpikes01, new []{new SCraftingResource(EBlockType.PlankOak, 1)} },

            {ECraftingCombo.Bed01, new []{new SCraftingResource(EBlockType.PlankOak, 1)} },
            {ECraftingCombo.Door01, new []{new SCraftingResource(EBlockType.PlankOak, 50)} },
            {ECraftingCombo.Door02, new []{new SCraftingResource(EBlockType.PlankOak, 5)} },

            {ECraftingCombo.CraftingTable, new []{new SCraftingResource(EBlockType.PlankOak, 5)} },
            {ECraftingCombo.Furnace, new []{new SCraftingResource(EBlockType.GrayBrick, 5)} },
            {ECraftingCombo.Bookshelf, new []{new SCraftingResource(EBlockType.PlankOak, 5)} },
            {ECraftingCombo.WoodLadder, new []{new SCraftingResource(EBlockType.PlankOak, 5)} },
            {ECraftingCombo.Fence01, new []{new SCraftingResource(EBlockType.PlankOak, 5)} },
        };

        /// <summary>
        /// Lists the output per combo, keyed by the same 32 combos as the resource table. Example:
        /// PlankBirch01 turns 4 LogBirch into 4 PlankBirch with produce time 5, while PlankWood04
        /// turns 1 LogBirch into 1 PlankOak with produce time 3.
        /// </summary>
        public static readonly Dictionary<ECraftingCombo, SCraftingProduct> craftingCombosProducts = new Dictionary<ECraftingCombo, SCraftingProduct>(new ECraftingComboComparer()) {
            {ECraftingCombo.Glass01, new SCraftingProduct(new SCraftingResource(EBlockType.Glass, 1), 5)},
            {ECraftingCombo.Glass02, new SCraftingProduct(new SCraftingResource(EBlockType.Glass, 1), 5)},
            {ECraftingCombo.PlankWood01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankOak, 1), 3)},
            {ECraftingCombo.PlankWood02, new SCraftingProduct(new SCraftingResource(EBlockType.PlankOak, 1), 3)},
            {ECraftingCombo.PlankWood03, new SCraftingProduct(new SCraftingResource(EBlockType.PlankOak, 1), 3)},
            {ECraftingCombo.PlankWood04, new SCraftingProduct(new SCraftingResource(EBlockType.PlankOak, 1), 3)},
            {ECraftingCombo.PlankWood05, new SCraftingProduct(new SCraftingResource(EBlockType.PlankOak, 1), 3)},

            {ECraftingCombo.PlankBirch01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankBirch, 4), 5)},
            {ECraftingCombo.PlankBigOak01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankBigOak, 4), 5)},
            {ECraftingCombo.PlankOak01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankOak, 4), 5)},
            {ECraftingCombo.PlankJungle01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankJungle, 4), 5)},
            {ECraftingCombo.PlankSpruce01, new SCraftingProduct(new SCraftingResource(EBlockType.PlankSpruce, 4), 5)},

            {ECraftingCombo.StairStone01, new SCraftingProduct(new SCraftingResource(EBlockType.StairStone, 1), 5)},
            {ECraftingCombo.StairBigOak, new SCraftingProduct(new SCraftingResource(EBlockType.StairBigOak, 1), 5)},
            {ECraftingCombo.StairStoneBrick, new SCraftingProduct(new SCraftingResource(EBlockType.StairBrick, 1), 5)},
            {ECraftingCombo.StairBirch, new SCraftingProduct(new SCraftingResource(EBlockType.StairBirch, 1), 5)},
            {ECraftingCombo.StairMossy, new SCraftingProduct(new SCraftingResource(EBlockType.StairMossy, 1), 5)},

            {ECraftingCombo.HalfStone01, new SCraftingProduct(new SCraftingResource(EBlockType.HalfStone, 1), 5)},

            {ECraftingCombo.StoneShovel01, new SCraftingProduct(new SCraftingResource(EBlockType.StoneShovel, 1), 10)},
            {ECraftingCombo.StoneAxe01, new SCraftingProduct(new SCraftingResource(EBlockType.StoneAxe, 1), 15)},
            {ECraftingCombo.StonePickAxe01, new SCraftingProduct(new SCraftingResource(EBlockType.StonePickAxe, 1), 20)},
            {ECraftingCombo.StoneHammer01, new SCraftingProduct(new SCraftingResource(EBlockType.StoneHammer, 1), 15)},
            {ECraftingCombo.WoodSpikes01, new SCraftingProduct(new SCraftingResource(EBlockType.WoodSpikes, 1), 5)},

            {ECraftingCombo.StoneBrick01, new SCraftingProduct(new SCraftingResource(EBlockType.BrownBrick, 1), 5)},

            {ECraftingCombo.Bed01, new SCraftingProduct(new SCraftingResource(EBlockType.Bed, 1), 5)},
            {ECraftingCombo.Door01, new SCraftingProduct(new SCraftingResource(EBlockType.Door01, 1), 5)},
            {ECraftingCombo.Door02, new SCraftingProduct(new SCraftingResource(EBlockType.Door02, 1), 5)},

            {ECraftingCombo.CraftingTable, new SCraftingProduct(new SCraftingResource(EBlockType.CraftingTable, 1), 10)},
            {ECraftingCombo.Furnace, new SCraftingProduct(new SCraftingResource(EBlockType.Furnace, 1), 10)},
            {ECraftingCombo.Bookshelf, new SCraftingProduct(new SCraftingResource(EBlockType.Bookshelf, 1), 15)},
            {ECraftingCombo.WoodLadder, new SCraftingProduct(new SCraftingResource(EBlockType.WoodLadder, 1), 5)},
            {ECraftingCombo.Fence01, new SCraftingProduct(new SCraftingResource(EBlockType.Fence01, 1), 5)},
        };

        /// <summary>
        /// Changes at run time through SetCraftComboFavorite. Entries with source None pass the
        /// source checks below for any source. Only HalfStone01 is tied to Furnace, and only the
        /// five tool and weapon combos are tied to CraftingTable; those five are also the only ones
        /// that start as favorites. Every entry under the furniture heading uses the Block tab.
        /// </summary>
        private static Dictionary<ECraftingCombo, SCraftingCategory> categories = new Dictionary<ECraftingCombo, SCraftingCategory>(new ECraftingComboComparer()){
            //BLOCKS
            {ECraftingCombo.PlankWood01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.PlankWood02, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.PlankWood03, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.PlankWood04, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.PlankWood05, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },

            {ECraftingCombo.HalfStone01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.Furnace) },

            {ECraftingCombo.StairStone01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.StairBigOak, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.StairStoneBrick, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.StairBirch, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.StairMossy, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },

            {ECraftingCombo.PlankBigOak01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.PlankBirch01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.PlankJungle01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.PlankOak01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.PlankSpruce01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.StoneBrick01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },

            //FURNITURES
            {ECraftingCombo.Door01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.Door02, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.Bed01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.CraftingTable, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.Furnace, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.Bookshelf, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.WoodLadder, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },
            {ECraftingCombo.Fence01, new SCraftingCategory(ECraftingTab.Block, ECraftingSource.None) },

            //TOOLS & WEAPONS
            {ECraftingCombo.StoneHammer01, new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
            {ECraftingCombo.StonePickAxe01, new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
            {ECraftingCombo.StoneShovel01, new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
            {ECraftingCombo.StoneAxe01, new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
            {ECraftingCombo.WoodSpikes01, new SCraftingCategory(ECraftingTab.Weapon, ECraftingSource.CraftingTable, true) },
        };

        /// <summary>
        /// Returns a new list of the product table's keys, so callers can change it without
        /// touching the table. Glass01 and Glass02 are included here even though they have no
        /// category.
        /// </summary>
        public static List<ECraftingCombo> GetAllItems() 
        {
            return new List<ECraftingCombo>(craftingCombosProducts.Keys);
        }

        /// <summary>
        /// Scans every category entry and keeps those whose stored category matches pCategory
        /// through Compare, with the favorite flag ignored. Example: asking for (Block, Furnace)
        /// returns all 25 Block entries, because 24 of them have source None and HalfStone01 has
        /// Furnace. Asking for (Block, CraftingTable) returns 24, because HalfStone01 drops out.
        /// The list is empty when nothing matches.
        /// </summary>
        public static List<ECraftingCombo> GetItemsByCategory(SCraftingCategory pCategory) 
        {
            var rComboList = new List<ECraftingCombo>();
            foreach (var lCrafting in categories)
            {
                if (lCrafting.Value.Compare(pCategory)) 
                {
                    rComboList.Add(lCrafting.Key);
                }
            }

            return rComboList;
        }

        /// <summary>
        /// Combos without a category entry, such as Glass01, report ECraftingTab.Other.
        /// </summary>
        public static ECraftingTab GetComboCategoryTab(ECraftingCombo pCraftCombo) 
        {
            SCraftingCategory lCategory;
            if (categories.TryGetValue(pCraftCombo, out lCategory)) 
            {
                return lCategory.tab;
            }

            return ECraftingTab.Other;
        }

        /// <summary>
        /// True when the stored tab equals pTab, or when pTab is Favorite and the combo is flagged
        /// as a favorite. A favorite tool therefore matches both Weapon and Favorite. Combos
        /// without a category give false.
        /// </summary>
        public static bool CheckCraftComboTab(ECraftingCombo pCraftCombo, ECraftingTab pTab) 
        {
            SCraftingCategory lCategory;
            if (categories.TryGetValue(pCraftCombo, out lCategory)) 
            {
                return (lCategory.tab == pTab || (lCategory.isFavorite && pTab == ECraftingTab.Favorite));
            }
            return false;
        }

        /// <summary>
        /// A stored source of None means the combo is available from any source. So PlankWood01
        /// passes for both Furnace and CraftingTable, while StoneAxe01 passes only for
        /// CraftingTable. Combos without a category give false.
        /// </summary>
        public static bool CheckCraftComboSource(ECraftingCombo pCraftCombo, ECraftingSource pSource) 
        {
            SCraftingCategory lCategory;
            if (categories.TryGetValue(pCraftCombo, out lCategory)) 
            {
                return ((lCategory.source == pSource) || lCategory.source == ECraftingSource.None);
            }
            return false;
        }

        /// <summary>
        /// Returns None for combos without a category, the same value that stands for "any source",
        /// so the result alone cannot tell the two cases apart.
        /// </summary>
        public static ECraftingSource GetComboSource(ECraftingCombo pCraftCombo) 
        {
            SCraftingCategory lCategory;
            if (categories.TryGetValue(pCraftCombo, out lCategory)) 
            {
                return lCategory.source;
            }
            return ECraftingSource.None;
        }

        /// <summary>
        /// Gives false for combos without a category entry.
        /// </summary>
        public static bool GetComboFavoriteInfo(ECraftingCombo pCraftCombo) 
        {
            SCraftingCategory lCategory;
            if (categories.TryGetValue(pCraftCombo, out lCategory)) 
            {
                return lCategory.isFavorite;
            }
            return false;
        }

        public static void SetCraftComboFavorite(ECraftingCombo pCraftCombo, bool pFavoriteState) 
        {
            // SCraftingCategory is a struct, so TryGetValue hands back a copy. The assignment
            // below writes the changed copy back; without it the stored flag would not change.
            // Combos without a category entry are ignored, so no new entry is ever added.
            SCraftingCategory lCategory;
            if (categories.TryGetValue(pCraftCombo, out lCategory)) 
            {
                lCategory.isFavorite = pFavoriteState;
                categories[pCraftCombo] = lCategory;
            }
        }
    }
}
