using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class send by a view model to command other viewmodel to reload 
    /// with configuration
    /// </summary>
    public class MapLayerRemoved
    {
        public MapLayerRemoved(IMapLayer mapLayer)
        {
            MapLayer = mapLayer;
        }

        public IMapLayer MapLayer { get; private set; }
    }
}
