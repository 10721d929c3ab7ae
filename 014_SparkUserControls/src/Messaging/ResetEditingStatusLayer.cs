/*
 * Payload-free message whose type alone requests resetting the editing status layer.
 */
namespace Spark.UserControls.Messaging
{
    public class ResetEditingStatusLayer
    {
        public ResetEditingStatusLayer()
        {
        }
    }
}
