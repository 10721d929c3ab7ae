/*
 * Holds one IMapLayer, set by the constructor and exposed through a property with a private
 * setter.
 */
using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class NewMapLayerAdded
    {
        public NewMapLayerAdded(IMapLayer newMapLayer)
        {
            NewMapLayer = newMapLayer;
        }
        public IMapLayer NewMapLayer { get; private set; }

    }
}
