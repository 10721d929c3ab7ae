using Spark.Utils;

namespace Spark.Client.Service
{
    /// <summary>
    /// The client's <see cref="ISmartDispatcher"/>: the dispatcher of the thread that builds it, which is
    /// the UI thread the container is booted on (the work is done by <see cref="SmartDispatcherObject"/>).
    /// </summary>
    public class WpfSmartDispatcher : SmartDispatcherObject
    {
    }
}
