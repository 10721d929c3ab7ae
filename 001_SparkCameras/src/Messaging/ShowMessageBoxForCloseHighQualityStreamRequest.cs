/*
 * Identifies one tile by the Guid of its quad container and its integer position within it. Both
 * values stay settable after construction.
 */
using System;

namespace Spark.Cameras.Messaging
{
    public class ShowMessageBoxForCloseHighQualityStreamRequest
    {
        public ShowMessageBoxForCloseHighQualityStreamRequest(Guid quadContainerId, int tilePositionInQuadContainer)
        {
            QuadContainerId = quadContainerId;
            TilePositionInQuadContainer = tilePositionInQuadContainer;
        }

        public Guid QuadContainerId { get; set; }

        public int TilePositionInQuadContainer { get; set; }
    }
}
