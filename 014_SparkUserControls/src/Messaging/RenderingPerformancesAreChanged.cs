namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class is sent on changes of rendering performance(camera frame stats).
    /// </summary>
    public class RenderingPerformancesAreChanged
    {
        public RenderingPerformancesAreChanged(bool isRenderingOverloaded)
        {
            IsRenderingOverloaded = isRenderingOverloaded;
        }

        /// <summary>
        /// true if rendering is overloaded
        /// </summary>
        public bool IsRenderingOverloaded { get; set; }
    }
}
