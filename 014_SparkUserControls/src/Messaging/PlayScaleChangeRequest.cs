/*
 * Message asking for a new play scale on one tile, found by its quad container Guid and its index
 * within that container; the scale is a float.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class PlayScaleChangeRequest
    {
        public PlayScaleChangeRequest(Guid quadContainerGuid, int tileIndexInQuadContainer, float playScaleValue)
        {
            QuadContainerGuid = quadContainerGuid;
            TileIndexInQuadContainer = tileIndexInQuadContainer;
            PlayScaleValue = playScaleValue;
        }
   
        public Guid QuadContainerGuid { get; set; }

        public int TileIndexInQuadContainer { get; set; }

        public float PlayScaleValue { get; set; }
    }
}
