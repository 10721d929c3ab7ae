/*
 * Immutable request carrying only the parent Guid that NewFolderViewModel is initialised with.
 */
using System;

namespace Spark.Client.Messaging
{
    public class ShowNewFolderViewRequest
    {
        public ShowNewFolderViewRequest(Guid parentId)
        {
            ParentId = parentId;
        }
        public Guid ParentId { get; private set; }
    }
}
