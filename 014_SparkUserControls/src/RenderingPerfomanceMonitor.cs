using Spark.UserControls.Messaging;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls
{
    /// <summary>
    /// Keeps the last rendering state reported through <see cref="RenderingPerformancesAreChanged"/>.
    /// </summary>
    public class RenderingPerfomanceMonitor : IRenderingPerfomanceMonitor
    {
        public RenderingPerfomanceMonitor(IMessageBroker broker)
        {
            broker.Subscribe<RenderingPerformancesAreChanged>(this, (s, m) => IsRenderingOverloaded = m.IsRenderingOverloaded);
        }

        public bool IsRenderingOverloaded { get; private set; }
    }
}
