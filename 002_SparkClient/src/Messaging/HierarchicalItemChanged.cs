/*
 * Immutable carrier of one IResource, exposed as HierarchicalItem and fixed when the message is
 * constructed.
 */
namespace Spark.Client.Messaging
{
    using Spark.Client.Sdk;
    using Spark.DAL;

    public class HierarchicalItemChanged
    {
        public HierarchicalItemChanged(IResource h)
        {
            HierarchicalItem = h;
        }
        public IResource HierarchicalItem { get; private set; }
    }
}
