/*
 * Data-free signals published when the repository has been loaded or has changed.
 */
namespace Spark.Utils.Messaging
{
    using Topics.Radical.ComponentModel.Messaging;

    public class RepositoryLoaded
    {
        public RepositoryLoaded()
        {
        }
    }

    public class RepositoryChanged
    {
        public RepositoryChanged()
        {
        }
    }
}
