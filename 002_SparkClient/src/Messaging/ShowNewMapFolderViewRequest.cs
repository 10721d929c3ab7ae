/*
 * Immutable request carrying only the parent Guid that NewMapFolderViewModel is initialised with.
 */
using System;

using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class ShowNewMapFolderViewRequest
    {
        public ShowNewMapFolderViewRequest(Guid parentId)
        {
            ParentId = parentId;

        }
        public Guid ParentId { get; private set; }
    }
}
