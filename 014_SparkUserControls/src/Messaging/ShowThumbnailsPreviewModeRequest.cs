/*
 * Message switching 3D thumbnail preview on or off for one tile, located by quad container Guid
 * and index within that container; every property can change after construction.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class ShowThumbnailsPreviewModeRequest
    {
        public ShowThumbnailsPreviewModeRequest(bool is3DThumbnailsActive, Guid quadContainerGuid, int tileIndexInQuadContainer)
        {
            Is3DThumbnailsActive = is3DThumbnailsActive;
            QuadContainerGuid = quadContainerGuid;
            TileIndexInQuadContainer = tileIndexInQuadContainer;
        }

        public bool Is3DThumbnailsActive { get; set; }

        public Guid QuadContainerGuid { get; set; }

        public int TileIndexInQuadContainer { get; set; }
    }
}
