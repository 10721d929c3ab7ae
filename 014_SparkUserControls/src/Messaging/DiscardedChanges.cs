/*
 * Payload-free message whose type alone announces that changes were discarded.
 */
namespace Spark.UserControls.Messaging
{
    public class DiscardedChanges
    {
        public DiscardedChanges()
        {
        }
    }
}
