/*
 * Immutable request pairing a map folder with its parent Guid. ShowEditMapFolderViewRequestHandler
 * passes ParendId and MapFolder to EditMapFolderViewModel.Initialize.
 */
using System;

using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class ShowEditMapFolderViewRequest
    {
        public ShowEditMapFolderViewRequest(Guid parentId, IMapFolder mapfolder)
        {
            MapFolder = mapfolder;
            ParendId = parentId;

        }
        public IMapFolder MapFolder { get; private set; }
        public Guid ParendId { get; private set; }
    }
}
