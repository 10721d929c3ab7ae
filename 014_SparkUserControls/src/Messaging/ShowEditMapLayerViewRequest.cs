/*
 * Message asking to show the map layer editor for a layer, together with a parent id exposed as
 * ParendId.
 */
using System;
using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    public class ShowEditMapLayerViewRequest
    {
        public ShowEditMapLayerViewRequest(Guid parentId, IMapLayer mapLayer)
        {
            ParendId = parentId;
            MapLayer = mapLayer;
        }

        public IMapLayer MapLayer { get; private set; }
        public Guid ParendId { get; private set; }
    }
}
