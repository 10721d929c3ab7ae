/*
 * Message asking to print the image of one tile, identified by its quad container Guid and the
 * tile index inside it.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class PrintImageRequest
    {
        public PrintImageRequest(Guid quadContainerGuid, int tileIndexInQuadContainer)
        {
            QuadContainerGuid = quadContainerGuid;
            TileIndexInQuadContainer = tileIndexInQuadContainer;
        }

        public Guid QuadContainerGuid { get; set; }

        public int TileIndexInQuadContainer { get; set; }
    }
}
