/*
 * Message announcing a new fullscreen id paired with a quad container id; both Guids are read-only
 * after construction.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class NewFullscreenIdAppeared
    {
        public NewFullscreenIdAppeared(Guid fullscreenId, Guid quadContainerId)
        {
            FullscreenId = fullscreenId;
            QuadContainerId = quadContainerId;
        }

        public Guid FullscreenId { get; private set; }

        public Guid QuadContainerId { get; private set; }
    }
}
