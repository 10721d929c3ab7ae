/*
 * Has no data; the message type alone is the signal.
 */
namespace Spark.UserControls.Messaging
{
    public class ShowCopyrightRequested
    {
        public ShowCopyrightRequested()
        {
        }
    }
}
