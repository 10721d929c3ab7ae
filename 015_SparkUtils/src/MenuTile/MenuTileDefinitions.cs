/*
 * Defines four menu tile sizes derived from one 240 pixel maximum, and holds per-tile size choices
 * keyed by Guid in a serializable dictionary. Initialize must run before TileSizeMap is read,
 * since the map starts out null.
 */
namespace Spark.Utils.MenuTile
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Spark.Utils.Collections;

    public class MenuTileDefinitions
    {
        public enum TileSizeMode
        {
            Large = 0,
            Wide = 1,
            Medium = 2,
            Small = 3,
        }

        const int MAX_WIDTH = 240;
        const int MAX_HEIGHT = 240;

        /// <summary>
        /// Medium halves the maximum and the minimum quarters it, giving 120 and 60 pixels; Wide
        /// combines them as 240 by 120.
        /// </summary>
        const int MEDIUM_WIDTH = MAX_WIDTH / 2;
        const int MEDIUM_HEIGHT = MAX_HEIGHT / 2;

        const int MIN_WIDTH = MAX_WIDTH / 4;
        const int MIN_HEIGHT = MAX_HEIGHT / 4;


        public static void Initialize()
        {
            // Each call builds a new map, so calling Initialize again does not throw on duplicate
            // keys.
            TileSizeMap = new Dictionary<TileSizeMode, Size>();
            TileSizeMap.Add(TileSizeMode.Large, new Size(MAX_WIDTH, MAX_HEIGHT));
            TileSizeMap.Add(TileSizeMode.Wide, new Size(MAX_WIDTH, MEDIUM_HEIGHT));
            TileSizeMap.Add(TileSizeMode.Medium, new Size(MEDIUM_WIDTH, MEDIUM_HEIGHT));
            TileSizeMap.Add(TileSizeMode.Small, new Size(MIN_WIDTH, MIN_HEIGHT));
        }
        
        public static Dictionary<TileSizeMode, Size> TileSizeMap { get; set; }
    }

    public class MenuTileSettings
    {
        public MenuTileSettings()
        {
            TilesSettings = new SerializableDictionary<Guid, MenuTileDefinitions.TileSizeMode>();
        }

        public SerializableDictionary<Guid, MenuTileDefinitions.TileSizeMode> TilesSettings { get; set; }
    }
}
