/*
 * Payload-free message whose type alone asks to show the map layer view.
 */
namespace Spark.UserControls.Messaging
{
    public class ShowMapLayerViewRequest
    {
        public ShowMapLayerViewRequest()
        {
        }
    }
}
