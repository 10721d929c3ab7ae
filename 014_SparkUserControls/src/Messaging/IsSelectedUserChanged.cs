/*
 * Payload-free message whose type alone signals that the selected user changed.
 */
namespace Spark.UserControls.Messaging
{
    public class IsSelectedUserChanged
    {
        public IsSelectedUserChanged()
        {
        }
    }
}
