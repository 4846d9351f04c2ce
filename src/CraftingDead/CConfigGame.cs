/*
 * Groups compile-time and static game settings into nested structs that serve only as namespaces.
 * They cover player stats, per-mode starting inventories and backpack lists, NPC spawn values, ad
 * timing, day and night hours, default settings, and world sizes and generation probabilities.
 * Most entries are constants. Survival mode's inventory is a fixed static table, while the
 * creative and both editor modes build theirs on first read and then share that one instance.
 */
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead 
{
    public static class CConfigGame 
    {
        public const int C_MAX_ARMOR = 100;
        public const int C_PREFS_VERSION = 3;

        public static void Start() 
        {
            admob_barre.AddTopBar();
        }

        public struct Player 
        {
            public const int C_START_HEALTH = 100;
            public const int C_START_ARMOR = 0;
            public const float	C_DEFAULT_HAND_RANGE = 3.0f;
            public const float	BUILD_RANGE = 5.0f;
            public static readonly DamageInfo C_HAND_DAMAGE_INFO = new DamageInfo() { damage = 1 };

            static Player()
            {
                admob_barre.AddTopBar();
            }

            /// <summary>
            /// Survival starts with a fixed inventory, e.g. 60 PlankBirch and 50 PlankOak. The
            /// backpack list is a separate array of block types and is not derived from the
            /// inventory table.
            /// </summary>
            public struct SurvivalMode 
            {
                /// <summary>
                /// Keys are compared with EBlockTypeComparer. A repeated key here would make Add
                /// throw during type initialization.
                /// </summary>
                public static readonly Dictionary<EBlockType, SInventoryItem> inventoryItems = new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer()) {
                    { EBlockType.PlankBirch, new SInventoryItem(60)},
                    { EBlockType.Flint, new SInventoryItem(1)},
                    { EBlockType.StoneAxe, new SInventoryItem(1)},
                    { EBlockType.PlankOak, new SInventoryItem(50)},
                };

                public static readonly EBlockType[] backpackItems = 
                {
                    EBlockType.PlankBirch,
                    EBlockType.Knife,
                    EBlockType.StoneAxe
                    
                };

                static SurvivalMode()
                {
                    admob_barre.AddTopBar();
                }
            }

            /// <summary>
            /// Grants every block type, C_ITEM_COUNT (99) of each.
            /// </summary>
            public struct CreativeMode 
            {
                public const int C_ITEM_COUNT = 99;
                private static Dictionary<EBlockType, SInventoryItem> _inventoryItems = null;
                /// <summary>
                /// Built on first access and cached in _inventoryItems, so every caller gets the
                /// same dictionary, and changes made through it are seen by later callers. None and
                /// Placeholder are skipped. Enum.GetValues lists each declared member, so two
                /// members sharing one numeric value would make Add throw on the first read.
                /// </summary>
                public static Dictionary<EBlockType, SInventoryItem> inventoryItems 
                {
                    get 
                    {
                        admob_barre.AddTopBar();
                        if (_inventoryItems == null) 
                        {
                            _inventoryItems = new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer());
                            foreach (EBlockType lType in System.Enum.GetValues(typeof(EBlockType))) 
                            {
                                if (lType != EBlockType.None && lType != EBlockType.Placeholder)
                                {
                                    _inventoryItems.Add(lType, new SInventoryItem(C_ITEM_COUNT));
                                }
                            }

                        }
                        return _inventoryItems;
                    }
                }

                public static readonly EBlockType[] backpackItems = 
                {
                    EBlockType.StonePickAxe,
                    EBlockType.GreyBrick,
                    EBlockType.PlankBigOak,
                    EBlockType.RedBrick,
                    EBlockType.Stones
                };

                static CreativeMode()
                {
                    admob_barre.AddTopBar();
                }
            }

            /// <summary>
            /// Same content as CreativeMode, but with its own cache, so changes to one mode's
            /// dictionary leave the other untouched.
            /// </summary>
            public struct EditorPoi 
            {
                public const int C_ITEM_COUNT = 99;
                private static Dictionary<EBlockType, SInventoryItem> _inventoryItems = null;
                public static Dictionary<EBlockType, SInventoryItem> inventoryItems 
                {
                    get 
                    {
                        admob_barre.AddTopBar();
                        if (_inventoryItems == null) 
                        {
                            _inventoryItems = new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer());
                            foreach (EBlockType lType in System.Enum.GetValues(typeof(EBlockType))) 
                            {
                                if (lType != EBlockType.None && lType != EBlockType.Placeholder) 
                                {
                                    _inventoryItems.Add(lType, new SInventoryItem(C_ITEM_COUNT));
                                }
                            }
                        }
                        return _inventoryItems;
                    }
                }

                public static readonly EBlockType[] backpackItems = 
                {
                    EBlockType.StonePickAxe,
                    EBlockType.GreyBrick,
                    EBlockType.PlankBigOak,
                    EBlockType.RedBrick,
                    EBlockType.Stones
                };

                static EditorPoi()
                {
                    admob_barre.AddTopBar();
                }
            }

            /// <summary>
            /// Same content as EditorPoi and CreativeMode, but with its own separate cache.
            /// </summary>
            public struct EditorMap 
            {
                public const int C_ITEM_COUNT = 99;
                private static Dictionary<EBlockType, SInventoryItem> _inventoryItems = null;
                public static Dictionary<EBlockType, SInventoryItem> inventoryItems 
                {
                    get 
                    {
                        admob_barre.AddTopBar();
                        if (_inventoryItems == null) 
                        {
                            _inventoryItems = new Dictionary<EBlockType, SInventoryItem>(new EBlockTypeComparer());
                            foreach (EBlockType lType in System.Enum.GetValues(typeof(EBlockType))) 
                            {
                                if (lType != EBlockType.None && lType != EBlockType.Placeholder) 
                                {
                                    _inventoryItems.Add(lType, new SInventoryItem(C_ITEM_COUNT));
                                }
                            }
                        }
                        return _inventoryItems;
                    }
                }

                public static readonly EBlockType[] backpackItems = 
                {
                    EBlockType.StonePickAxe,
                    EBlockType.GreyBrick,
                    EBlockType.PlankBigOak,
                    EBlockType.RedBrick,
                    EBlockType.Stones
                };

                static EditorMap()
                {
                    admob_barre.AddTopBar();
                }
            }
        }

        public struct NPC 
        {
            /// <summary>
            /// Keyed through ENpcTypeComparer, with one float per NPC type ranging from 0.3 to 1.
            /// </summary>
            public static readonly Dictionary<ENpcType, float> C_NPC_PROBABILITIES = new Dictionary<ENpcType, float>(new ENpcTypeComparer()) {
                {ENpcType.Zombie, 0.3f},
                {ENpcType.ZombieFatBoy, 0.5f},
                {ENpcType.Sheep, 1f},
            };

            public const float C_START_NPC_PER_CHUNK = 0.025f;
            public const float C_CHUNK_NPC_PROBABILITY = 0.01f;
            public const int C_MAX_NPC_COUNT = 15;
            public const int C_NIGHT_WAVE_NEW_ZOMBIES_COUNT = 1;

            static NPC()
            {
                admob_barre.AddTopBar();
            }
        }

        public struct Ads 
        {
    		public const float C_START_AFTER_TIME = 120.0f;
        	public const float C_TIME_BETWEEN_ADS = 140.0f;
        	public const float C_COMMERCIAL_BREAK_SCREEN_TIME = 2.0f;
        	public const float C_TIME_BETWEEN_BUTTON_REACTIVATE = 20.0f;
        	public const int C_AD_HEALTH_GAIN = 20;
    	}

        public struct DayNight 
        {
            /// <summary>
            /// The hour constants share one clock: the day runs from hour 7 to hour 21, and the
            /// sunny pair sits two hours earlier, at 5 and 19.
            /// </summary>
            public const int C_DAY_DURATION = 140; // seconds
            public const int C_DAY_START_HOUR = 7;
            public const int C_NIGHT_START_HOUR = 21;
            public const int C_DAY_SUNNY_START_HOUR = 5;
            public const int C_NIGHT_SUNNY_START_HOUR = 19;
            public const float C_NIGHT_VISIBILITY_RANGE_RATIO = 3f;
            public const float C_NIGHT_ZOMBIE_SPEED_RATIO = 2f;
        }

        public struct Settings
        {
            public const float C_DEFAULT_SENSITIVITY = 60;
            public const float C_DEFAULT_RENDER_DISTANCE = 50;
        }

        public struct World 
        {
            public const int C_CHUNK_SIZE = 10;
            /// <summary>
            /// Integer division gives 5 for the current size of 10, and an odd size would round
            /// down, e.g. 11 gives 5.
            /// </summary>
            public const int C_CHUNK_SIZE_HALF = C_CHUNK_SIZE / 2;
            public const int C_MAX_CHUNKS_SIZE = 10000;
            public const int C_MAX_CHUNKS_HEIGHT = 1000;
            public const int C_MAX_BLOCKS_HEIGHT = 9999;
            public const int C_GEN_MIN_HEIGHT = 7;
            public const int C_GEN_MAX_HEIGHT = 29;
            public const int C_PLAIN_WORLD_SIZE = 50;
            public const int C_PREINSTANTIATED_CHUNKS_COUNT = 10;

            public const int C_RARE_BLOCKS_GROUP_COUNT = 4;

            public const float C_GRASS_PROBABILITY = 0.06f;
            public const float C_MUSHROOM_PROBABILITY = 0.0025f;
            public const float C_TREES_PROBABILITY = 0.015f;
            public const float C_TREE_SMALL_PROBABILITY = 0.6f;
            public const float C_TREE_MEDIUM_PROBABILITY = 0.25f;

            /// <summary>
            /// default() of an enum is the value 0, so this is the EGameMode member with value 0.
            /// </summary>
            public const CCraftingDead.EGameMode C_DEFAULT_GAME_MODE = default(CCraftingDead.EGameMode);
        }
    }
}
