/*
 * Payload-free message; its type alone signals that rendering should close.
 */
namespace Spark.UserControls.Messaging
{
    public class CloseRendering
    {
        public CloseRendering()
        {
        }
    }
}
