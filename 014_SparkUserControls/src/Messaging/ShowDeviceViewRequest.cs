/*
 * Payload-free message whose type alone asks to show the device view.
 */
namespace Spark.UserControls.Messaging
{
    public class ShowDeviceViewRequest
    {
        public ShowDeviceViewRequest()
        {
        }
    }
}
