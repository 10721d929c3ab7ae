using Spark.UserControls.Presentation.Tools;

namespace Spark.UserControls.Behaviour
{
    /// <summary>
    /// Arguments of the timeline's tick bar being loaded or unloaded: the tick bar and whether it is loaded.
    /// </summary>
    public class SparkTickBarLoadedBehaviourArgs
    {
        public SparkTickBar SparkTickBarInstance { get; set; }

        public bool IsLoaded { get; set; }
    }
}
