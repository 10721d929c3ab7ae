/*
 * Message toggling the time-range display for one tile, identified by its quad container Guid and
 * its index within that container; all three values remain settable after construction.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class ShowRangeTimeForDownloadRequested
    {
        public ShowRangeTimeForDownloadRequested(bool isShowRangeTime, Guid quadContainerGuid, int tileIndexInQuadContainer)
        {
            IsShowRangeTime=isShowRangeTime;
            QuadContainerGuid = quadContainerGuid;
            TileIndexInQuadContainer = tileIndexInQuadContainer;
        }

        public bool IsShowRangeTime { get; set; }

        public Guid QuadContainerGuid { get; set; }

        public int TileIndexInQuadContainer { get; set; }
    }
}
