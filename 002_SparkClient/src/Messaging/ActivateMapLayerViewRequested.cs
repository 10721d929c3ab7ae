/*
 * Mutable message holding one map layer, which stays null until a sender assigns MapLayer.
 */
using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class ActivateMapLayerViewRequested
    {
        public ActivateMapLayerViewRequested()
        {
            MapLayer = null;

        }


        public IMapLayer MapLayer { get; set; }
        
    }
}
