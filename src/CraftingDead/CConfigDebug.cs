/*
 * Holds debug and developer switches on one CConfigDebug asset. These are a flags enum of
 * developers, player cheats, world generation and UI toggles, and a list of log categories.
 * ResetDefaults turns most cheat and generation switches off again.
 */
using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    public class CConfigDebug : AutoSerializedAsset<CConfigDebug>
    {
        /// <summary>
        /// Each non-zero single member is one bit, so values can be combined. AllLogs is the union
        /// of the three bits, value 7.
        /// </summary>
        [Flags]
        public enum EDeveloper
        {
            None = 0,
            Ales = (1 << 0),
            Lanvevex = (1 << 1),
            Cyvario = (1 << 2),
            AllLogs = Ales | Lanvevex | Cyvario,
        }

        /// <summary>
        /// Each member's numeric value is one more than the number in its name, e.g. _64 is 65.
        /// </summary>
        public enum GameSize
        {
            _8 = 9,
            _16 = 17,
            _32 = 33,
            _64 = 65,
            _128 = 129,
            _256 = 257,
            _512 = 513,
        }

        public EDeveloper developer;

        [Tooltip("Urcuje zda chceme pouzit mobilni ovladani nebo automaticky vybrat dle cilove platformy")]
        public bool mobileMode = false;

        [Header("Player")]
        [Tooltip("Nastaveni nesmrtelnosti")]
        public bool immortality = false;
        [Tooltip("Vysoké skákanie hráča")]
        public bool highJumping = false;
        [Tooltip("Létací mód")]
        public bool flyMode = false;

        [Header("World")]
        [Tooltip("Herny mod")]
        public CCraftingDead.EGameMode gameMode;
        [Tooltip("Jeden den bude mit 30 sekund")]
        public bool quickDay = false;
        [Tooltip("Nezobrazovat pomoc")]
        public bool noShowHelp = false;
        [Tooltip("Nezobrazovat reklamu")]
        public bool noShowAds = false;
        [Tooltip("Zakaz generovani stromov")]
        public bool noGenerateTrees = false;
        [Tooltip("Zakaz generovani POI")]
        public bool noGeneratePOI = false;
        [Tooltip("Zakaz generovani nepratel")]
        public bool noGenerateEnemies = false;
        [Tooltip("Zakaz zobrazeni pomocniku v editor modu")]
        public bool noEditorModeHelpers = false;

        [Header("Logs")]
        [Tooltip("Povolit logovanie kategorii")]
        public string[] loggingCategories;

        /// <summary>
        /// Sets the listed cheat, generation and help or ad switches to false and gameMode to None.
        /// developer, mobileMode, noGeneratePOI, noEditorModeHelpers and loggingCategories keep
        /// their current values.
        /// </summary>
        public void ResetDefaults()
        {
            immortality = false;
            quickDay = false;
            noShowHelp = false;
            noShowAds = false;
            noGenerateTrees = false;
            noGenerateEnemies = false;
            highJumping = false;
            flyMode = false;
            gameMode = CCraftingDead.EGameMode.None;
        }
    }
}
