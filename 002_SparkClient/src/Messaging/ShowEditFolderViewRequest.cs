/*
 * Immutable request pairing a folder with its parent Guid. ShowEditFolderViewRequestHandler reads
 * both, the Guid under the name ParendId, to initialise the edit dialog.
 */
using System;

using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class ShowEditFolderViewRequest
    {
        public ShowEditFolderViewRequest(Guid parentId, IFolder folder)
        {
            Folder = folder;
            ParendId = parentId;
        }
        public IFolder Folder { get; private set; }
        public Guid ParendId { get; private set; }
    }
}
