/*
 * Message identifying a full-screen view and its quad container by Guid; both ids are fixed at
 * construction and read-only afterward.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class CloseFullScreenRequested
    {
        public CloseFullScreenRequested(Guid fullScreenId, Guid quadContainerId)
        {
            FullScreenId = fullScreenId;
            QuadContainerId = quadContainerId;
        }

        public Guid FullScreenId { get; private set; }
        public Guid QuadContainerId { get; private set; }
    }
}
