/*
 * Payload-free message whose type alone announces that changes were committed.
 */
namespace Spark.UserControls.Messaging
{
    public class CommittedChanges
    {
        public CommittedChanges()
        {
        }
    }
}
