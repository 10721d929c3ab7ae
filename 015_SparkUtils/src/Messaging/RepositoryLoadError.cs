/*
 * Message reporting a failed repository load, with its error text fixed at construction.
 */
namespace Spark.Utils.Messaging
{
    public class RepositoryLoadError
    {
        public RepositoryLoadError(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
