/*
 * Message that turns the thumbnails preview on or off for one tile, addressed by its quad
 * container's Guid together with the tile's index inside that container.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class ActiveThumbnailsPreviewRequest
    {
        public ActiveThumbnailsPreviewRequest(bool isThumbnailsPreviewActive, Guid quadContainerGuid, int tileIndexInQuadContainer)
        {
            IsThumbnailsPreviewActive = isThumbnailsPreviewActive;
            QuadContainerGuid = quadContainerGuid;
            TileIndexInQuadContainer = tileIndexInQuadContainer;
        }

        public bool IsThumbnailsPreviewActive { get; set; }

        public Guid QuadContainerGuid { get; set; }

        public int TileIndexInQuadContainer { get; set; }
    }
}
