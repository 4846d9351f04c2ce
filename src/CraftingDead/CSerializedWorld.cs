/*
 * Captures a world's mode, format version, processed columns and map size together with the day
 * controller's clock into one serializable object, so a single file holds both.
 */
using System;
using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// The world file: mode, format version, processed columns (chunk units), map size and the
    /// day clock.
    /// </summary>
    [Serializable]
    public class CSerializedWorld : IJsonSerialized
    {
        public CCraftingDead.EGameMode gameMode;
        public int version;
        public List<CPosition2> map2D;
        public CPosition3 mapSize;
        public float seconds;
        public bool isDay;
        public int dayCount;

        public CSerializedWorld(CWorld pWorld, CDayController pDayController)
        {
            this.gameMode = pWorld.gameMode;
            this.version = pWorld.version;
            // Copied into a new list, so columns the world processes after this point do not
            // change the snapshot.
            this.map2D = new List<CPosition2>(pWorld.allProcessedChunks2D);
            this.mapSize = pWorld.gMapSize;
            // These are the three values that CDayController.Init takes.
            this.seconds = pDayController.seconds;
            this.isDay = pDayController.isDay;
            this.dayCount = pDayController.dayCount;
        }
    }
}
