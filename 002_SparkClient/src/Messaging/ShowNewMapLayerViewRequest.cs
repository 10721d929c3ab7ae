/*
 * Immutable request carrying a single parent Guid, set once by the constructor and read-only
 * afterwards.
 */
using System;

using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class ShowNewMapLayerViewRequest
    {
        public ShowNewMapLayerViewRequest(Guid parentId)
        {
            ParentId = parentId;
        }
        public Guid ParentId { get; private set; }
    }
}
