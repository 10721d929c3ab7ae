/*
 * Message asking the popup quad view whose container has this Guid to blink.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class BlinkPopupQuadViewRequested
    {
        public BlinkPopupQuadViewRequested(Guid id)
        {
            ContainerId = id;
        }

        public Guid ContainerId { get; set; }
    }
}
