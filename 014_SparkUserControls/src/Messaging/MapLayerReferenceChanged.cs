/*
 * Payload-free message whose type alone signals a map layer reference change.
 */
namespace Spark.UserControls.Messaging
{
    public class MapLayerReferenceChanged
    {
        public MapLayerReferenceChanged()
        {
        }
    }
}
