/*
 * Immutable request carrying one parent Guid, fixed by the constructor.
 */
using System;

namespace Spark.Client.Messaging
{
    public class ShowNewQuadViewRequest
    {
        public ShowNewQuadViewRequest(Guid parentId)
        {
            ParentId = parentId;
        }
        public Guid ParentId { get; private set; }
    }
}
