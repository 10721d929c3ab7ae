using System;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message data class for changing Playback time. Change concerns TimelineMenuItem in
    /// selected ContentControl(by QuadContainerGuid and TileIndexInQuadContainer).
    /// </summary>
    public class MoveRangeTimeHereRequested
    {
        public MoveRangeTimeHereRequested(Guid quadContainerGuid, int tileIndexInQuadContainer)
        {
            QuadContainerGuid = quadContainerGuid;
            TileIndexInQuadContainer = tileIndexInQuadContainer;
        }
   
        public Guid QuadContainerGuid { get; set; }

        public int TileIndexInQuadContainer { get; set; }
    }
}
