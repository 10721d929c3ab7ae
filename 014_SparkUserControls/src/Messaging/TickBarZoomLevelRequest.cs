/*
 * Message setting a tick bar zoom level for one tile, found by quad container Guid and tile index;
 * the level is an int with no range check here.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class TickBarZoomLevelRequest
    {
        public TickBarZoomLevelRequest(Guid quadContainerGuid, int tileIndexInQuadContainer, int tickBarZoomLevel)
        {
            QuadContainerGuid = quadContainerGuid;
            TileIndexInQuadContainer = tileIndexInQuadContainer;
            TickBarZoomLevel = tickBarZoomLevel;
        }

        public Guid QuadContainerGuid { get; set; }

        public int TileIndexInQuadContainer { get; set; }

        public int TickBarZoomLevel { get; set; }
    }
}
