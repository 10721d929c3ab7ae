/*
 * Payload-free message whose type alone signals that rendering should open.
 */
namespace Spark.UserControls.Messaging
{
    public class OpenRendering
    {
        public OpenRendering()
        {
        }
    }
}
